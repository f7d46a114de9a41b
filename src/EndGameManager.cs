/*
 * Runs the end of a level scene: it brings the ships on screen at start, counts coins and score
 * during play, and shows the right dialog on victory, death, revive, pause or a boss-event
 * timeout. Level progress is parsed from XML in Awake into dataLevels, changed when star missions
 * are first completed or the next level unlocks, and written back through SaveLevelData. Final
 * totals go into PlayerPrefs and are then uploaded through ApiManager.Instance.DoSubmitPlayerInfo.
 * Rewarded-video results come back through onRewardedVideo, which dispatches on the listener key
 * set just before the ad is shown. Behaviour branches throughout on StaticVariable.playmode, and
 * in PvP or Arena the running totals are mirrored to the battle data and sent through
 * PhotonClientApi.
 */
using VELDANIA;
using VELDANIA.Api.LeaderBoard;
using VELDANIA.Common.Utils;
using VELDANIA.PVP;
using FenriVex.Realtime.Client;
using static FenriVex.Realtime.Client.PhotonClient;
using Assets.Scripts.Database.Model;
using DataXMl;
using static DataXMl.DataLevel;
using DG.Tweening;
using GameMissions;
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityAndroid.UtilLib;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene component that also receives Admob reward callbacks and device leaderboard callbacks; the
/// device callbacks at the bottom have empty bodies.
/// </summary>
public class EndGameManager : MonoBehaviour, Admob.IAdmobInterface, IDevice
{
    /// <summary>
    /// Set in Awake, so the last instance to wake wins; ShowDialogEndGame itself reads the totals
    /// through this reference.
    /// </summary>
    public static EndGameManager instance;
    public Text txt_totalcoin;
    public Text txt_totalScore;
    [HideInInspector]
    public int totalCoinCollected = 0;
    [HideInInspector]
    public int totalScore = 0;
    [HideInInspector]
    public int totalGemCollected = 0;

    #region Dialog EndGame
    public GameObject DialogEndGame;
    public Transform MissionBar;
    [HideInInspector]
    public Text txt_SumaryPercentDestroyEnemy;
    [HideInInspector]
    public Text txt_SumaryScore;
    [HideInInspector]
    public Text txt_SumaryGold;

    /// <summary>
    /// Button on the end dialog that starts the double-gold rewarded video; ieEffectX2Gold hides it
    /// once the reward is granted.
    /// </summary>
    Button bt_watchx2gold;
    #endregion
    #region Dialog Revive

    public GameObject ContainTinyShip, ContainMainShip, MenuRevive;
    /// <summary>
    /// Countdown label reached by a fixed child path under MenuRevive; changing that hierarchy
    /// breaks the lookup in Awake.
    /// </summary>
    Text txt_reviveCountDown;
    /// <summary>
    /// Becomes true the first time the revive menu is shown in campaign-style modes, so the next
    /// death goes straight to the failure path; endless and boss event return before setting it.
    /// </summary>
    bool is_Revived = false;
    #endregion
    #region Dialog Pause

    public GameObject MenuPause;

    #endregion

    #region Dialog trial
    public GameObject SumaryTrial;
    /// <summary>
    /// True when the scene was opened in TRIAL mode; trial deaths and wins go to the trial summary
    /// instead of the revive menu or end dialog.
    /// </summary>
    bool levelTrial = false;
    #endregion

    #region UpgradeIndicatedIcon
    public GameObject ArrowUpgrade;
    #endregion

    #region Sound
    [SerializeField] private GameObject GetReady;
    #endregion

    #region victory - defeat
    [SerializeField]
    private Animator SumaryAnimator;
    /// <summary>
    /// Animator state hashes computed once in Awake and passed to SumaryAnimator.Play for the
    /// victory, defeat and endless-defeat clips.
    /// </summary>
    int hashVictory;
    int hashDefeat;
    int hashDefeatEndless;
    #endregion

    #region pause or endless
    /// <summary>
    /// Pause-menu rows for endless missions, sized to the row count in
    /// SetDataEndlessMissionsOnPause; the DestroyEnemy and DestroyBosses updaters index rows 0 to
    /// 2, so they need that setup to have run and at least three rows.
    /// </summary>
    Transform contentEndlessMissionsOnPause;
    Text[] txtTitleMissionEndlesses;
    Text[] txtProgressEndlesses;
    Slider[] progressEndlessMissions;
    #endregion

    #region defeat endless
    /// <summary>
    /// Same rows on the end dialog's endless defeat panel, filled by SetDataMissionsDefeatEndless.
    /// </summary>
    Transform contentEndlessMissionsOnDefeat;
    Text[] txtTitleMissionEndlessesOnDefeat;
    Text[] txtProgressEndlessesOnDefeat;
    Slider[] progressEndlessMissionsOnDefeat;
    #endregion

    /// <summary>
    /// Set by EventTimeOut; once true, ReviveDone returns at once so a revive granted after the
    /// timeout cannot resume play.
    /// </summary>
    bool is_TimeOutEvent = false;


    /// <summary>
    /// Per-level progress, indexed by Selected_Level - 1 because level numbers start at 1; for
    /// example level 7 is levels[6].
    /// </summary>
    DataXMl.DataLevel.RootData dataLevels;

    /// <summary>
    /// On a won level below 52, the end dialog shows btnNextLevel and hides btnRestart.
    /// </summary>
    public GameObject btnRestart, btnNextLevel;
    /// <summary>
    /// Upload payload built by SubmitDataPlayer and kept in a field after the call.
    /// </summary>
    PlayerUploadModel Mymodel;

    /// <summary>
    /// Order matters: the UI references and ad listeners must exist before Start runs, and
    /// dataLevels must be loaded before any dialog reads it.
    /// </summary>
    void Awake()
    {
        // Trial runs skip the play-start analytics event; every other mode logs it.
        if (StaticVariable.playmode == PlayMode.TRIAL) levelTrial = true;
        else LogEventPlay();
        instance = this;
        // GetTransformRecursive searches DialogEndGame's descendants by name, so these labels may
        // sit at any depth.
        txt_SumaryPercentDestroyEnemy = DialogEndGame.transform.GetTransformRecursive("txtSumaryDestroyEnemies").GetComponent<Text>();
        txt_SumaryScore = DialogEndGame.transform.GetTransformRecursive("txtSumaryScore").GetComponent<Text>();
        txt_SumaryGold = DialogEndGame.transform.GetTransformRecursive("txtSumaryGold").GetComponent<Text>();

        bt_watchx2gold = DialogEndGame.transform.GetTransformRecursive("bt_watchads").GetComponent<Button>();
        // Hooking the button here ties the double-gold ad to this component's listener key.
        bt_watchx2gold.onClick.AddListener(this.StartWatchAdsX2Gold);

        txt_reviveCountDown = MenuRevive.transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>();
        // DelayStart puts this back to 0 after the get-ready cue, and the onboarding start sets it
        // to 6 and then to 0.
        StaticVariable.delayReady = 2;

        hashVictory = Animator.StringToHash("Victory");
        hashDefeat = Animator.StringToHash("Defeat");
        hashDefeatEndless = Animator.StringToHash("DefeatEndless");
        // Both keys map to this same object, so onRewardedVideo tells the two rewards apart by
        // comparing Admob's current keyListener.
        Admob.admob_instance.registerAdmobListener(keyAdmobListenerRevive, this);
        Admob.admob_instance.registerAdmobListener(keyAdmobListenerX2gold, this);
        LoadLevelData();
    }
    /// <summary>
    /// Reads the level XML asset and parses it under the "leveldata" name; the result replaces
    /// dataLevels wholesale.
    /// </summary>
    void LoadLevelData()
    {
        var textAsset = XMLManager.GetLevelData();
        dataLevels = XMLManager.GetInstance().LoadDataLevelMap(textAsset.text, "leveldata");
    }
    /// <summary>
    /// Writes the whole dataLevels structure back under the same name that LoadLevelData reads.
    /// </summary>
    void SaveLevelData()
    {
        XMLManager.GetInstance().SaveDataLevelMap(dataLevels, "leveldata");
    }
    // Use this for initialization
    void Start()
    {
        // Onboarding uses its own slow entrance and skips the pause-menu setup; all other modes
        // get the normal entrance with the get-ready cue.
        if (StaticVariable.playmode == PlayMode.ONBOARDING)
            StartCoroutine(DelayStartOnboarding());
        else
        {
            StartCoroutine(DelayStart(true));
            SetDataToMenuPause();
        }
    }


