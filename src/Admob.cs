// The game's own AdMob wrapper; the Google Mobile Ads SDK it wraps can't be had here, so no ad is ever loaded or shown.
using UnityEngine;

/// <summary>
/// Interstitial and rewarded-video ads. A screen registers itself under a key and sets keyListener
/// to that key just before asking for a rewarded video, whose reward would go to that listener
/// (onRewardedVideo). Without the SDK no video is ever loaded, so nothing is shown and no listener
/// is ever rewarded or kept.
/// </summary>
public class Admob : MonoBehaviour
{
    public interface IAdmobInterface
    {
        void onRewardedVideo();
    }

    public static Admob admob_instance;

    /// <summary>
    /// The key of the listener the next rewarded video pays.
    /// </summary>
    public string keyListener = string.Empty;

    private void Awake()
    {
        admob_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void registerAdmobListener(string key, IAdmobInterface listener)
    {
    }

    public static bool RewardVideoLoaded()
    {
        return false;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("Admob: no interstitial loaded");
    }

    /// <summary>
    /// No video is loaded, so none is shown and the listener under keyListener gets no reward.
    /// </summary>
    public static void ShowRewardBasedVideo()
    {
        Debug.Log("Admob: no rewarded video loaded for " + admob_instance.keyListener);
    }
}
