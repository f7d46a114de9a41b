using UnityEngine;

/// <summary>
/// The online-time reward. "onlinerewardtimer" holds the seconds played today; minusTimer is the
/// Time.time (whole seconds) up to which play time has been added to it, shared with UIManager so
/// no time is counted twice.
/// </summary>
public class OnlineReward : MonoBehaviour
{
    public static float minusTimer;

    /// <summary>
    /// On a new day the day's online time starts again from zero, counted from now.
    /// </summary>
    public void GetDefaults(bool isNewDay)
    {
        if (isNewDay)
        {
            PlayerPrefs.SetInt("onlinerewardtimer", 0);
            minusTimer = Mathf.RoundToInt(Time.time);
        }
    }
}
