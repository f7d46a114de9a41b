// The game's own AdMob wrapper; the Google Mobile Ads SDK it wraps can't be had here, so no ad is ever loaded or shown.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interstitial and rewarded-video ads. A screen registers itself under a key and sets keyListener
/// to that key just before asking for a rewarded video; the reward for the video goes to the
/// listener registered under keyListener (onRewardedVideo). Without the SDK no video is ever
/// loaded, so nothing is shown and no listener is ever rewarded.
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

    private Dictionary<string, IAdmobInterface> listeners = new Dictionary<string, IAdmobInterface>();

    private void Awake()
    {
        admob_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A screen registering again under the same key (a reloaded scene) replaces the old listener.
    /// </summary>
    public void registerAdmobListener(string key, IAdmobInterface listener)
    {
        listeners[key] = listener;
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
    /// No video is loaded, so none is shown and listeners[keyListener] gets no reward.
    /// </summary>
    public static void ShowRewardBasedVideo()
    {
        Debug.Log("Admob: no rewarded video loaded for " + admob_instance.keyListener);
    }
}
