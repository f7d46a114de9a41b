using System;
using System.Collections.Generic;
using System.Globalization;
using DataXMl;
using Firebase.RemoteConfig;
using UnityEngine;

/// <summary>
/// Remote config of the game: the default of every key the game reads, handed to Firebase Remote
/// Config, which answers each key with the value the project's console serves or its default.
/// </summary>
public class RemoteConfigWrapper
{
    const string KEY_DOMAIN_VELDANIA = "domain_veldania";
    const string KEY_SHOW_GUIDE_LINE = "show_guide_line";
    const string KEY_OPEN_BLACK_FRIDAY = "open_black_friday";
    const string KEY_DURATION_EVENT_BOSS = "boss_fight_event_duration";
    const string KEY_BASE_HEALTH_BOSS_EVENT = "boss_fight_event_base_health";
    const string KEY_FAILED_TO_ASSIST = "assist_player_after_failed";

    /// <summary>
    /// Failures in a row on one level, kept as PlayerPrefs "count_failed_level_{level}".
    /// </summary>
    const string PREF_COUNT_FAILED_LEVEL = "count_failed_level_";

    private static RemoteConfigWrapper _instance;
    public static RemoteConfigWrapper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RemoteConfigWrapper();
            }
            return _instance;
        }
    }

    private Dictionary<string, object> values = new Dictionary<string, object>();

    private RemoteConfigWrapper()
    {
        // The REST server's base URL (KEY_DOMAIN_VELDANIA) has no default: the console serves it.
        SetDefault(KEY_SHOW_GUIDE_LINE, true);
        SetDefault(KEY_OPEN_BLACK_FRIDAY, false);

        // Boss event windows, as time of day: Monday, Wednesday and Friday twice, Saturday and
        // Sunday three times, each open for 30 minutes.
        SetDefault("boss_fight_event_datetime_weekdays_1st", "10:30:00");
        SetDefault("boss_fight_event_datetime_weekdays_2nd", "20:30:00");
        SetDefault("boss_fight_event_datetime_weekend_1st", "10:30:00");
        SetDefault("boss_fight_event_datetime_weekend_2nd", "15:30:00");
        SetDefault("boss_fight_event_datetime_weekend_3th", "20:30:00");
        SetDefault(KEY_DURATION_EVENT_BOSS, 1800);
        SetDefault(KEY_BASE_HEALTH_BOSS_EVENT, 1000000);

        // Health given by a health pickup.
        SetDefault("extra_health_bonus", 50);
        // A level failed this many times in a row doubles the player's health there.
        SetDefault(KEY_FAILED_TO_ASSIST, 3);

        // Percent taken off a boss's health (BossUtil); 0 keeps the health as designed.
        string[] difficulties = { "normal", "hard", "crazy" };
        int[] bossLevels = { 5, 10, 15, 20, 28, 38 };
        for (int i = 0; i < difficulties.Length; i++)
        {
            for (int j = 0; j < bossLevels.Length; j++)
            {
                SetDefault(string.Format("decrease_health_percent_level_{0}_{1}", bossLevels[j], difficulties[i]), 0);
            }
            SetDefault(string.Format("decrease_health_percent_boss_{0}_def", difficulties[i]), 0);
        }
        FirebaseRemoteConfig.DefaultInstance.SetDefaultsAsync(values);
    }

    void SetDefault(string key, object value)
    {
        values[key] = value;
    }

    public void fetchGameConfig()
    {
        Debug.Log("RemoteConfigWrapper: " + values.Count + " defaults set, the served values are active");
    }

    public ConfigValue GetValue(string key)
    {
        return FirebaseRemoteConfig.DefaultInstance.GetValue(key);
    }

    public static string getDomainVeldania()
    {
        return Instance.GetValue(KEY_DOMAIN_VELDANIA).StringValue;
    }

    /// <summary>
    /// Start of a boss event window as seconds since midnight, e.g. "10:30:00" gives 37800.
    /// </summary>
    public static double GetParameterTimeEvent(string key)
    {
        return TimeSpan.Parse(Instance.GetValue(key).StringValue, CultureInfo.InvariantCulture).TotalSeconds;
    }

    /// <summary>
    /// Length of a boss event window in seconds.
    /// </summary>
    public static double GetDurationEventBoss()
    {
        return Instance.GetValue(KEY_DURATION_EVENT_BOSS).DoubleValue;
    }

    public static float GetBaseHealthBossEvent()
    {
        return (float)Instance.GetValue(KEY_BASE_HEALTH_BOSS_EVENT).DoubleValue;
    }

    /// <summary>
    /// Stars needed to open a level (one-based), from the level map's requirestar.
    /// </summary>
    public static int getRequiredStar(int level)
    {
        return DataLevel.RootData.dataLoaded.levels[level - 1].requireStar;
    }

    public static bool isShowGuideLine()
    {
        return Instance.GetValue(KEY_SHOW_GUIDE_LINE).BooleanValue;
    }

    public static bool isOpenBlackFriday()
    {
        return Instance.GetValue(KEY_OPEN_BLACK_FRIDAY).BooleanValue;
    }

    /// <summary>
    /// True once the level has been failed assist_player_after_failed times in a row.
    /// </summary>
    public static bool shouldAssitPlayer(int level)
    {
        return PlayerPrefs.GetInt(PREF_COUNT_FAILED_LEVEL + level) >= Instance.GetValue(KEY_FAILED_TO_ASSIST).LongValue;
    }

    /// <summary>
    /// Counts a failure of the selected level (isFailed true) or clears the count when it is
    /// passed (false).
    /// </summary>
    public static void countFailedByLevel(bool isFailed)
    {
        string key = PREF_COUNT_FAILED_LEVEL + StaticVariable.Selected_Level;
        if (isFailed)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
