/*
 * Holds game-wide state as static fields and constants: play mode, level and difficulty, ad flags,
 * booster-use flags, boss event data and the saved player object. Static values belong to no scene
 * object, so they carry over when scenes load.
 */
using UnityEngine;
using FenriVex.Realtime.Client;

public class StaticVariable {
	public const int HUNDRED_PERCENT = 100;
	public static PlayMode playmode;
	public static PlayMode playmodeBefore;
    public const int LVL_5 = 5, LVL_8 = 8, LVL_10 = 10, LVL_15 = 15
									, LVL_20 = 20, LVL_28 = 28, LVL_38 = 38, TOP_10 = 10;
	public static int Choose_difficultly;
	public static int Selected_Level;

    public static int TestMainShip = -1;
    public static int TestTinyShip = -1;

	public static int TouchControlType;

	/// <summary>
	/// StaticFuntion.Awake sets this on a first run, and Training.Awake clears it.
	/// </summary>
	public static bool firstPlay = false;

	public static bool Showing_Interstitial = false;
	public static bool Showing_RewardVideo = false;
	public static bool WatchDoneRewardVideo = false;
	public static int RewardVideo_Number = 0;
	public static bool Requested_Interstitial = false;
	public static bool Requested_RewardVideo = false;


	// Shopping 
	public static int StatusUpgrade = 0;
	public static bool Is_Super = false;

	/// <summary>
	/// Created once when the class is first used and shared by every reader.
	/// </summary>
	public static VELDANIAPlayer SaveInfoPlayer = new VELDANIAPlayer();

	public static bool isPause = false;
	public static bool bUsedDoubleHealth = false;
	public static bool bUsedMagnet = false;

	public static bool bUsedDoubleCoin = false;
	public static bool bUsedBooster = false;
	public static bool bUsedShield = false;
	public static bool bUsedBomd = false;
	public static bool StopSpawnBulletPlayer = false;

	public static bool showUpgradeHome;

	//arena
	public static bool trialTinyShip;


	public static bool Is_winLevel = false;

	public static bool UnlockNewLevel = false;
	/// <summary>
	/// LVL_PVP is static rather than const, so it can change at runtime, unlike the LVL_ constants.
	/// </summary>
	public static int LVL_PVP = 10;

	public static bool isHideDialogInvite = false;
	public static float delayReady = 3.25f;

    //PVE limit power info
    public static bool bNotEnoughPower = false;
    public static bool showNotEnoughPower = false;
	public static readonly string addition = "addition";
	public static readonly string subtraction = "subtraction";

	//Boss event
	public static int CurrentHealthBossEvent = 0;
	public static bool BossEventDied;
	public static bool restartCurrentLevel = false;
	public static bool playNextLevel = false;
    public static bool isLosePvP = false;

	public const int VALUE_ZERO = 0, VALUE_ONE = 1, VALUE_TWO = 2, VALUE_THREE = 3;

	/// <summary>
	/// Debug counter of bullets fired, reset by the weapons that count it.
	/// </summary>
	public static int TotalBullet;

	/// <summary>
	/// The values of Choose_difficultly.
	/// </summary>
	public static class DifficultlyType
	{
		/// <summary>
		/// Training only runs its tutorial when Choose_difficultly is Normal (0).
		/// </summary>
		public const int Normal = 0, Hard = 1, Crazy = 2;
	}

	/// <summary>
	/// Drops: the items are Enemy.SpawnItemType's values (0 none, 1 to 7 an item); the coins are
	/// indexes into GeneralData.GoldPrefabs, from the smallest.
	/// </summary>
	public enum Typeof_item
	{
		none = 0, laser_main_ship_5s = 1, main_ship = 2, small_ship = 3, gold_bar = 4, power_up = 5, power_ripple = 6, temp_mega_plasma = 7,
		/// <summary>
		/// Item names and coin names share the numbers 0 to 2. So none equals small_copper_coin,
		/// laser_main_ship_5s equals medium_copper_coin and main_ship equals large_copper_coin, and
		/// comparisons or switches cannot tell these pairs apart.
		/// </summary>
		small_copper_coin = 0, medium_copper_coin = 1, large_copper_coin = 2
	}
}
