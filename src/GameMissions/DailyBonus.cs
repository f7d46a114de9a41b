using System;
using UnityEngine;

/// <summary>
/// The daily gift's day check.
/// </summary>
public static class DailyBonus
{
    /// <summary>
    /// True when no date is saved under key yet, or today is later than that date. The date is
    /// the one the caller saves once its reset is done (DailyQuestManager: ToLongDateString), so
    /// nothing is saved here.
    /// </summary>
    public static bool IsNewDay(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return true;
        }
        DateTime lastDay = DateTime.Parse(PlayerPrefs.GetString(key));
        return DateTime.Now.Date > lastDay.Date;
    }
}
