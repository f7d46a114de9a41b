using UnityEngine.UI;
using VELDANIA.Common.Utils;

/// <summary>
/// Writes translated texts into UI Texts. The texts come from the same language file as
/// LocalizeUtils; where a key has no text, the caller's default is kept, and without a default
/// the Text keeps what it already shows.
/// </summary>
public static class LocalizeString
{
    public static string GetLocalizeStringByKey(string key, string defaultValue)
    {
        string value = LocalizeUtils.Instance.GetLocalizedValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    public static void SetLocalizeStringByKey(string key, Text txt)
    {
        SetLocalizeStringByKey(key, txt, txt.text, true);
    }

    public static void SetLocalizeStringByKey(string key, Text txt, bool isBold)
    {
        SetLocalizeStringByKey(key, txt, txt.text, isBold);
    }

    public static void SetLocalizeStringByKey(string key, Text txt, string defaultValue)
    {
        SetLocalizeStringByKey(key, txt, defaultValue, true);
    }

    public static void SetLocalizeStringByKey(string key, Text txt, string defaultValue, bool isBold)
    {
        txt.SetString(GetLocalizeStringByKey(key, defaultValue), isBold);
    }
}
