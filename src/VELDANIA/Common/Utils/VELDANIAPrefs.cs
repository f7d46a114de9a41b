using UnityEngine;

namespace VELDANIA.Common.Utils
{
    /// <summary>
    /// Saved settings of the PvP and arena screens. They share PlayerPrefs with the rest of the
    /// game (PVP_win/PVP_lose are counted with StaticFuntion.SetItemPrefs, the display name is
    /// read with PlayerPrefs.GetString), so values are stored as they are.
    /// </summary>
    public static class VELDANIAPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
