/*
 * Static game settings: ad placement ids, an enemy bullet damage table, difficulty speed and
 * health factors, endless-mode tuning, ship caps, reward amounts, debug switches and a PvP limit.
 * Most entries are const, so their values are compiled into every place that reads them. Only
 * IncreaseHealthHard, IncreaseHealthCrazy, LevelStopGuideTrain and bOnboardingOn are mutable
 * statics that can change while the game runs, along with the elements of the DamageBulletEnemy
 * array.
 */
using UnityEngine;
using VELDANIA.Common.Utils;

public class GameConfig
{
    public const string FB_ADS_INTERSTITIAL_ID = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    public const string FB_ADS_REWARDED_ID = "YOUR_FB_REWARDED_PLACEMENT_ID";
    public const string APP_ID_ANDROID = "YOUR_ADMOB_APP_ID_ANDROID";
    public const string APP_ID_IOS = "YOUR_ADMOB_APP_ID_IOS";
    public const string ID_BANNER_ANDROID = "ca-app-pub-3940256099942544/6300978111";
    public const string ID_NATIVE_ADS_ANDROID = "ca-app-pub-3940256099942544/1072772517";
    public const string ID_BANNER_IOS = "ca-app-pub-3940256099942544/6300978111";
    public const string ID_INTERSTITIAL_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
    public const string ID_REWARDVIDEO_IOS = "YOUR_ADMOB_REWARDVIDEO_ID_IOS";
    public const string ID_NATIVE_ADS_IOS = "ca-app-pub-3940256099942544/1072772517";
    public const string ID_INTERSTITIAL_ANDROID = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
    public const string ID_REWARDVIDEO_ANDROID = "YOUR_ADMOB_REWARDVIDEO_ID_ANDROID";

    /// <summary>
    /// readonly fixes only the array reference; its five entries can still be overwritten at
    /// runtime, and the values fall from 100 at index 0 to 22 at index 4.
    /// </summary>
    public static readonly int[] DamageBulletEnemy = { 100, 60, 35, 27, 22 };
    public static float IncreaseHealthHard = 3f;
    public static float IncreaseHealthCrazy = 5f;

    public const int time_interval_1 = 120; //120s
    public const int time_interval_2 = 180; //180s
    /// <summary>
    /// Written as minutes times 60, like the surrounding lines: 20 * 60 = 1200 here and 10 * 60 =
    /// 600 on the two 10-minute entries.
    /// </summary>
    public const int time_interval_3 = 20 * 60; // 20p
    public const int time_interval_4 = 10 * 60; // 10 p
    public const int time_interval_5 = 60; // 60s
    public const int time_interval_6 = 10 * 60; // 10 phut

    public const float ParameterEnemyType_1 = 0.5f;
    public const float ParameterEnemyType_2 = 5.5f;
    public const float ParameterEnemyType_3 = 6.5f;

    public const int maxShield = 3;
    public const int maxBomb = 3;

    //cấu hình speed của enemy ứng với các độ khó
    public const float ScaleTimeHard = 0.96f;
    public const float ScaleTimeCrazy = 0.93f;

    //cau hinh cho endless: 
    public const float maxScaleTimeEndless = 0.8f;
    public const float deltaScaleTimeEndless = 0.02f;
    public const float IncreaseHealthNormal = 1f;
    public const int BaseHealthEndLess = 900;
    public const int BaseHealthEnmyTrial = 150;
    public const float HealthUpNormal = 0.06f;
    public const float HealthUpHard = 0.07f;
    public const float HealthUpCrazy = 0.08f;
    public const float HealthUpEndless = 0.15f;
    public const float HealthUpArena = 0.09f;
    
    //số lượng các đợt quái sau mỗi unit trong endless
    public const int maxWaveInSegmentEndless = 3;

    /// <summary>
    /// As const bools, ClearDotween and the switches below are settled at compile time, so code
    /// guarded by a false value never runs.
    /// </summary>
    public const bool ClearDotween = false;
    #region config ship
    public const int maxMainShip = 10;
    public const int maxTinyShip = 4;
    #endregion

    #region amount of reward
    /// <summary>
    /// bonusStar is 0, while every other amount in this group is at least 1.
    /// </summary>
    public const int bonusGold = 20000;
    public const int bonusGem = 200;
    public const int bonusStar = 0;
    public const int bonusTicket = 2;
    public const int bonusCommonbox = 2;
    public const int bonusEpicbox = 1;
    public const int bonus_x3upgrade = 1;
    public const int bonus_double_coin = 1;
    public const int bonus_magnet = 1;
    public const int bonus_double_health = 1;    
    public const int bonus_shield = 1;
    public const int bonus_bomb = 1;


    #endregion

    #region cheat para
    public const bool UnlockLevel = false;
    public const int TotalLevelUnlock = 52;
    /// <summary>
    /// LevelComingSoon is one above TotalLevelUnlock: 52 + 1 = 53.
    /// </summary>
    public const int LevelComingSoon = 53;
    public const bool Immortal = false;
    public const bool ClearData = false;
    public const bool PauseTouchUp = false;
    public const int StartWave = 0;
    /// <summary>
    /// These two are static fields, not const, so they are read at runtime and can be set while the
    /// game runs.
    /// </summary>
    public static int LevelStopGuideTrain = 2;
    public static bool bOnboardingOn = true;
    #endregion
    #region Admob
    public const bool USE_ADMOB_INTERFACE = true;
    #endregion

    #region support ship battle
    public const int BaseHealthSupportShip = 200;
    #endregion
    #region config setting PVP
    public const int maxPlayerRevenge = 10;
    #endregion
    /// <summary>
    /// IS_RELEASE is true while the cheat switches above are false.
    /// </summary>
    public const bool IS_RELEASE = true;
}