    /// <summary>
    /// Add coin in game
    /// </summary>
    /// <param name="added_value"></param>
    public void AddCoin(int added_value)
    {
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            if (VELDANIAPlayer.PlayerData.Battle.state == 0)
            {
                totalCoinCollected += added_value;
                // The on-screen counter shows the running total, not the amount just added.
                txt_totalcoin.SetString(totalCoinCollected.ToString());
                VELDANIAPlayer.PlayerData.PvPInfo.gold = totalCoinCollected;
                PhotonClientApi.SendBattleCustomDataPlayer();
            }
        }
        else
        {
            totalCoinCollected += added_value;
            txt_totalcoin.SetString(totalCoinCollected.ToString());
        }

    }


    /// <summary>
    /// Add gem
    /// </summary>
    /// <param name="added_value"></param>
    public void AddGem(int added_value)
    {
        StaticFuntion.SetGem(added_value);

    }
    /// <summary>
    /// Add score in game
    /// </summary>
    /// <param name="added_value"></param>
    public void AddScore(int added_value)
    {
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            if (VELDANIAPlayer.PlayerData.Battle.state == 0)
            {
                totalScore += added_value;
                txt_totalScore.SetString(totalScore.ToString());
                VELDANIAPlayer.PlayerData.PvPInfo.score = totalScore;
                PhotonClientApi.SendBattleCustomDataPlayer();
            }
        }
        else
        {
            totalScore += added_value;
            txt_totalScore.SetString(totalScore.ToString());
        }

    }
    /// <summary>
    /// Marks one star mission of the current level and difficulty as done. Star 0 is passing the
    /// level, 1 is killing every enemy, 2 is finishing undamaged; difficulty 0, 1 and 2 pick
    /// Normal, Hard and Crazy. Only the first completion of each star pays its rewardGold and plays
    /// the star animation, so repeated wins pay nothing again. Any other star or difficulty value
    /// changes nothing.
    /// </summary>
    public void SetDoneMissionLevel(int star)
    {
        bool isCompleted = false;
        // Checked before the switch below writes complete = 1; otherwise a first pass would
        // already see its own star. Example: level 5 passed on Hard with no star1 anywhere sets
        // UnlockNewLevel, but a later Normal pass does not, since Hard.star1 is now 1.
        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.complete == 0 &&
                                dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.complete == 0 &&
                                dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.complete == 0
                                && star == 0 && StaticVariable.Selected_Level < 52)
            StaticVariable.UnlockNewLevel = true;

        switch (StaticVariable.Choose_difficultly)
        {
            case 0:

                switch (star)
                {
                    case 0:

                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.complete == 0)
                        {
                            // isCompleted drives the star animation, star count, achievement and
                            // save below; without it those would run again for stars earned in
                            // earlier runs.
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.rewardGold);
                        }
                        break;
                    case 1:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star2.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star2.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star2.rewardGold);
                        }
                        break;
                    case 2:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star3.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star3.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star3.rewardGold);
                        }
                        break;
                    default:
                        break;
                }

                break;
            case 1:
                switch (star)
                {
                    case 0:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.rewardGold);
                        }
                        break;
                    case 1:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star2.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star2.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star2.rewardGold);
                        }
                        break;
                    case 2:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star3.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star3.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star3.rewardGold);
                        }
                        break;
                    default:
                        break;
                }

                break;
            case 2:
                switch (star)
                {
                    case 0:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.rewardGold);
                        }
                        break;
                    case 1:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star2.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star2.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star2.rewardGold);
                        }
                        break;
                    case 2:
                        if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star3.complete == 0)
                        {
                            isCompleted = true;
                            dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star3.complete = 1;
                            StaticFuntion.SetItemPrefs("gold", dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star3.rewardGold);
                        }
                        break;
                    default:
                        break;
                }

                break;
        }
        // Runs at most once per star and difficulty, because each branch above sets isCompleted
        // only while that star is still incomplete.
        if (isCompleted)
        {
            // The star icon at MissionBar child 1, row star, child 1 is the same object
            // SetUIMission shows; its animator is enabled and its image made fully transparent.
            MissionBar.GetChild(1).GetChild(star).GetChild(1).GetComponent<Animator>().enabled = true;
            MissionBar.GetChild(1).GetChild(star).GetChild(1).GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            // Adds one to the stored star total used by SubmitDataPlayer's star_campaign and
            // reports one star to the achievements.
            StaticFuntion.SetItemPrefs("star", 1);
            AchievementInGame.instance.SetConquest(AchievementKey.TotalCollectedStars, 1);

            // Saved right away so a completed star persists even if the rest of the end flow is
            // cut short.
            SaveLevelData();
        }
    }

    /// <summary>
    /// Show dialog endgame, show victory or failure
    /// </summary>
    public void ShowDialogEndGame()
    {
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            VELDANIAPlayer.PlayerData.isWin = 1;
            VELDANIAPlayer.PlayerData.isDied = 0;
            VELDANIAPlayer.PlayerData.PvPInfo.gold = EndGameManager.instance.totalCoinCollected;
            VELDANIAPlayer.PlayerData.PvPInfo.score = EndGameManager.instance.totalScore;
            // Percentage of enemies destroyed, floored; 37 of 50 gives 3700 / 50 = 74.
            VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent = Mathf.FloorToInt((float)(LevelManager.instance.totalEnemyKilled * 100) / LevelManager.instance.totalEnemyInGame);

            PhotonClientApi.SendBattleFinished();
            // Waits for the opponent only while they have neither died nor won; otherwise their
            // result has already arrived.
            if (VELDANIAPlayer.Opponent.isDied == 0 && VELDANIAPlayer.Opponent.isWin == 0)
            {
                RealTimePVPManager.instance.WaitOpponentRespone(true, 3 + 3);
            }
        }
        else if (levelTrial || StaticVariable.playmode == PlayMode.BOSS_EVENT)
        {
            // Trial and boss-event wins go through the short summary, which loads Home by itself
            // after three seconds.
            StartCoroutine(DelaySumaryTrial(win: true));
            SubmitDataPlayer("boss win");
        }
        else
        {
            ContainMainShip.SetActive(false);
            ContainTinyShip.SetActive(false);
            // The dialog is shown before it is filled, and the graphic raycaster is re-enabled so
            // its buttons receive touches.
            DialogEndGame.SetActive(true);
            PlayerTouchControl.instance.graphicRaycaster.enabled = true;
            AudioManager.instance.PauseSFX();
            if (StaticVariable.playmode == PlayMode.ENDLESS)
            {
                EndlessFailed();
                SubmitDataPlayer("endless failed");
            }
            else
            {
                // Difficulty name used only in analytics event names; for example a Hard win on
                // level 7 logs action_play_Hard_level_7_victory.
                string diffiTile = string.Empty;
                switch (StaticVariable.Choose_difficultly)
                {
                    case 0:
                        diffiTile = "Normal";
                        break;
                    case 1:
                        diffiTile = "Hard";
                        break;
                    case 2:
                        diffiTile = "Crazy";
                        break;
                }
                if (LevelManager.instance.PassLevel)
                {
                    FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_{0}_level_{1}_{2}", diffiTile, StaticVariable.Selected_Level, "victory"));
                    // Star 0 is recorded before the unlock check further down, so that check
                    // already sees star1 as complete for the chosen difficulty.
                    SetDoneMissionLevel(0);
                    //set achievement
                    AchievementInGame.instance.SetConquestStage(AchievementKey.CompleteToTheStage, StaticVariable.Selected_Level);
                    // Next level exists only below 52; on level 52 both buttons are left as they
                    // are.
                    if (StaticVariable.Selected_Level < 52)
                    {
                        btnNextLevel.SetActive(true);
                        btnRestart.SetActive(false);
                    }
                }
                else
                {
                    FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_{0}_level_{1}_{2}", diffiTile, StaticVariable.Selected_Level, "failed"));
                    // Upgrade level of the ship in use, read from its per-ship PlayerPrefs key and
                    // added to the failure event name.
                    int level = PlayerPrefs.GetInt("StatusUpgradeMainShip" + PlayerClient.instance.CurrentMainShip.ToString());
                    FireBaseLogEvent.LogEventNoParameter(string.Format("{0}_lvl_{1}_failed_ship_{2}_up_{3}", diffiTile, StaticVariable.Selected_Level, PlayerClient.instance.CurrentMainShip, level));
                }

                Debug.Log("total enemy killed " + LevelManager.instance.totalEnemyKilled);

                // Kills are clamped to the level total, so the percentage shown below cannot pass
                // 100; 52 kills of 50 become 50, which is 100%.
                if (LevelManager.instance.totalEnemyKilled >= LevelManager.instance.totalEnemyInGame)
                {
                    LevelManager.instance.totalEnemyKilled = LevelManager.instance.totalEnemyInGame;
                    SetDoneMissionLevel(1);
                }
                // Undamaged runs earn star 2 even when the level was not passed.
                if (LevelManager.instance.UnDamaged)
                    SetDoneMissionLevel(2);

                if (LevelManager.instance.PassLevel)
                {
                    // Tells the remote-config wrapper whether this level attempt failed; true on
                    // the defeat branch below.
                    RemoteConfigWrapper.countFailedByLevel(false);

                    StaticVariable.Is_winLevel = true;
                    AudioManager.instance.PlaySound(AudioConfig.speak_levelcomplete);
                    SumaryAnimator.Play(hashVictory, 0, 0);

                    // Unlocks the next level when star1 is complete in any difficulty; since the
                    // level numbers start at 1, levels[Selected_Level] is the next level, so a win
                    // on level 7 unlocks levels[7], level 8.
                    if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.complete == 1 ||
                    dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.complete == 1 ||
                    dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.complete == 1)
                    {
                        dataLevels.levels[StaticVariable.Selected_Level].unlock = 1;
                        SaveLevelData();

                    }

                    //Quests
                    DailyQuestInGame.instance.SetConquest(DailyQuestKey.Win5Game, 1);


                    // Normal wins add no difficulty quest; Hard and Crazy each add one to their
                    // own quest.
                    switch (StaticVariable.Choose_difficultly)
                    {
                        case 1:
                            DailyQuestInGame.instance.SetConquest(DailyQuestKey.WinHardMode, 1);
                            break;
                        case 2:
                            DailyQuestInGame.instance.SetConquest(DailyQuestKey.WinCrazyMode, 1);
                            break;
                    }
                }
                else
                {

                    RemoteConfigWrapper.countFailedByLevel(true);

                    // Sets the not-enough-power flag only while showNotEnoughPower is false.
                    if (!StaticVariable.showNotEnoughPower) StaticVariable.bNotEnoughPower = true; //To check and ask for upgrade
                    AudioManager.instance.PlaySound(AudioConfig.speak_gameover);
                    SumaryAnimator.Play(hashDefeat, 0, 0);
                    ArrowUpgrade.SetActive(true);
                }
                // Same floored percentage as in PvP, now with the clamped kill count.
                txt_SumaryPercentDestroyEnemy.SetString(Mathf.FloorToInt((float)(LevelManager.instance.totalEnemyKilled * 100) / LevelManager.instance.totalEnemyInGame).ToString() + "%");
                txt_SumaryGold.SetString(totalCoinCollected.ToString());
                // The run's coins are credited to stored gold here, win or lose; the double-gold
                // reward credits them once more later.
                StaticFuntion.SetItemPrefs("gold", totalCoinCollected);
                txt_SumaryScore.SetString(totalScore.ToString());
                // Header row at DialogEndGame child 2: child 0 shows the level, child 1 the
                // difficulty.
                DialogEndGame.transform.GetChild(2).GetChild(0).GetComponent<Text>().SetString(string.Format("{0} {1}", LocalizeString.GetLocalizeStringByKey("home_level", "Level"), StaticVariable.Selected_Level));
                switch (StaticVariable.Choose_difficultly)
                {

                    case 0:
                        LocalizeString.SetLocalizeStringByKey("home_normal_mode", DialogEndGame.transform.GetChild(2).GetChild(1).GetComponent<Text>());
                        break;
                    case 1:
                        LocalizeString.SetLocalizeStringByKey("home_hard_mode", DialogEndGame.transform.GetChild(2).GetChild(1).GetComponent<Text>());
                        break;
                    case 2:
                        LocalizeString.SetLocalizeStringByKey("home_crazy_mode", DialogEndGame.transform.GetChild(2).GetChild(1).GetComponent<Text>());
                        break;
                }
                // Each mission row is laid out as child 1 star icon, child 2 label and child 3
                // reward amount; the English strings are fallbacks for missing translations.
                LocalizeString.SetLocalizeStringByKey("home_level_quest_1", MissionBar.GetChild(1).GetChild(0).GetChild(2).GetComponent<Text>(), "Passed level");
                LocalizeString.SetLocalizeStringByKey("home_level_quest_2", MissionBar.GetChild(1).GetChild(1).GetChild(2).GetComponent<Text>(), "Kill all enemies");
                LocalizeString.SetLocalizeStringByKey("home_level_quest_3", MissionBar.GetChild(1).GetChild(2).GetChild(2).GetComponent<Text>(), "Undamaged");

                //set text
                Text[] txtRewards = new Text[3];
                txtRewards[0] = MissionBar.GetChild(1).GetChild(0).GetChild(3).GetComponent<Text>();
                txtRewards[1] = MissionBar.GetChild(1).GetChild(1).GetChild(3).GetComponent<Text>();
                txtRewards[2] = MissionBar.GetChild(1).GetChild(2).GetChild(3).GetComponent<Text>();

                //set gameobject star
                GameObject[] starGameobjects = new GameObject[3];
                starGameobjects[0] = MissionBar.GetChild(1).GetChild(0).GetChild(1).gameObject;
                starGameobjects[1] = MissionBar.GetChild(1).GetChild(1).GetChild(1).gameObject;
                starGameobjects[2] = MissionBar.GetChild(1).GetChild(2).GetChild(1).gameObject;

                // Passing true reveals the icons of stars already completed, including those
                // earned just above.
                SetUIMission(txtRewards, starGameobjects, true);

                //Submit achievement
                AchievementInGame.instance.SetConquest(AchievementKey.DestroyEnemies, LevelManager.instance.totalEnemyKilled);

                //Daily quest 
                DailyQuestInGame.instance.SetConquest(DailyQuestKey.Destroy1000Enemies, LevelManager.instance.totalEnemyKilled);
                DailyQuestInGame.instance.SetConquest(DailyQuestKey.Destroy3000Enemies, LevelManager.instance.totalEnemyKilled);

                SubmitDataPlayer("campaign end");
            }
        }
    }
    /// <summary>
    /// Stores the run's scores in PlayerPrefs and uploads a player summary; the tag is only logged.
    /// The PlayerPrefs updates happen even when the upload is skipped for lack of a device id.
    /// </summary>
    void SubmitDataPlayer(string tag)
    {
        Debug.Log("zzzzzzzz : " + tag);
        int check = 0;
        // Index of the first locked level, used as current_level; if levels 0 to 6 are unlocked
        // and 7 is not, this gives 7, and if none is locked it stays 0.
        for (int i = 0; i < dataLevels.levels.Length; i++)
        {
            if (dataLevels.levels[i].unlock == 0)
            {
                check = i;
                break;
            }

        }

        // Every call adds this run's score to SCORE_CAMPAIGN, whatever the mode.
        int total_score = PlayerPrefs.GetInt("SCORE_CAMPAIGN");
        int score_boss = 0;
        int score_endless = 0;
        total_score += totalScore;
        PlayerPrefs.SetInt("SCORE_CAMPAIGN", total_score);
        if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
        {
            // Boss event stores a play count rather than a score: each call adds 1.
            score_boss = PlayerPrefs.GetInt("SCORE_BOSSMODE") + 1;
            PlayerPrefs.SetInt("SCORE_BOSSMODE", score_boss);
        }
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            // Endless scores build up across runs until submitDone clears them after an upload
            // succeeds.
            score_endless = PlayerPrefs.GetInt("SCORE_ENDLESS") + totalScore;
            PlayerPrefs.SetInt("SCORE_ENDLESS", score_endless);
        }
        if (!PlayerPrefs.HasKey("key_prefs_device_id")) return;
        // Star, gold and gem totals are read after this run's credits, so the upload includes
        // them.
        Mymodel = new PlayerUploadModel
        {
            player_id = PlayerPrefs.GetString("key_prefs_device_id", ApiManager.randomID()),
            player_name = PlayerPrefs.GetString("key_dev_display_name", "VELDANIA player"),
            score_campaign = total_score,
            star_campaign = StaticFuntion.GetStar(),
            golds = StaticFuntion.GetGold(),
            gems = StaticFuntion.GetGem(),
            endless_score_weekly = score_endless,
            boss_score_weekly = score_boss,
            current_level = check,
            current_main_ship = PlayerPrefs.GetInt("SelectedMainShip").ToString(),
            current_tiny_ship = PlayerPrefs.GetInt("SelectedTinyShip").ToString(),
            all_active_main_ships = StaticFuntion.getAllActiveMainShip(),
            all_active_tiny_ships = StaticFuntion.getAllActiveTinyShip(),
        };

        // LoginType 0 uses a built-in avatar id; 1 and 2 send an avatar URL with id -1; any other
        // value leaves both avatar fields unset.
        switch (PlayerPrefs.GetInt("LoginType"))
        {
            case 0:
            Mymodel.avatar_id = PlayerPrefs.GetInt("key_dev_avatar_id");
            Mymodel.avatar_url = string.Empty;

            break;
            case 1:
            Mymodel.avatar_id = -1;
            Mymodel.avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");

            Debug.Log("facebook url" + Mymodel.avatar_url);
            break;
            case 2:
            Mymodel.avatar_id = -1;
            Mymodel.avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");
            break;
        }

        // submitDone is the success callback; no failure callback is passed.
        ApiManager.Instance.DoSubmitPlayerInfo(Mymodel, submitDone, null);
    }

    /// <summary>
    /// Clears the weekly endless or boss counter once the server has it, so the next upload starts
    /// again from this point.
    /// </summary>
    void submitDone()
    {
        if (StaticVariable.playmode == PlayMode.ENDLESS) PlayerPrefs.SetInt("SCORE_ENDLESS", 0);
        if (StaticVariable.playmode == PlayMode.BOSS_EVENT) PlayerPrefs.SetInt("SCORE_BOSSMODE", 0);
    }

    /// <summary>
    /// Shows the three rewardGold amounts of the current level and difficulty, and sets each
    /// completed star's icon active or inactive as starActive says; icons of incomplete stars are
    /// not touched. Both arrays must hold three entries, and difficulties outside 0 to 2 change
    /// nothing.
    /// </summary>
    void SetUIMission(Text[] txt_reward, GameObject[] starGameobject, bool starActive)
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
            txt_reward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.rewardGold.ToString());
            txt_reward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star2.rewardGold.ToString());
            txt_reward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star3.rewardGold.ToString());

            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star1.complete == 1)
            {
                starGameobject[0].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star2.complete == 1)
            {
                starGameobject[1].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Normal.star3.complete == 1)
            {
                starGameobject[2].SetActive(starActive);
            }

            break;
            case 1:
            txt_reward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.rewardGold.ToString());
            txt_reward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star2.rewardGold.ToString());
            txt_reward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star3.rewardGold.ToString());
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star1.complete == 1)
            {
                starGameobject[0].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star2.complete == 1)
            {
                starGameobject[1].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Hard.star3.complete == 1)
            {
                starGameobject[2].SetActive(starActive);
            }
            break;
            case 2:
            txt_reward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.rewardGold.ToString());
            txt_reward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star2.rewardGold.ToString());
            txt_reward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star3.rewardGold.ToString());
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star1.complete == 1)
            {
                starGameobject[0].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star2.complete == 1)
            {
                starGameobject[1].SetActive(starActive);
            }
            if (dataLevels.levels[StaticVariable.Selected_Level - 1].Crazy.star3.complete == 1)
            {
                starGameobject[2].SetActive(starActive);
            }
            break;
        }
    }

    void EndlessFailed()
    {
        // Endless has no level number or difficulty, so the header shows a fixed title and hides
        // the difficulty label.
        DialogEndGame.transform.GetChild(2).GetChild(0).GetComponent<Text>().SetString("Endless");
        DialogEndGame.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);


        // In endless this label shows the raw kill count, not a percentage.
        txt_SumaryPercentDestroyEnemy.SetString(LevelManager.instance.totalEnemyKilled.ToString());
        txt_SumaryGold.SetString(totalCoinCollected.ToString());
        // Credits the run's coins to stored gold, as the campaign path does.
        StaticFuntion.SetItemPrefs("gold", totalCoinCollected);
        txt_SumaryScore.SetString(totalScore.ToString());
        AudioManager.instance.PlaySound(AudioConfig.speak_gameover);
        SumaryAnimator.Play(hashDefeatEndless, 0, 0);

        ArrowUpgrade.SetActive(true);

        EndlessMissionsInGame.instance.SetConquest(MissionTitle.DESTROY_ENEMYS_EASIER, LevelManager.instance.totalEnemyKilled);
        EndlessMissionsInGame.instance.SetConquest(MissionTitle.DESTROY_ENEMYS_HARDER, LevelManager.instance.totalEnemyKilled);
        // Runs after the kills are reported to the endless missions, so the defeat panel reads
        // progress after that report.
        SetDataMissionsDefeatEndless();

    }

    /// <summary>
    /// Fills the pause menu once at Start. Campaign modes get the level, the difficulty and the
    /// three star missions; endless swaps in its mission list.
    /// </summary>
    void SetDataToMenuPause()
    {
        if (StaticVariable.playmode != PlayMode.ENDLESS)
        {
            MenuPause.transform.GetChild(1).GetChild(1).GetChild(0)
          .GetComponent<Text>().SetString(string.Format(
          "{0} {1}", LocalizeString.GetLocalizeStringByKey("home_level", "Level"),
            StaticVariable.Selected_Level));
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:
                    LocalizeString.SetLocalizeStringByKey("home_normal_mode", MenuPause.transform.GetChild(1)
                        .GetChild(1).GetChild(1)
                        .GetComponent<Text>());
                    break;
                case 1:
                    LocalizeString.SetLocalizeStringByKey("home_hard_mode", MenuPause.transform.GetChild(1)
                        .GetChild(1).GetChild(1)
                        .GetComponent<Text>());
                    break;
                case 2:
                    LocalizeString.SetLocalizeStringByKey("home_crazy_mode", MenuPause.transform.GetChild(1)
                        .GetChild(1).GetChild(1)
                        .GetComponent<Text>());
                    break;
            }
            // The pause menu's rows differ from the end dialog's: child 2 star icon, child 3
            // label, child 4 reward.
            var missionBar = MenuPause.transform.GetChild(1).GetChild(3).GetChild(0);
            LocalizeString.SetLocalizeStringByKey("home_level_quest_1", missionBar.GetChild(0).GetChild(3).GetComponent<Text>(), "Passed level");

            LocalizeString.SetLocalizeStringByKey("home_level_quest_2", missionBar.GetChild(1).GetChild(3).GetComponent<Text>(), "Kill all enemies");

            LocalizeString.SetLocalizeStringByKey("home_level_quest_3", missionBar.GetChild(2).GetChild(3).GetComponent<Text>(), "Undamaged");


            Text[] txtRewards = new Text[3];
            txtRewards[0] = missionBar.GetChild(0).GetChild(4).GetComponent<Text>();
            txtRewards[1] = missionBar.GetChild(1).GetChild(4).GetComponent<Text>();
            txtRewards[2] = missionBar.GetChild(2).GetChild(4).GetComponent<Text>();

            //set gameobject star
            GameObject[] starGameobjects = new GameObject[3];
            starGameobjects[0] = missionBar.GetChild(0).GetChild(2).gameObject;
            starGameobjects[1] = missionBar.GetChild(1).GetChild(2).gameObject;
            starGameobjects[2] = missionBar.GetChild(2).GetChild(2).gameObject;

            // Passing false hides the icons of completed stars in the pause menu.
            SetUIMission(txtRewards, starGameobjects, false);
        }

        else
        {
            SetDataEndlessMissionsOnPause();
        }
    }
    /// <summary>
    /// Handles the end, pause and revive buttons. An interstitial is requested first, and playmode
    /// is reset to CAMPAIGN_NORMAL for every action before the scene loads; an unknown action still
    /// does both but loads nothing.
    /// </summary>
    public void EndGameClickEvent(string action_name)
    {
        Admob.ShowInterstitial(); //Show interstitial ad
        // Must run before playmode is reset on the next line, since SaveHealthBossEvent acts only
        // while the mode is still BOSS_EVENT.
        if (action_name == "home") SaveHealthBossEvent();
        StaticVariable.playmode = PlayMode.CAMPAIGN_NORMAL;
        if (action_name == "home")
        {
            // Stops the get-ready voice and unpauses the five background tracks before the scene
            // change; homeupgrade skips this step.
            AudioManager.instance.StopSound(AudioConfig.speak_getready);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel1_5);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel6_10);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel11_15);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel16_20);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel21_28);
            if (levelTrial) StaticVariable.showUpgradeHome = true;
            else StaticVariable.showUpgradeHome = false;
            StaticFuntion.LoadSceneName("Home");
        }
        else if (action_name == "restart")
        {
            AudioManager.instance.StopSound(AudioConfig.speak_getready);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel1_5);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel6_10);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel11_15);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel16_20);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel21_28);
            StaticVariable.showUpgradeHome = false;
            StaticVariable.restartCurrentLevel = true; //Restart
            StaticFuntion.LoadSceneName("Home");
        }
        else if (action_name == "homeupgrade")
        {
            StaticVariable.showUpgradeHome = true;
            StaticFuntion.LoadSceneName("Home");
        }
        else if (action_name == "nextlevel")
        {
            AudioManager.instance.StopSound(AudioConfig.speak_getready);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel1_5);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel6_10);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel11_15);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel16_20);
            AudioManager.instance.UnPauseSound(AudioConfig.bglevel21_28);
            StaticVariable.showUpgradeHome = false;
            StaticVariable.playNextLevel = true; //Play Next Level
            // The level number advances before Home loads, and playNextLevel tells Home to start
            // it.
            StaticVariable.Selected_Level++;
            StaticFuntion.LoadSceneName("Home");
        }
    }
    /// <summary>
    /// Ship entrance: both ships start below the screen at y -7, appear after one frame, and the
    /// main ship glides to y -2.5 over one second before ActiveMainShip returns control. With
    /// _startGame the get-ready cue plays after one second and delayReady clears one second later;
    /// ReviveDone calls it without, so a revive skips the cue.
    /// </summary>
    private IEnumerator DelayStart(bool _startGame = false)
    {

        ContainMainShip.transform.position = new Vector3(0, -7f, 0);
        ContainTinyShip.transform.position = new Vector3(0, -7f, 0);
        yield return null;
        ContainMainShip.SetActive(true);
        ContainTinyShip.SetActive(true);
        ContainMainShip.transform.DOMove(new Vector3(0, -2.5f, 0), 1).SetEase(Ease.OutSine).OnComplete(
            new TweenCallback(
                ActiveMainShip
            )
        );
        if (_startGame)
        {
            yield return new WaitForSeconds(1f);
            GetReady.SetActive(true);
            AudioManager.instance.PlaySound(AudioConfig.speak_getready);
            yield return new WaitForSeconds(1);
            StaticVariable.delayReady = 0;
        }


    }
    /// <summary>
    /// Onboarding entrance: the main ship starts at double size, waits 16 seconds, then shrinks and
    /// rises to y -2 over three seconds before control and the first line of the intro dialogue.
    /// delayReady is cleared right after the tweens start, not when they finish.
    /// </summary>
    private IEnumerator DelayStartOnboarding()
    {
        StaticVariable.delayReady = 6;
        ContainMainShip.transform.localScale = Vector3.one * 2f;
        ContainMainShip.transform.position = new Vector3(0, -6f, 0);
        ContainTinyShip.transform.position = new Vector3(0, -12f, 0);
        yield return new WaitForSeconds(16);
        ContainMainShip.SetActive(true);
        ContainTinyShip.SetActive(true);
        ContainMainShip.transform.DOScale(Vector3.one, 3).SetEase(Ease.InOutSine);
        ContainMainShip.transform.DOMove(new Vector3(0, -2, 0), 3).OnComplete(() =>
        {

            ActiveMainShip();
            OnboardingManager.instance.ShowConversationText(OnboardingManager.instance.GetLocalizedValue("onboarding_introduction_1"), true, 4f);

        }
        ).SetEase(Ease.InOutSine);
        StaticVariable.delayReady = 0;
    }

    /// <summary>
    /// Kept so a death during the three-second victory delay can cancel it in ShowRevive.
    /// </summary>
    Coroutine _coroutineVictory;
    /// <summary>
    /// hien thi menu neu nhu nguoi choi da tieu diet duoc tat ca cac le ship dich
    /// </summary>
    public void ShowVictory()
    {
        if (levelFailed || MenuRevive.activeSelf) return;
        _coroutineVictory = StartCoroutine(delayVictory());
    }
    public void StopSlowMotion()
    {
        ContainMainShip.GetComponent<PlayerTouchControl>().stopSlowMotion = true;
    }
    /// <summary>
    /// Waits three seconds of scaled game time, restores normal time (fixedDeltaTime 0.02 at scale
    /// 1), turns off input and turns on the shield, then flies the main ship to y 9 over one second
    /// and opens the end dialog when it arrives.
    /// </summary>
    IEnumerator delayVictory()
    {
        yield return new WaitForSeconds(3f);
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlaySound(AudioConfig.VictorySfx);
        }
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        ContainMainShip.GetComponent<PlayerTouchControl>().enabled = false;
        PlayerClient.instance.UsingShield = true;
        ContainMainShip.transform.DOMove(new Vector3(ContainMainShip.transform.position.x, 9, 0), 1).SetEase(Ease.InSine).OnComplete(
            new TweenCallback(
                ShowDialogEndGame
            )
        );
        if (SupportShip.instance != null && SupportShip.instance.gameObject.activeSelf)
        {
            SupportShip.instance.StopFire();
            SupportShip.instance.StopMove();

            // Existing tweens on the support ship are killed so they do not fight the exit move.
            SupportShip.instance.transform.DOKill();

            SupportShip.instance.transform.DOMove(new Vector3(SupportShip.instance.transform.position.x, 9, 0), 1).SetEase(Ease.InSine);
        }
        PlayerClient.instance.StopSpawnBulletMainShip();
        PlayerClient.instance.StopSpawnBulletTinyShip();
    }
    /// <summary>
    /// Called when an entrance tween ends. It re-enables the player collider that ReviveDone turned
    /// off and gives back touch control; if the level was already passed during the entrance, the
    /// victory sequence starts now.
    /// </summary>
    private void ActiveMainShip()
    {
        PlayerClient.instance.GetComponent<Collider2D>().enabled = true;

        if (Training.instance != null)
        {
            ContainMainShip.GetComponent<PlayerTouchControl>().enabled = true;
            Training.instance.StartTraining();
        }
        else
        {
            ContainMainShip.GetComponent<PlayerTouchControl>().enabled = true;
            if (LevelManager.instance.PassLevel)
                ShowVictory();
        }
    }
    /// <summary>
    /// hien thi menu Revive neu nhu nguoi choi khong di den duoc man cuoi
    /// </summary>
    public void ShowRevive()
    {
        if (levelTrial) StartCoroutine(DelaySumaryTrial(win: false));
        else if (StaticVariable.playmode == PlayMode.ONBOARDING)
        {
            ContainMainShip.SetActive(false);
            ContainTinyShip.SetActive(false);
            OnboardingManager.instance.EndOnbording();
        }
        else
        {
            if (!is_Revived)
            {
                //show revive window
                ContainMainShip.SetActive(false);
                ContainTinyShip.SetActive(false);
                MenuRevive.SetActive(true);
                PlayerTouchControl.instance.graphicRaycaster.enabled = true;
                if (Training.instance != null)
                {
                    Training.instance.StopAllCoroutines();
                    Training.instance.TrainDone();
                }
                // The revive guide appears while the level at LevelStopGuideTrain is still locked,
                // or until it has been shown once, as TrainRevive records.
                if (dataLevels.levels[GameConfig.LevelStopGuideTrain].unlock == 0 || PlayerPrefs.GetInt("TrainRevive") == 0)
                {
                    PlayerPrefs.SetInt("TrainRevive", 1);
                    MenuRevive.transform.GetChild(1).GetChild(3).GetChild(2).gameObject.SetActive(true);
                }
                StartCoroutine(TimeScaleDown(0));

                // Endless and boss event leave is_Revived false, so the revive menu opens on every
                // death in those modes.
                if (StaticVariable.playmode == PlayMode.ENDLESS || StaticVariable.playmode == PlayMode.BOSS_EVENT) return;
                is_Revived = true;
            }
            else if (!MenuRevive.activeSelf)
            {
                //failed by current level
                //show dialog end game
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlaySound(AudioConfig.LoseSfx);
                }
                ContainMainShip.SetActive(false);
                ContainTinyShip.SetActive(false);
                StartCoroutine(ReviveFailed());
                StartCoroutine(TimeScaleDown(0));
                // levelFailed blocks later ShowVictory calls, and a victory delay already running
                // is stopped.
                levelFailed = true;
                if (_coroutineVictory != null) StopCoroutine(_coroutineVictory);
            }
        }
    }

    /// <summary>
    /// Ramps the time scale down from 1 by 0.01 per frame until it reaches endvalue, so going to 0
    /// takes about 100 frames; fixedDeltaTime follows it from 0.02 down. It always starts from 1,
    /// whatever the current scale. The guard keeps a negative step from being applied.
    /// </summary>
    private IEnumerator TimeScaleDown(float endvalue)
    {

        ContainMainShip.GetComponent<PlayerTouchControl>().enabled = false;
        float current_timeScale = 1;
        while (current_timeScale > endvalue)
        {
            current_timeScale -= 0.01f;
            if (current_timeScale >= 0)
            {
                Time.timeScale = current_timeScale;
                Time.fixedDeltaTime = 0.02f * (current_timeScale / 1);
            }
            yield return null;
        }
        // Sound effects are paused only once time has stopped with the revive menu up.
        if (MenuRevive.activeSelf)
        {

            AudioManager.instance.PauseSFX();

        }
        yield return null;
    }
    public void ScaleTimeDown(float endValue)
    {
        StartCoroutine(TimeScaleDown(endValue));
    }

    /// <summary>
    /// Boss events hide the revive menu and show the lose summary. Other modes play the hide
    /// animation, wait half a second of real time (game time may be stopped), mark the level as not
    /// passed and open the end dialog on its defeat branch.
    /// </summary>
    private IEnumerator ReviveFailed()
    {
        if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
        {
            MenuRevive.SetActive(false);
            StartCoroutine(DelaySumaryTrial(win: false));
        }
            
        else
        {
            MenuRevive.GetComponent<Animator>().Play("ReviveHide", 0, 0);
            yield return new WaitForSecondsRealtime(0.5f);
            LevelManager.instance.PassLevel = false;
            ShowDialogEndGame();
        }
    }

    /// <summary>
    /// Ends a successful revive. StopAllCoroutines cancels every coroutine on this component,
    /// including the time ramp and any victory delay, before time and the ships are restored. The
    /// collider stays off until the entrance tween's ActiveMainShip turns it back on.
    /// </summary>
    public void ReviveDone()
    {
        if (is_TimeOutEvent) return;
        StopAllCoroutines();
        ContainMainShip.SetActive(true);
        ContainTinyShip.SetActive(true);
        MenuRevive.SetActive(false);
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        ContainMainShip.GetComponent<PlayerClient>().ReviveHealth(100);
        PlayerClient.instance.GetComponent<Collider2D>().enabled = false;
        AudioManager.instance.ResumeSFX();
        StartCoroutine(DelayStart());
    }

    /// <summary>
    /// Shows a countdown in whole real-time seconds, so it keeps running while time is scaled to 0;
    /// starting from 5 it shows 5, 4, 3, 2, 1 and then "0", and then the failure path runs.
    /// </summary>
    private IEnumerator ReviveCountDown(int reviveTime)
    {
        int totalTime = reviveTime;
        while (totalTime > 0)
        {
            txt_reviveCountDown.SetString(totalTime.ToString());
            yield return new WaitForSecondsRealtime(1);
            totalTime--;
        }
        txt_reviveCountDown.SetString("0");
        StartCoroutine(ReviveFailed());
    }

    /// <summary>
    /// Keys registered in Awake and copied into Admob's keyListener just before each ad, so the
    /// reward callback knows which offer was watched.
    /// </summary>
    private const string keyAdmobListenerRevive = "EndGameManagerRevive";
    private const string keyAdmobListenerX2gold = "EndGameManagerX2gold";
    /// <summary>
    /// Admob reward callback; it acts only when keyListener matches one of this class's two keys. A
    /// revive reward also counts toward the daily watch-video quest.
    /// </summary>
    public void onRewardedVideo()
    {
        if (Admob.admob_instance.keyListener.Equals(keyAdmobListenerRevive))
        {
            ReviveDone();
			//quest
			DailyQuestInGame.instance.SetConquest(DailyQuestKey.WatchVideo, 1);
		}
        if (Admob.admob_instance.keyListener.Equals(keyAdmobListenerX2gold))
        {
            StartCoroutine(ieEffectX2Gold());
        }
    }

    /// <summary>
    /// RewardVideo_Number is set only when a video is already loaded, but the key is set and the ad
    /// requested in any case.
    /// </summary>
    public void StartWatchVideoRevive()
    {
        if (Admob.RewardVideoLoaded())
        {
            StaticVariable.RewardVideo_Number = 3; //Action of Video : Revive
        }
        Admob.admob_instance.keyListener = keyAdmobListenerRevive;
        Admob.ShowRewardBasedVideo();
    }


    public void StartWatchAdsX2Gold()
    {
        Admob.admob_instance.keyListener = keyAdmobListenerX2gold;
        Admob.ShowRewardBasedVideo();
    }
    /// <summary>
    /// Credits the run's coins once more through StaticFuntion.SetGold, hides the button, then
    /// counts the gold label up to double. With 300 coins there are 30 segments of 10, showing 310
    /// to 590 every 0.08 real seconds and then 600; with 12 coins the step is 1 and it ends at 24;
    /// with 0 the loop does not run and the label shows 0.
    /// </summary>
    IEnumerator ieEffectX2Gold()
    {
        int maxsegmnent = 30;
        int deltaGold = 0;
        float deltaTimeEffect = 0.08f;
        StaticFuntion.SetGold(totalCoinCollected);
        bt_watchx2gold.gameObject.SetActive(false);

        if (totalCoinCollected < maxsegmnent)
        {
            maxsegmnent = totalCoinCollected;
            deltaGold = 1;
        }
        else
        {
            deltaGold = Mathf.FloorToInt(totalCoinCollected / maxsegmnent);
        }
        for (int i = 1; i < maxsegmnent; i++)
        {
            txt_SumaryGold.SetString((totalCoinCollected + (i * deltaGold)).ToString());
            yield return new WaitForSecondsRealtime(deltaTimeEffect);
        }
        txt_SumaryGold.SetString((totalCoinCollected * 2).ToString());
    }


    public void OnApplicationPause(bool pauseStatus)
    {
    }
    /// <summary>
    /// Unpauses the audio listener before running the failure path.
    /// </summary>
    public void CancelRevive()
    {
        AudioListener.pause = false;
        StartCoroutine(ReviveFailed());
    }

    /// <summary>
    /// Revives only if stored gold covers the price; the cost is taken by adding its negative
    /// through SetItemPrefs.
    /// </summary>
    public void ReviveUsingGold(int GoldRequire)
    {
        if (StaticFuntion.GetGold() < GoldRequire)
        {
            ToastAndroid.showNotEnoughGold();
        }
        else
        {
            StaticFuntion.SetItemPrefs("gold", -GoldRequire);
            this.ReviveDone(); // Revive
        }
    }

    /// <summary>
    /// Trial and boss-event summary. It saves the boss state first; on a boss win it waits three
    /// seconds and flies the ship off. The win or lose panel shows for three real seconds, then
    /// Home loads, with the upgrade screen requested for trial and turned off for boss events.
    /// </summary>
    IEnumerator DelaySumaryTrial(bool win)
    {
        SaveHealthBossEvent();
        if (win)
        {
            if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
            {
                yield return new WaitForSeconds(3f);
                PlayerTouchControl.instance.enabled = false;
                ContainMainShip.transform.DOMove(new Vector3(ContainMainShip.transform.position.x, 9, 0), 1).SetEase(Ease.InSine);
                yield return new WaitForSeconds(1f);
                PlayerClient.instance.StopSpawnBulletMainShip();
                PlayerClient.instance.StopSpawnBulletTinyShip();
            }
            // Summary panels sit under SumaryTrial child 0: child 0 is the win panel, child 1 the
            // lose panel, child 2 the timeout panel.
            SumaryTrial.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            ContainMainShip.SetActive(false);
            ContainTinyShip.SetActive(false);
            SumaryTrial.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        SumaryTrial.SetActive(true);
        yield return new WaitForSecondsRealtime(3f);
        if (levelTrial) StaticVariable.showUpgradeHome = true;
        else if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
        {
            StaticVariable.showUpgradeHome = false;
        }
        StaticFuntion.LoadSceneName("Home");
    }

    /// <summary>
    /// Boss timeout: it saves the boss state, closes any revive menu, shows the timeout panel with
    /// the shield on, and loads Home after three real seconds.
    /// </summary>
    IEnumerator ThreatTimeOutEvent()
    {
        SaveHealthBossEvent();
        if (MenuRevive.activeSelf) MenuRevive.SetActive(false);
        SumaryTrial.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        SumaryTrial.SetActive(true);
        PlayerClient.instance.UsingShield = true;
        yield return new WaitForSecondsRealtime(3f);
        StaticFuntion.LoadSceneName("Home");
    }
    public void EventTimeOut()
    {
        // Set before the coroutine starts, so a revive reward arriving during the timeout screen
        // is ignored.
        is_TimeOutEvent = true;
        StartCoroutine(ThreatTimeOutEvent());
    }
    /// <summary>
    /// Runs only in boss events. It credits the run's coins, stores the boss's remaining health as
    /// a fraction of its base health (4000 of 10000 stores 0.4), and records the local save time as
    /// a string.
    /// </summary>
    void SaveHealthBossEvent()
    {
        if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
        {
            StaticFuntion.SetItemPrefs("gold", totalCoinCollected);
            PlayerPrefs.SetFloat("health_boss_event", (float)StaticVariable.CurrentHealthBossEvent / RemoteConfigWrapper.GetBaseHealthBossEvent());
            PlayerPrefs.SetString("datetime_save_health_boss", DateTime.Now.ToString());
        }
    }
    void OnDisable()
    {
    }

    /// <summary>
    /// Logs the play-start event with a lowercase difficulty name, for example
    /// action_play_hard_level_7; difficulty values outside 0 to 2 keep "normal".
    /// </summary>
    void LogEventPlay()
    {
        string diffiTile = "normal";
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                diffiTile = "normal";
                break;
            case 1:
                diffiTile = "hard";
                break;
            case 2:
                diffiTile = "crazy";
                break;
        }
        FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_{0}_level_{1}", diffiTile, StaticVariable.Selected_Level));
    }



    #region endless
    /// <summary>
    /// Switches the pause menu to endless: it shows the mission list, hides the campaign mission
    /// bar and difficulty label, and fills one row per child from Conquests at the same index, so
    /// the container needs at least as many conquests as rows. The title shows detail first and is
    /// then localized by t_key; progress is measured against the first requirement.
    /// </summary>
    void SetDataEndlessMissionsOnPause()
    {
        //info in MenuPause
        contentEndlessMissionsOnPause = MenuPause.transform.GetChild(1).GetChild(3).GetChild(1);
        contentEndlessMissionsOnPause.gameObject.SetActive(true);
        MenuPause.transform.GetChild(1).GetChild(3).GetChild(0).gameObject.SetActive(false);
        MenuPause.transform.GetChild(1).GetChild(1).GetChild(1).gameObject.SetActive(false);
        MenuPause.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().SetString("Endless");

        txtTitleMissionEndlesses = new Text[contentEndlessMissionsOnPause.childCount];
        txtProgressEndlesses = new Text[contentEndlessMissionsOnPause.childCount];
        progressEndlessMissions = new Slider[contentEndlessMissionsOnPause.childCount];

        for (int i = 0; i < contentEndlessMissionsOnPause.childCount; i++)
        {
            txtTitleMissionEndlesses[i] = contentEndlessMissionsOnPause.GetChild(i).GetChild(1).GetComponent<Text>();
            txtProgressEndlesses[i] = contentEndlessMissionsOnPause.GetChild(i).GetChild(0).GetChild(3).GetComponent<Text>();
            progressEndlessMissions[i] = contentEndlessMissionsOnPause.GetChild(i).GetChild(0).GetComponent<Slider>();

            txtTitleMissionEndlesses[i].SetString(EndlessMissionsInGame.instance.container.Conquests[i].detail);
            LocalizeString.SetLocalizeStringByKey(
             EndlessMissionsInGame.instance.container.Conquests[i].t_key,
             txtTitleMissionEndlesses[i]);

            progressEndlessMissions[i].maxValue = EndlessMissionsInGame.instance.container.Conquests[i].endless_mission[0].require;
            progressEndlessMissions[i].value = EndlessMissionsInGame.instance.container.Conquests[i].progress;
            txtProgressEndlesses[i].SetString(string.Format("{0} / {1}", EndlessMissionsInGame.instance.container.Conquests[i].progress,
                EndlessMissionsInGame.instance.container.Conquests[i].endless_mission[0].require));

        }
    }

    /// <summary>
    /// Live pause-menu update for the two kill missions at rows 0 and 2: stored progress plus this
    /// run's kills, so 120 stored plus 35 kills against 500 shows "155 / 500".
    /// </summary>
    public void SetDataEndlessMissionDestroyEnemy()
    {
        txtProgressEndlesses[0].SetString(string.Format("{0} / {1}", EndlessMissionsInGame.instance.container.Conquests[0].progress + LevelManager.instance.totalEnemyKilled,
                EndlessMissionsInGame.instance.container.Conquests[0].endless_mission[0].require));

        progressEndlessMissions[0].maxValue = EndlessMissionsInGame.instance.container.Conquests[0].endless_mission[0].require;//progress completed
        progressEndlessMissions[0].value =
        EndlessMissionsInGame.instance.container.Conquests[0].progress + LevelManager.instance.totalEnemyKilled;

        txtProgressEndlesses[2].SetString(string.Format("{0} / {1}", EndlessMissionsInGame.instance.container.Conquests[2].progress + LevelManager.instance.totalEnemyKilled,
                EndlessMissionsInGame.instance.container.Conquests[2].endless_mission[0].require));

        progressEndlessMissions[2].maxValue = EndlessMissionsInGame.instance.container.Conquests[2].endless_mission[0].require;//progress completed
        progressEndlessMissions[2].value =
        EndlessMissionsInGame.instance.container.Conquests[2].progress + LevelManager.instance.totalEnemyKilled;
    }

    /// <summary>
    /// Row 1 shows only stored progress, without adding anything from this run.
    /// </summary>
    public void SetDataEndlessMissionDestroyBosses()
    {
        txtProgressEndlesses[1].SetString(string.Format("{0} / {1}", EndlessMissionsInGame.instance.container.Conquests[1].progress,
                EndlessMissionsInGame.instance.container.Conquests[1].endless_mission[0].require));

        progressEndlessMissions[1].maxValue = EndlessMissionsInGame.instance.container.Conquests[1].endless_mission[0].require;//progress completed
        progressEndlessMissions[1].value = EndlessMissionsInGame.instance.container.Conquests[1].progress;
    }

    /// <summary>
    /// Fills the endless defeat panel at DialogEndGame child 6, child 2, the same way the pause
    /// list is filled, but with the progress read after the run's kills were reported.
    /// </summary>
    void SetDataMissionsDefeatEndless()
    {
        //info in dialogEndGame
        contentEndlessMissionsOnDefeat = DialogEndGame.transform.GetChild(6).GetChild(2);

        txtTitleMissionEndlessesOnDefeat = new Text[contentEndlessMissionsOnDefeat.childCount];
        txtProgressEndlessesOnDefeat = new Text[contentEndlessMissionsOnDefeat.childCount];
        progressEndlessMissionsOnDefeat = new Slider[contentEndlessMissionsOnDefeat.childCount];

        for (int i = 0; i < contentEndlessMissionsOnDefeat.childCount; i++)
        {
            txtTitleMissionEndlessesOnDefeat[i] = contentEndlessMissionsOnDefeat.GetChild(i).GetChild(1).GetComponent<Text>();
            txtProgressEndlessesOnDefeat[i] = contentEndlessMissionsOnDefeat.GetChild(i).GetChild(0).GetChild(3).GetComponent<Text>();
            progressEndlessMissionsOnDefeat[i] = contentEndlessMissionsOnDefeat.GetChild(i).GetChild(0).GetComponent<Slider>();

            txtTitleMissionEndlessesOnDefeat[i].SetString(EndlessMissionsInGame.instance.container.Conquests[i].detail);
            LocalizeString.SetLocalizeStringByKey(
             EndlessMissionsInGame.instance.container.Conquests[i].t_key,
             txtTitleMissionEndlessesOnDefeat[i]);

            progressEndlessMissionsOnDefeat[i].maxValue = EndlessMissionsInGame.instance.container.Conquests[i].endless_mission[0].require;
            progressEndlessMissionsOnDefeat[i].value = EndlessMissionsInGame.instance.container.Conquests[i].progress;
            txtProgressEndlessesOnDefeat[i].SetString(string.Format("{0} / {1}", EndlessMissionsInGame.instance.container.Conquests[i].progress,
                EndlessMissionsInGame.instance.container.Conquests[i].endless_mission[0].require));

        }
    }
    #endregion

    /// <summary>
    /// Set on a final death in ShowRevive; ShowVictory checks it so a late win cannot replace the
    /// defeat screen.
    /// </summary>
    bool levelFailed = false;
    //when player reviving without using gold/video/.... but they wanna show reward video to get some gold
    public void LevelFailed()
    {
        //from menuRevive
        StartCoroutine(TimeScaleDown(0));
        ShowDialogEndGame();
    }
    /// <summary>
    /// IDevice callbacks with empty bodies.
    /// </summary>
    public void OnWriteDataStatus(Task task)
    {
    }

    public void OnLeaderbroadLoaded(System.Collections.Generic.List<DeviceModel> list)
    {
    }

    public void OnMyPositionFound(long position)
    {
    }

    public void OnUpdateSucess()
    {
    }
}
