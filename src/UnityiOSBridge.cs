/*
 * Wraps native iOS functions linked into the app for rating, opening a social page, localized
 * strings and ad unit ids. Each public method calls its extern only when the player is not the
 * macOS editor. In the editor, the void calls do nothing and the string getters return a fallback:
 * the key itself for localization, and fixed strings for the ad ids.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class UnityiOSBridge
{
    //__Internal means calling to functions published by ios

    [DllImport("__Internal", EntryPoint = "_rateApp")]
    static extern void _rateApp(string appId);

    [DllImport("__Internal", EntryPoint = "_openFacebookPage")]
    static extern void _openFacebookPage(string fbPage, string directLink);

    /// <summary>
    /// For a string returned from a native extern, the runtime converts it to a managed string and
    /// frees the native buffer, so the native side must return freshly allocated memory.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_getLocalizedString")]
    static extern string _getLocalizedString(string strKey);

    [DllImport("__Internal", EntryPoint = "_showRateDialog")]
    static extern void _showRateDialog();

    [DllImport("__Internal", EntryPoint = "_getInterstitialAdId")]
    static extern string _getInterstitialAdId();

    [DllImport("__Internal", EntryPoint = "_getRewardAdId")]
    static extern string _getRewardAdId();


    public static void RateApp(string appId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _rateApp(appId);
        }
    }

    public static void OpenFacebookPage(string fbPage, string directLink)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _openFacebookPage(fbPage, directLink);
        }
    }

    /// <summary>
    /// In the editor the key is returned as its own text, so any keys without a localization show
    /// up as raw keys during testing.
    /// </summary>
    public static string GetLocalizedString(string strKey)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _getLocalizedString(strKey);
        }
        else
        {
            return strKey;
        }
    }

    public static void ShowRateDialog()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _showRateDialog();
        }
    }

    public static string GetInterstitialAdId()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _getInterstitialAdId();
        }
        else
        {
            // This value is used only in the editor, in place of the native lookup, so editor runs
            // never reach the native ad id functions.
            return "YOUR_INTERSTITIAL_AD_UNIT_ID";
        }
    }

    public static string GetRewardAdId()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _getRewardAdId();
        }
        else
        {
            return "YOUR_REWARDED_AD_UNIT_ID";
        }
    }
}
