/*
 * Runs the end-of-match flow of a two-player real-time match in PVP or arena mode. Network events
 * arrive through the IPvPCallbacks methods. Win or loss is decided from the isWin, isDied and
 * PvPInfo.score values in the static VELDANIAPlayer.PlayerData and VELDANIAPlayer.Opponent
 * objects. SetEndPvpUI then settles stakes and shows the one result screen; once that screen is
 * active, later calls do nothing. A rematch runs in this order: EndPVPClickEvent("restartPVP")
 * leads to showDialogReplay on the requesting side, OnBattleReplay shows the invite on the other
 * side, AcceptReplay replies, and OnWillStartBattle deducts the stakes and loads the next scene.
 * The fields gotResult, delayForceEndCoroutine and is_opponent_Left carry state between these
 * callbacks and coroutines.
 */
using static Admob;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FenriVex.Realtime.Client;
using static FenriVex.Realtime.Client.PhotonClient;
using Photon.Pun;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using VELDANIA.Common.Utils;
using VELDANIA.UIHome;
using VELDANIA.Ship;
using VELDANIA.Common;
using VELDANIA.Api.LeaderBoard;
using DataXMl;

namespace VELDANIA.PVP
{
    /// <summary>
    /// Registers with PhotonClientApi in Awake. It unregisters in EndPVPClickEvent when leaving,
    /// and in OnWillStartBattle before a new scene loads.
    /// </summary>
    public class RealTimePVPManager : MonoBehaviour, IAdmobInterface, IPvPCallbacks, IPvPFriends
    {
        public GraphicRaycaster graphicRaycaster;
        public static object pvpLock = new object();
        /// <summary>
        /// Seeded from the hash of a fresh GUID. In this class it is used only by showDialogReplay
        /// to pick the PVP level and difficulty.
        /// </summary>
        static System.Random rand = new System.Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// Fill amount is the opponent's health divided by 100. OnBattleUpdatedData sets it, and
        /// OnBattleFinished sets it to 0 when the opponent has died.
        /// </summary>
        public Image HealthOpp;
        public Text UIGoldOpptxt;
        public Text UIScoreOpptxt;
        /// <summary>
        /// Each child is one booster slot, switched on by OnBattleUpdatedData up to the opponent's
        /// booster count.
        /// </summary>
        public Transform UIBoosterBarOpp;
        public Text shortname_player;
        public Text shortname_opponent;

        /// <summary>
        /// ReplaceNewUIPlayer looks for the "totalgold" and "totalscore" texts under this
        /// transform.
        /// </summary>
        public Transform newUIPlayer;

        /// <summary>
        /// Set only by the first Awake that finds it null, so later instances do not replace it.
        /// </summary>
        public static RealTimePVPManager instance = null;

        public GameObject EndGameUI;

        public Text NickOppResultTx;
        public Text DestroyOppTx;
        public Text GoldOppTx;
        public Text ScoreOppTx;

        public Text NickPlayerResultTx;
        public Text DestroyPlayerTx;
        public Text GoldPlayerTx;
        public Text ScorePlayerTx;
        public GameObject dialogReplay;
        public GameObject dialogInvite;
        public GameObject dialogToast;
        public GameObject loadingWaitResponse;
        /// <summary>
        /// Filled with the remaining seconds by ieWaitAcceptInvite, for example "... 9s".
        /// </summary>
        const string fomat_waitDialogInvite = "... {0}s";
        /// <summary>
        /// Countdown length for both the replay and invite dialogs. Their loops run time_wait + 1
        /// times, one real second each, so about 10 seconds pass before the "opponent has left"
        /// toast.
        /// </summary>
        const int time_wait = 9;
        /// <summary>
        /// In seconds. OnApplicationPause compares the length of the pause against it.
        /// </summary>
        const float maxTimePause = 5;
        /// <summary>
        /// Seconds OnBattleFinished waits, when the opponent finished first, before it compares
        /// scores and sends confirmation.
        /// </summary>
        public const float timeWaitResponseWin = 3f;
        /// <summary>
        /// Local wall-clock time taken when the app pauses, and read again on resume.
        /// </summary>
        DateTime time_startPause;
        public GameObject[] bossArenaPrefabs;
        /// <summary>
        /// Set by OnPlayerLeftRoom. After that, showDialogReplay shows the "opponent has left"
        /// toast instead of sending a replay request.
        /// </summary>
        bool is_opponent_Left;
        bool is_pause;
        //data end arena pvp
        EndArenaUI endArenaUI;
        /// <summary>
        /// Set true by OnBattleFinished and reset to false by AcceptReplay. delayForceEnd checks it
        /// so that a finish message that arrived before the wait began is used at once rather than
        /// after a countdown.
        /// </summary>
        bool gotResult;
        /// <summary>
        /// These texts are passed to ExtensionMethods.SetText together with a parent transform and
        /// a child name. They are not assigned anywhere in this class.
        /// </summary>
        Text txt_Chanllenge;
        Text txt_Accept;
        Text txt_Decline;
        Text txt_waitingResponse;
        /// <summary>
        /// Handle to the running delayForceEnd coroutine, kept so OnBattleFinished and
        /// OnPlayerLeftRoom can stop the countdown.
        /// </summary>
        Coroutine delayForceEndCoroutine;

        /// <summary>
        /// Holds the widgets of one player's column on the arena result screen.
        /// GetPlayerUIResultArena fills it by looking up child names.
        /// </summary>
        public class PlayerUIResult
        {
            public Image img_avatar;
            public Text txt_name;
            public Image img_mainship;
            public Image img_tinyship;
            public Image img_item;
            public Text txt_bets;
            public Text txt_score;
            public Text txt_percentEnemy;
            public Text txt_gold;

            public GameObject winflag;
            public GameObject rewardCard;
            public Text txt_cards;
            public Image img_card;

            public Image img_currency;
        }

        /// <summary>
        /// Built only when Awake runs in arena mode. In PVP mode endArenaUI stays null, so its uses
        /// in SetEndPvpUI are behind an ARENA playmode check.
        /// </summary>
        public class EndArenaUI
        {
            public Image img_round;
            public Text txt_title;
            public PlayerUIResult myresult;
            public PlayerUIResult oppresult;

            public Button bt_watchads;
        }
        
        /// <summary>
        /// The dialog titles are localized here. The admob key "RealTimePVP" is the same one
        /// WatchAdsx2Gold sets as keyListener.
        /// </summary>
        private void Awake()
        {
            if (RealTimePVPManager.instance == null)
            {
                RealTimePVPManager.instance = this;
            }
            PhotonClientApi.AddCallbackTarget(this);
            admob_instance.registerAdmobListener("RealTimePVP", this);
            ExtensionMethods.SetText(txt_Chanllenge, LocalizeUtils.Instance.GetLocalizedValue("pvp_title_rematch"), dialogInvite.transform, "txtChanllenge");
            ExtensionMethods.SetText(txt_Accept, LocalizeUtils.Instance.GetLocalizedValue("pvp_title_accept"), dialogInvite.transform, "txtAccept");
            ExtensionMethods.SetText(txt_Decline, LocalizeUtils.Instance.GetLocalizedValue("pvp_title_decline"), dialogInvite.transform, "txtDecline");
            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                // Must run before anything reads endArenaUI, because every arena result widget is
                // looked up here.
                GetAllComponentArena();
            }
            SaveInfoPlayer();
        }

        /// <summary>
        /// Copies the current arena index and level from the live player data into
        /// StaticVariable.SaveInfoPlayer.
        /// </summary>
        void SaveInfoPlayer()
        {
            StaticVariable.SaveInfoPlayer.Battle.arena_index = VELDANIAPlayer.PlayerData.Battle.arena_index;
            StaticVariable.SaveInfoPlayer.Battle.arena_level = VELDANIAPlayer.PlayerData.Battle.arena_level;
        }

        /// <summary>
        /// Runs after every Awake has finished, so EndGameManager.instance is expected to be set
        /// before its texts are swapped.
        /// </summary>
        void Start()
        {
            ReplaceNewUIPlayer();
        }

        /// <summary>
        /// Builds the arena result widgets by recursive name lookup under EndGameUI. It also wires
        /// the watch-ads button to WatchAdsx2Gold, so it should run only once per instance or the
        /// listener is added twice.
        /// </summary>
        void GetAllComponentArena()
        {
            endArenaUI = new EndArenaUI();
            endArenaUI.myresult = new PlayerUIResult();
            endArenaUI.oppresult = new PlayerUIResult();
            endArenaUI.img_round = EndGameUI.transform.GetTransformRecursive("img_round").GetComponent<Image>();
            endArenaUI.txt_title = EndGameUI.transform.GetTransformRecursive("txt_title").GetComponent<Text>();
            endArenaUI.bt_watchads = EndGameUI.transform.GetTransformRecursive("bt_watchads").GetComponent<Button>();
            endArenaUI.bt_watchads.onClick.AddListener(WatchAdsx2Gold);
            Transform myresult = EndGameUI.transform.GetTransformRecursive("myresult");
            Transform oppresult = EndGameUI.transform.GetTransformRecursive("oppresult");
            GetPlayerUIResultArena(ref endArenaUI.myresult, myresult);
            GetPlayerUIResultArena(ref endArenaUI.oppresult, oppresult);
        }

        /// <summary>
        /// Fills each field from the child with the same name under tr_parent. The one exception is
        /// rewardCard, which comes from the child named "reward".
        /// </summary>
        void GetPlayerUIResultArena(ref PlayerUIResult playerresult, Transform tr_parent)
        {
            playerresult.img_avatar = tr_parent.GetTransformRecursive("img_avatar").GetComponent<Image>();
            playerresult.img_mainship = tr_parent.GetTransformRecursive("img_mainship").GetComponent<Image>();
            playerresult.img_tinyship = tr_parent.GetTransformRecursive("img_tinyship").GetComponent<Image>();
            playerresult.img_item = tr_parent.GetTransformRecursive("img_item").GetComponent<Image>();
            playerresult.txt_name = tr_parent.GetTransformRecursive("txt_name").GetComponent<Text>();
            playerresult.txt_bets = tr_parent.GetTransformRecursive("txt_bets").GetComponent<Text>();
            playerresult.txt_score = tr_parent.GetTransformRecursive("txt_score").GetComponent<Text>();
            playerresult.txt_percentEnemy = tr_parent.GetTransformRecursive("txt_percentEnemy").GetComponent<Text>();
            playerresult.txt_gold = tr_parent.GetTransformRecursive("txt_gold").GetComponent<Text>();
            playerresult.txt_cards = tr_parent.GetTransformRecursive("txt_cards").GetComponent<Text>();
            playerresult.img_card = tr_parent.GetTransformRecursive("img_card").GetComponent<Image>();

            playerresult.winflag = tr_parent.GetTransformRecursive("winflag").gameObject;
            playerresult.rewardCard = tr_parent.GetTransformRecursive("reward").gameObject;
            playerresult.img_currency = tr_parent.GetTransformRecursive("img_currency").GetComponent<Image>();
        }

        /// <summary>
        /// A non-empty AvatarUrl loads the avatar asynchronously, and the sprite is set later in
        /// the callback. Otherwise the sprite is taken from the avatar array by AvatarId. Ship and
        /// item sprites are picked by index from the arrays in SpriteVELDANIAManager. The destroy
        /// percent is shown with a percent sign, so 75 shows as "75%".
        /// </summary>
        void SetResultPlayer2UI(VELDANIAPlayer playerdata, PlayerUIResult uiresult)
        {
            if (!string.IsNullOrEmpty(playerdata.AvatarUrl))
            {
                ApiManager.Instance.GetSpriteFromURL(playerdata.AvatarUrl, result =>
                {
                    uiresult.img_avatar.sprite = result;
                });
            }
            else
            {
                uiresult.img_avatar.sprite = SpriteVELDANIAManager.instance.spriteAvatar[playerdata.AvatarId];
            }
            uiresult.txt_name.SetString(playerdata.Nick);
            uiresult.img_mainship.sprite = SpriteVELDANIAManager.instance.spriteMainShip[playerdata.MainShip];
            uiresult.img_tinyship.sprite = SpriteVELDANIAManager.instance.spriteTinyShip[playerdata.TinyShip];
            uiresult.img_item.sprite = SpriteVELDANIAManager.instance.spriteSupportItem[playerdata.Battle.arena_supportitem];
            uiresult.txt_score.SetString(playerdata.PvPInfo.score.ToString());
            uiresult.txt_percentEnemy.SetString(string.Format("{0}%", playerdata.PvPInfo.destroyEnemyPercent));
            uiresult.txt_gold.SetString(playerdata.PvPInfo.gold.ToString());
        }

        void OnRewardedAdsx2Gold()
        {

        }

        /// <summary>
        /// Hides the original total-coin and total-score widgets and points EndGameManager's fields
        /// at the texts under newUIPlayer. Code that later writes through txt_totalcoin or
        /// txt_totalScore then updates the new widgets.
        /// </summary>
        void ReplaceNewUIPlayer()
        {
            EndGameManager.instance.txt_totalcoin.transform.parent.gameObject.SetActive(false);
            EndGameManager.instance.txt_totalScore.transform.parent.gameObject.SetActive(false);
            EndGameManager.instance.txt_totalcoin = newUIPlayer.GetTransformRecursive("totalgold").GetComponent<Text>();
            EndGameManager.instance.txt_totalScore = newUIPlayer.GetTransformRecursive("totalscore").GetComponent<Text>();
            shortname_player.SetString(VELDANIAPlayer.PlayerData.Nick);
            shortname_opponent.SetString(VELDANIAPlayer.Opponent.Nick);
        }

        /// <summary>
        /// Only PVP and arena modes react. A pause stores the time, and resuming measures how long
        /// the app was away.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
            {
                if (pauseStatus)
                {
                    time_startPause = System.DateTime.Now;
                    is_pause = true;
                }
                else
                {
                    is_pause = false;
                    // For example, a pause of 7 seconds is longer than 5, so this player loses. A
                    // pause of 4 seconds changes nothing.
                    TimeSpan deltaTime = DateTime.Now.Subtract(time_startPause);
                    // A pause longer than maxTimePause (5 s) counts as a defeat. This player's
                    // final stats are recorded, then the result is shown and the finish is sent.
                    if (deltaTime.TotalSeconds > maxTimePause)
                    {
                        VELDANIAPlayer.PlayerData.isDied = 1;
                        VELDANIAPlayer.PlayerData.PvPInfo.gold = EndGameManager.instance.totalCoinCollected;
                        VELDANIAPlayer.PlayerData.PvPInfo.score = EndGameManager.instance.totalScore;
                        // Rounded down to a whole percent. With 37 of 120 enemies killed, 3700 /
                        // 120 = 30.83, which becomes 30.
                        VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent = Mathf.FloorToInt((float)(LevelManager.instance.totalEnemyKilled * 100) / (float)LevelManager.instance.totalEnemyInGame);
                        SetEndPvpUI(false, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                        // Sent after the local result is shown, so the opponent learns that this
                        // side has finished.
                        PhotonClientApi.SendBattleFinished();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the coroutine handle so a network result arriving during the countdown can cancel
        /// it.
        /// </summary>
        public void WaitOpponentRespone(bool is_win, float timedelay)
        {
            delayForceEndCoroutine = StartCoroutine(delayForceEnd(is_win, timedelay));
        }

        /// <summary>
        /// If OnBattleFinished already ran, the outcome comes from a score comparison and the
        /// result is confirmed at once. Otherwise a waiting panel counts down, and the caller's
        /// is_win decides the outcome. With timedelay 3.4, t = 3 and the text shows 3, 3, 2, 1.
        /// Each step waits 0.5 s twice, so the wait lasts 3 s.
        /// </summary>
        IEnumerator delayForceEnd(bool is_win, float timedelay)
        {
            if (gotResult)
            {
                ShowEndGame(
                    VELDANIAPlayer.PlayerData,
                    VELDANIAPlayer.Opponent
                );
                PhotonClientApi.SendBattleFinishedConfirmation();
                yield break;
            }
            EndGameManager.instance.ContainMainShip.SetActive(false);
            EndGameManager.instance.ContainTinyShip.SetActive(false);
            loadingWaitResponse.SetActive(true);
            WaitForSeconds delay = new WaitForSeconds(0.5f);
            int t = Mathf.RoundToInt(timedelay);
            ExtensionMethods.SetText(txt_waitingResponse, string.Format(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_opponent"), t), loadingWaitResponse.transform, "txtWaitingResponse");
            for (int i = t; i > 0; i--)
            {
                yield return delay;
                ExtensionMethods.SetText(txt_waitingResponse, string.Format(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_opponent"), i), loadingWaitResponse.transform, "txtWaitingResponse");
                yield return delay;
            }
            SetEndPvpUI(is_win, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
        }



        /// <summary>
        /// Uses real time, so a timeScale of 0 does not stall it. The toast is not hidden here;
        /// only the callback in OnConnectionNetwork hides it. The text is expected at child 1, then
        /// child 0, of the toast object.
        /// </summary>
        IEnumerator showToast(string content, Action callback = null)
        {
            dialogToast.SetActive(true);
            Text txtToast = dialogToast.transform.GetChild(1).GetChild(0).GetComponent<Text>();
            txtToast.SetString(content);
            yield return new WaitForSecondsRealtime(2f);
            if (callback != null) callback();
        }

        /// <summary>
        /// Counts down from timedelay to 0, one real second per step. With 9, it shows 9 through 0
        /// over 10 seconds, then closes the dialog, shows the toast and goes home. The coroutine is
        /// not stored, so nothing in this class stops it early.
        /// </summary>
        IEnumerator ieWaitReplay(int timedelay, Text txtUI)
        {
            for (int i = 0; i <= timedelay; i++)
            {
                ExtensionMethods.SetText(txtUI, string.Format(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_opponent"), timedelay - i), dialogReplay.transform, "txtWaitingOpponent");
                yield return new WaitForSecondsRealtime(1f);
            }
            dialogReplay.SetActive(false);
            StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
            {
                EndPVPClickEvent("home");
            }));
        }

        /// <summary>
        /// Same countdown as ieWaitReplay, but it writes the plain fomat_waitDialogInvite text into
        /// the invite dialog instead of a localized string.
        /// </summary>
        IEnumerator ieWaitAcceptInvite(int timedelay, Text txtUI)
        {
            for (int i = 0; i <= timedelay; i++)
            {

                txtUI.SetString(string.Format(fomat_waitDialogInvite, timedelay - i));
                yield return new WaitForSecondsRealtime(1f);
            }
            dialogInvite.SetActive(false);
            StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
            {
                EndPVPClickEvent("home");
            }));
        }

        /// <summary>
        /// If the result screen is already up, the first outcome stands. Gold collected in the
        /// match is always added. Amounts passed to SetGold and SetGem act as signed adjustments,
        /// since OnWillStartBattle passes negatives to take the stake.
        /// </summary>
        void SetEndPvpUI(bool is_win, VELDANIAPlayer myDataPlayer, VELDANIAPlayer oppDataPlayer)
        {
            if (EndGameUI.activeSelf)
            {
                return;
            }
            if (loadingWaitResponse.activeSelf)
            {
                loadingWaitResponse.SetActive(false);
            }
            graphicRaycaster.enabled = true;
            EndGameUI.SetActive(true);
            EndGameManager.instance.ContainMainShip.SetActive(false);
            EndGameManager.instance.ContainTinyShip.SetActive(false);
            StaticFuntion.SetGold(EndGameManager.instance.totalCoinCollected);
            // Refreshes the opponent HUD one last time so it matches the result being shown.
            OnBattleUpdatedData();
            if (is_win)
            {
                StaticVariable.isLosePvP = false;
                EndGameUI.GetComponent<Animator>().Play("Victory", 0, 0f);
                if (StaticVariable.playmode == PlayMode.PVP_MODE)
                {
                    // The stake was taken in OnWillStartBattle, so returning twice it gives a net
                    // gain. For example, a stake of 100 gold means -100 at the start and +200
                    // here, which is +100 overall.
                    StaticFuntion.SetGold(VELDANIAPlayer.PlayerData.Battle.golds * 2);
                    StaticFuntion.SetGem(VELDANIAPlayer.PlayerData.Battle.gems * 2);
                }
                if (StaticVariable.playmode == PlayMode.ARENA)
                {
                    StaticFuntion.SetGold(VELDANIAPlayer.PlayerData.Battle.golds);
                    StaticFuntion.SetGem(VELDANIAPlayer.PlayerData.Battle.gems);
                    // In arena mode the stake is returned, plus 95% of it rounded. For a stake of
                    // 100: -100 at the start, then +100 and +95, so +95 overall. On a loss nothing
                    // is returned.
                    StaticFuntion.SetGold(Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.golds * 0.95f));
                    StaticFuntion.SetGem(Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.gems * 0.95f));
                }
                if (StaticVariable.playmode == PlayMode.PVP_MODE)
                {
                    StaticFuntion.SetItemPrefs("PVP_win", 1);
                }
                if (StaticVariable.playmode == PlayMode.ARENA)
                {
                    GladiatorData.SaveArenaLevelWin(VELDANIAPlayer.PlayerData.Battle.arena_index, VELDANIAPlayer.PlayerData.Battle.arena_level);
                }
            }
            else
            {
                StaticVariable.isLosePvP = true;
                EndGameUI.GetComponent<Animator>().Play("Defeat", 0, 0f);
                if (StaticVariable.playmode == PlayMode.PVP_MODE)
                {
                    StaticFuntion.SetItemPrefs("PVP_lose", 1);
                }
                if (StaticVariable.playmode == PlayMode.PVP_MODE)
                {
                    // Only a PVP loss records the opponent in the revenge list kept by ApiManager.
                    ApiManager.Instance.SavePlayerToListRevenge(oppDataPlayer);
                }
            }
            if (StaticVariable.playmode == PlayMode.PVP_MODE)
            {
                NickPlayerResultTx.SetString(VELDANIAPlayer.PlayerData.Nick);
                DestroyPlayerTx.SetString(myDataPlayer.PvPInfo.destroyEnemyPercent.ToString() + "%");
                GoldPlayerTx.SetString(myDataPlayer.PvPInfo.gold.ToString());
                ScorePlayerTx.SetString(myDataPlayer.PvPInfo.score.ToString());

                NickOppResultTx.SetString(VELDANIAPlayer.Opponent.Nick);
                DestroyOppTx.SetString(oppDataPlayer.PvPInfo.destroyEnemyPercent.ToString() + "%");
                GoldOppTx.SetString(oppDataPlayer.PvPInfo.gold.ToString());
                ScoreOppTx.SetString(oppDataPlayer.PvPInfo.score.ToString());

                // submitDataPVP also checks the play mode itself, so calling it only from this
                // branch is consistent.
                submitDataPVP(is_win);
            }
            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                submitDataARENA(is_win);
                endArenaUI.img_round.sprite = ArenaManager.spriteLevelArena;
                // The round is shown one-based, so arena_level 0 shows as "ROUND 1".
                endArenaUI.txt_title.SetString(string.Format("{0} - ROUND {1}", GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].name, VELDANIAPlayer.PlayerData.Battle.arena_level + 1));
                SetResultPlayer2UI(VELDANIAPlayer.PlayerData, endArenaUI.myresult);
                SetResultPlayer2UI(VELDANIAPlayer.Opponent, endArenaUI.oppresult);

                if (is_win)
                {
                    endArenaUI.myresult.rewardCard.SetActive(true);
                    endArenaUI.myresult.winflag.SetActive(true);
                    // Unity's integer Random.Range excludes the upper bound, so the card reward is
                    // 3, 4 or 5.
                    int id = UnityEngine.Random.Range(3, 6);
                    endArenaUI.myresult.txt_cards.SetString(string.Format("X{0}", id));
                    endArenaUI.myresult.img_card.sprite = SpriteVELDANIAManager.instance.spriteCardMainShip[VELDANIAPlayer.PlayerData.MainShip];
                    CardShipManager.SetCardMainShip(VELDANIAPlayer.PlayerData.MainShip, id);
                }
                else
                {
                    endArenaUI.myresult.rewardCard.SetActive(false);
                    endArenaUI.myresult.winflag.SetActive(false);
                    endArenaUI.oppresult.winflag.SetActive(true);
                }
                // If both a gold and a gem stake are set, the gem branch below runs second and its
                // icon and text replace these. With a gold stake of 200 and a win, this side shows
                // "+190" and the opponent shows "-200".
                if (VELDANIAPlayer.PlayerData.Battle.golds > 0)
                {
                    endArenaUI.myresult.img_currency.sprite = SpriteVELDANIAManager.instance.spriteGold;
                    endArenaUI.oppresult.img_currency.sprite = SpriteVELDANIAManager.instance.spriteGold;
                    if (is_win)
                    {
                        endArenaUI.myresult.txt_bets.SetString(string.Format("+{0}", Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.golds * 0.95f)));
                        endArenaUI.oppresult.txt_bets.SetString(string.Format("-{0}", VELDANIAPlayer.PlayerData.Battle.golds));
                    }
                    else
                    {
                        endArenaUI.oppresult.txt_bets.SetString(string.Format("+{0}", Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.golds * 0.95f)));
                        endArenaUI.myresult.txt_bets.SetString(string.Format("-{0}", VELDANIAPlayer.PlayerData.Battle.golds));
                    }
                }
                if (VELDANIAPlayer.PlayerData.Battle.gems > 0)
                {
                    endArenaUI.myresult.img_currency.sprite = SpriteVELDANIAManager.instance.spriteGem;
                    endArenaUI.oppresult.img_currency.sprite = SpriteVELDANIAManager.instance.spriteGem;
                    if (is_win)
                    {
                        endArenaUI.myresult.txt_bets.SetString(string.Format("+{0}", Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.gems * 0.95f)));
                        endArenaUI.oppresult.txt_bets.SetString(string.Format("-{0}", VELDANIAPlayer.PlayerData.Battle.gems));
                    }
                    else
                    {
                        endArenaUI.oppresult.txt_bets.SetString(string.Format("+{0}", Mathf.RoundToInt(VELDANIAPlayer.PlayerData.Battle.gems * 0.95f)));
                        endArenaUI.myresult.txt_bets.SetString(string.Format("-{0}", VELDANIAPlayer.PlayerData.Battle.gems));
                    }
                }                
            }
        }

        /// <summary>
        /// "restartPVP" first checks that the player can still afford the current stake. If not, a
        /// toast shows and the player is sent home. Any other event name resets both players,
        /// unregisters the callbacks, leaves the game server and passes the name on to
        /// EndGameManager.
        /// </summary>
        public void EndPVPClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "restartPVP":
                    if (VELDANIAPlayer.PlayerData.Battle.golds > 0 && StaticFuntion.GetGold() < VELDANIAPlayer.PlayerData.Battle.golds)
                    {
                        StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_not_enough_money"), delegate
                        {
                            EndPVPClickEvent("home");
                        }));
                        return;
                    }
                    if (VELDANIAPlayer.PlayerData.Battle.gems > 0 && StaticFuntion.GetGem() < VELDANIAPlayer.PlayerData.Battle.gems)
                    {
                        StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_not_enough_money"), delegate
                        {
                            EndPVPClickEvent("home");
                        }));
                        return;
                    }
                    showDialogReplay();
                    break;
                default:
                    VELDANIAPlayer.Reset(VELDANIAPlayer.PlayerData);
                    VELDANIAPlayer.Reset(VELDANIAPlayer.Opponent);
                    PhotonClientApi.RemoveCallbackTarget(this);
                    PhotonClientApi.LeaveGameOnGameServer();
                    EndGameManager.instance.EndGameClickEvent(eventName);
                    break;
            }
        }

        /// <summary>
        /// Declining a rematch goes through the same teardown path as pressing home.
        /// </summary>
        public void DeclineReplay()
        {
            EndPVPClickEvent("home");
        }

        /// <summary>
        /// Only a strictly higher score wins. A tie, such as 500 against 500, shows defeat on this
        /// side.
        /// </summary>
        public void ShowEndGame(VELDANIAPlayer myDataPlayer, VELDANIAPlayer oppDataPlayer)
        {
            int mygold = CalculateFinalScore(myDataPlayer);
            int oppgold = CalculateFinalScore(oppDataPlayer);
            if (mygold > oppgold)
            {
                SetEndPvpUI(true, myDataPlayer, oppDataPlayer);
            }
            else
            {
                SetEndPvpUI(false, myDataPlayer, oppDataPlayer);
            }
        }

        /// <summary>
        /// Both flags at 1 falls back to a score comparison. Exactly one flag at 1 decides
        /// directly. Both flags at 0 matches no branch and shows nothing.
        /// </summary>
        public void HandlePlayerWinCase(VELDANIAPlayer myDataPlayer, VELDANIAPlayer oppDataPlayer)
        {
            if (myDataPlayer.isWin == 1 && oppDataPlayer.isWin == 1)
            {
                Debug.Log("both player win");
                int mygold = CalculateFinalScore(myDataPlayer);
                int oppgold = CalculateFinalScore(oppDataPlayer);
                if (mygold > oppgold)
                {
                    SetEndPvpUI(true, myDataPlayer, oppDataPlayer);
                }
                else
                {
                    SetEndPvpUI(false, myDataPlayer, oppDataPlayer);
                }
            }
            else if (myDataPlayer.isWin == 0 && oppDataPlayer.isWin == 1)
            {
                SetEndPvpUI(false, myDataPlayer, oppDataPlayer);
            }
            else if (myDataPlayer.isWin == 1 && oppDataPlayer.isWin == 0)
            {
                SetEndPvpUI(true, myDataPlayer, oppDataPlayer);
            }
        }

        /// <summary>
        /// Only the score is compared. Gold does not count, even though the callers store the
        /// result in variables named for gold.
        /// </summary>
        int CalculateFinalScore(VELDANIAPlayer player)
        {
            return player.PvPInfo.score;
        }

        /// <summary>
        /// Runs only in PVP mode and only once a device ID has been stored. Because of the HasKey
        /// guard, the stored ID is always what GetString returns; randomID is still called to build
        /// the fallback argument. The pending SCORE_PVP plus this match's total is sent. It is
        /// reset to 0 only when the callback reports result 0, and any other result leaves it
        /// unchanged.
        /// </summary>
        void submitDataPVP(bool is_win)
        {
            if (!PlayerPrefs.HasKey("key_prefs_device_id") || StaticVariable.playmode != PlayMode.PVP_MODE)
            {
                return;
            }
            int isWin = 0;
            int iscollect = 0;
            String deviceID = PlayerPrefs.GetString("key_prefs_device_id", ApiManager.randomID());
            if (is_win)
            {
                isWin = 1;
            }
            else
            {
                isWin = 0;
            }
            iscollect = PlayerPrefs.GetInt("SCORE_PVP") + EndGameManager.instance.totalScore;
            ApiManager.Instance.DoSubmitPVP(deviceID, isWin, StaticFuntion.GetGold(), StaticFuntion.GetGem(), iscollect, delegate (int result) {
                if (result == 0)
                {
                    PlayerPrefs.SetInt("SCORE_PVP", 0);
                    Debug.Log("submit pvp done");
                }
            });
        }

        /// <summary>
        /// Works like submitDataPVP but has no play-mode check. It sends the pending SCORE_ARENA
        /// plus this match's PvPInfo.score, along with the arena level and index. SCORE_ARENA is
        /// cleared only when the callback reports 0.
        /// </summary>
        void submitDataARENA(bool isWin)
        {
            if (!PlayerPrefs.HasKey("key_prefs_device_id"))
            {
                return;
            }
            String deviceID = PlayerPrefs.GetString("key_prefs_device_id", ApiManager.randomID());
            int isWintmp = 0;
            int score = 0;
            if (isWin)
            {
                isWintmp = 1;
            }
            else
            {
                isWintmp = 0;
            }
            score = PlayerPrefs.GetInt("SCORE_ARENA") + VELDANIAPlayer.PlayerData.PvPInfo.score;
            ApiManager.Instance.DoSubmitARENA(deviceID, score, VELDANIAPlayer.PlayerData.Battle.arena_level, VELDANIAPlayer.PlayerData.Battle.arena_index, isWintmp, delegate (int result) {
                if (result == 0)
                {
                    PlayerPrefs.SetInt("SCORE_ARENA", 0);
                    Debug.Log("submit arena done");
                }
            });
        }

        /// <summary>
        /// Relies on a fixed child layout: child 1, child 0 is the avatar; child 1, child 1 is a
        /// loading indicator; child 3 is the name. The indicator is hidden when the avatar download
        /// callback runs.
        /// </summary>
        void SetInfoPlayerReplay(Transform containUI, VELDANIAPlayer player)
        {
            Image UI_avatar = containUI.GetChild(1).GetChild(0).GetComponent<Image>();
            Text UI_name = containUI.GetChild(3).GetComponent<Text>();
            GameObject UI_loadingAvatar = containUI.GetChild(1).GetChild(1).gameObject;
            UI_name.SetString(player.Nick);
            if (!string.IsNullOrEmpty(player.AvatarUrl))
            {
                UI_loadingAvatar.SetActive(true);
                ApiManager.Instance.GetSpriteFromURL(player.AvatarUrl, result =>
                {
                    UI_avatar.sprite = result;
                    UI_loadingAvatar.SetActive(false);
                });
            }
            else
            {
                UI_avatar.sprite = SpriteVELDANIAManager.instance.spriteAvatar[player.AvatarId];
            }
        }

        /// <summary>
        /// Runs on the side that asks for a rematch. It chooses the next battle's level before
        /// sending the request.
        /// </summary>
        void showDialogReplay()
        {
            if (is_opponent_Left)
            {
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
                {
                    EndPVPClickEvent("home");
                }));
                return;
            }
            if (StaticVariable.playmode == PlayMode.PVP_MODE)
            {
                // System.Random.Next excludes the upper bound, so the PVP level falls in 5 to 52.
                // Difficulty is 0 for gameType 100, and otherwise 1 or 2.
                VELDANIAPlayer.PlayerData.Battle.level = rand.Next(5, 53);
                if (VELDANIAPlayer.PlayerData.Battle.gameType == 100)
                {
                    VELDANIAPlayer.PlayerData.Battle.levelDifficult = 0;
                }
                else
                {
                    VELDANIAPlayer.PlayerData.Battle.levelDifficult = rand.Next(1, 3);
                }
                StaticVariable.LVL_PVP = VELDANIAPlayer.PlayerData.Battle.level;
            }
            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                // The arena level is an index from 0 to maxSceneLevels - 1. A boss appears when a
                // roll from 0 to 99 is below percentHasBoss, so 30 gives 30 of 100 possible rolls.
                // An arenaBossID of -1 means no boss.
                VELDANIAPlayer.PlayerData.Battle.level = UnityEngine.Random.Range(0, GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].maxSceneLevels);
                if (UnityEngine.Random.Range(0, 100) < GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].levels[VELDANIAPlayer.PlayerData.Battle.arena_level].percentHasBoss)
                {
                    VELDANIAPlayer.PlayerData.Battle.arenaBossID = UnityEngine.Random.Range(0, GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].bossIDs.Length);
                }
                else
                {
                    VELDANIAPlayer.PlayerData.Battle.arenaBossID = -1;
                }
            }
            StaticVariable.Choose_difficultly = VELDANIAPlayer.PlayerData.Battle.levelDifficult;
            PhotonClientApi.SendBattleReplay();
            dialogReplay.SetActive(true);
            // The replay dialog places this player at child 2 and the opponent at child 1. The
            // invite dialog uses different positions.
            Transform containPlayer = dialogReplay.transform.GetChild(2);
            Transform containOpponent = dialogReplay.transform.GetChild(1);
            Text UI_amountCoinBet = dialogReplay.transform.GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>();
            Image UI_iconCoinBet = dialogReplay.transform.GetChild(4).GetChild(0).GetChild(1).GetComponent<Image>();
            Text UI_waiting = dialogReplay.transform.GetChild(5).GetChild(1).GetComponent<Text>();
            StartCoroutine(ieWaitReplay(time_wait, UI_waiting));

            SetInfoPlayerReplay(containPlayer, VELDANIAPlayer.PlayerData);
            SetInfoPlayerReplay(containOpponent, VELDANIAPlayer.Opponent);

            // If both stakes are positive, the gem amount and icon replace the gold ones.
            if (VELDANIAPlayer.PlayerData.Battle.golds > 0)
            {
                UI_amountCoinBet.SetString(VELDANIAPlayer.PlayerData.Battle.golds.ToString());
                UI_iconCoinBet.sprite = StaticFuntion._instance.sprite_iconGold;
            }
            if (VELDANIAPlayer.PlayerData.Battle.gems > 0)
            {
                UI_amountCoinBet.SetString(VELDANIAPlayer.PlayerData.Battle.gems.ToString());
                UI_iconCoinBet.sprite = StaticFuntion._instance.sprite_iconGem;
            }
        }

        /// <summary>
        /// Same as SetInfoPlayerReplay but for the invite layout: the avatar and loading indicator
        /// are under child 0, and the name is at child 2.
        /// </summary>
        void SetInfoPlayerInvite(Transform containUI, VELDANIAPlayer player)
        {
            Image UI_avatar = containUI.GetChild(0).GetChild(0).GetComponent<Image>();
            Text UI_name = containUI.GetChild(2).GetComponent<Text>();
            GameObject UI_loadingAvatar = containUI.GetChild(0).GetChild(1).gameObject;
            UI_name.SetString(player.Nick);
            if (!string.IsNullOrEmpty(player.AvatarUrl))
            {
                UI_loadingAvatar.SetActive(true);
                ApiManager.Instance.GetSpriteFromURL(player.AvatarUrl, result =>
                {
                    UI_avatar.sprite = result;
                    UI_loadingAvatar.SetActive(false);
                });
            }
            else
            {
                UI_avatar.sprite = SpriteVELDANIAManager.instance.spriteAvatar[player.AvatarId];
            }
        }

        /// <summary>
        /// Runs on the side that receives a rematch request, through OnBattleReplay. It counts down
        /// time_wait seconds and then sends the player home.
        /// </summary>
        void showDialogInvite()
        {
            dialogInvite.SetActive(true);
            Transform containPlayer = dialogInvite.transform.GetChild(4);
            Transform containOpponent = dialogInvite.transform.GetChild(5);
            Text UI_amountCoinBet = dialogInvite.transform.GetChild(6).GetChild(0).GetChild(0).GetComponent<Text>();
            Image UI_iconCoinBet = dialogInvite.transform.GetChild(6).GetChild(0).GetChild(1).GetComponent<Image>();
            Text UI_nameOpponent = dialogInvite.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>();
            Text UI_waiting = dialogInvite.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>();
            StartCoroutine(ieWaitAcceptInvite(time_wait, UI_waiting));

            UI_nameOpponent.SetString(VELDANIAPlayer.Opponent.Nick);
            SetInfoPlayerInvite(containPlayer, VELDANIAPlayer.PlayerData);
            SetInfoPlayerInvite(containOpponent, VELDANIAPlayer.Opponent);

            if (VELDANIAPlayer.PlayerData.Battle.golds > 0)
            {
                UI_amountCoinBet.SetString(VELDANIAPlayer.PlayerData.Battle.golds.ToString());
                UI_iconCoinBet.sprite = StaticFuntion._instance.sprite_iconGold;
            }
            if (VELDANIAPlayer.PlayerData.Battle.gems > 0)
            {
                UI_amountCoinBet.SetString(VELDANIAPlayer.PlayerData.Battle.gems.ToString());
                UI_iconCoinBet.sprite = StaticFuntion._instance.sprite_iconGem;
            }
        }

        /// <summary>
        /// Checks the stake against the player's balance and checks that the opponent is still in
        /// the room; either failure ends with a toast and home. gotResult is cleared so the next
        /// battle's delayForceEnd does not act on this battle's finish message.
        /// </summary>
        public void AcceptReplay()
        {
            if (VELDANIAPlayer.PlayerData.Battle.golds > 0 && StaticFuntion.GetGold() < VELDANIAPlayer.PlayerData.Battle.golds)
            {
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_not_enough_money"), delegate
                {
                    EndPVPClickEvent("home");
                }));
                return;
            }
            if (VELDANIAPlayer.PlayerData.Battle.gems > 0 && StaticFuntion.GetGem() < VELDANIAPlayer.PlayerData.Battle.gems)
            {
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_waiting_not_enough_money"), delegate
                {
                    EndPVPClickEvent("home");
                }));
                return;
            }
            if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
                {
                    EndPVPClickEvent("home");
                }));
                return;
            }
            gotResult = false;
            PhotonClientApi.SendBattleAcceptReplay();
        }

        #region photon pvp interface
        /// <summary>
        /// In arena mode the invite appears only while the result screen is showing.
        /// </summary>
        public void OnBattleReplay()
        {
            if (StaticVariable.playmode == PlayMode.PVP_MODE)
            {
                showDialogInvite();
            }
            if (StaticVariable.playmode == PlayMode.ARENA && EndGameUI.activeSelf)
            {
                showDialogInvite();
            }
        }

        /// <summary>
        /// A health of 45 gives a fill of 0.45. A negative health is skipped, which keeps the last
        /// fill. Booster slots are only ever switched on here: a count of 2 with five slots
        /// activates the first two and never hides any.
        /// </summary>
        public void OnBattleUpdatedData()
        {
            if (VELDANIAPlayer.Opponent.PvPInfo.health >= 0)
                HealthOpp.fillAmount = (float)VELDANIAPlayer.Opponent.PvPInfo.health / 100f;
            UIGoldOpptxt.SetString(VELDANIAPlayer.Opponent.PvPInfo.gold.ToString());
            UIScoreOpptxt.SetString(VELDANIAPlayer.Opponent.PvPInfo.score.ToString());
            for (int i = 0; i < UIBoosterBarOpp.childCount; i++)
            {
                if (i < VELDANIAPlayer.Opponent.PvPInfo.booster)
                {
                    if (!UIBoosterBarOpp.GetChild(i).gameObject.activeSelf)
                        UIBoosterBarOpp.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        public void OnBattleGotInvitation()
        {

        }

        public void OnBattleCreatedRoomFailed(short returnCode, string message)
        {

        }

        public void OnBattleJoinedRoom()
        {

        }

        public void OnBattleLoading(int percent)
        {

        }

        public void OnConnected()
        {
 
        }

        /// <summary>
        /// The countdown is stopped first so it cannot show a second, conflicting result. If the
        /// opponent died, this side wins unless it also died. If the opponent did not win, a dead
        /// player loses and otherwise scores are compared; no confirmation is sent in that branch.
        /// If this player won, scores are compared. Otherwise the opponent finished first, so
        /// scores are compared after timeWaitResponseWin seconds.
        /// </summary>
        public void OnBattleFinished()
        {
            gotResult = true;
            if (delayForceEndCoroutine != null)
            {
                StopCoroutine(delayForceEndCoroutine);
            }
            Debug.LogError("OnBattleFinished: " + VELDANIAPlayer.Opponent.isWin);
            if (VELDANIAPlayer.Opponent.isDied == 1)
            {
                Debug.LogError("Show end victory.");
                HealthOpp.fillAmount = 0;
                if (VELDANIAPlayer.PlayerData.isDied == 1)
                {
                    SetEndPvpUI(false, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }
                else
                {
                    SetEndPvpUI(true, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }
                PhotonClientApi.SendBattleFinishedConfirmation();
            }
            else if (VELDANIAPlayer.Opponent.isWin == 0)
            {
                if (VELDANIAPlayer.PlayerData.isDied == 1)
                {
                    Debug.LogError("Player dead and receive confirmation => show end defeat.");
                    SetEndPvpUI(false, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }
                else
                {
                    ShowEndGame(
                        VELDANIAPlayer.PlayerData,
                        VELDANIAPlayer.Opponent
                    );
                }
            }
            else if (VELDANIAPlayer.PlayerData.isWin == 1)
            {
                Debug.LogError("Compare Result and show end.");
                ShowEndGame(
                    VELDANIAPlayer.PlayerData,
                    VELDANIAPlayer.Opponent
                );
                PhotonClientApi.SendBattleFinishedConfirmation();
            }
            else
            {
                Debug.LogError("Opponent Finished Battle and waiting player finish game.");
                // Clears this player's battle state before the delayed comparison runs.
                VELDANIAPlayer.PlayerData.Battle.state = 0;
                UnityMainThreadDispatcher.Instance().DelayAction(timeWaitResponseWin, delegate
                {
                    ShowEndGame(
                        VELDANIAPlayer.PlayerData,
                        VELDANIAPlayer.Opponent
                    );
                    PhotonClientApi.SendBattleFinishedConfirmation();
                });
            }
        }

        /// <summary>
        /// Takes the stake from the balance, then resets both players' match info and flags.
        /// Callbacks are unregistered before the scene changes. The PVP scene uses the validated
        /// level, for example "level12". The arena scene uses the raw Battle.level, for example
        /// "Arena1_Level3".
        /// </summary>
        public void OnWillStartBattle()
        {
            StaticFuntion.SetGold(-VELDANIAPlayer.PlayerData.Battle.golds);
            StaticFuntion.SetGem(-VELDANIAPlayer.PlayerData.Battle.gems);
            VELDANIAPlayer.PlayerData.PvPInfo.Reset();
            VELDANIAPlayer.Opponent.PvPInfo.Reset();
            VELDANIAPlayer.PlayerData.Battle.state = 0;
            VELDANIAPlayer.Opponent.Battle.state = 0;
            VELDANIAPlayer.PlayerData.isWin = 0;
            VELDANIAPlayer.PlayerData.isDied = 0;
            VELDANIAPlayer.Opponent.isWin = 0;
            VELDANIAPlayer.Opponent.isDied = 0;
            StaticVariable.LVL_PVP = VELDANIAPlayer.PlayerData.Battle.level;
            StaticVariable.Choose_difficultly = VELDANIAPlayer.PlayerData.Battle.levelDifficult;
            PhotonClientApi.RemoveCallbackTarget(this);
            StaticVariable.LVL_PVP = CommonUtils.ValidateLevelPvP(StaticVariable.LVL_PVP);
            if (StaticVariable.playmode == PlayMode.PVP_MODE)
            {
                StaticFuntion.LoadSceneName(string.Format("level{0}", StaticVariable.LVL_PVP));
            }
            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                StaticFuntion.LoadSceneName(string.Format("Arena{0}_Level{1}",
                    VELDANIAPlayer.PlayerData.Battle.arena_index,
                    VELDANIAPlayer.PlayerData.Battle.level
                ));
            }
        }

        /// <summary>
        /// If a rematch dialog is open, it is closed and the player is sent home after a toast. If
        /// no result is showing yet, the opponent's isWin decides it: an opponent who had already
        /// won means defeat, and otherwise this side wins.
        /// </summary>
        public void OnPlayerLeftRoom()
        {
            if (dialogInvite.activeSelf)
            {
                dialogInvite.SetActive(false);
                if (delayForceEndCoroutine != null)
                {
                    StopCoroutine(delayForceEndCoroutine);
                }
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
                {
                    EndPVPClickEvent("home");
                }));
            }
            if (dialogReplay.activeSelf)
            {
                dialogReplay.SetActive(false);
                if (delayForceEndCoroutine != null)
                {
                    StopCoroutine(delayForceEndCoroutine);
                }
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), delegate
                {
                    EndPVPClickEvent("home");
                }));
            }
            if (!EndGameUI.activeSelf)
            {
                if (VELDANIAPlayer.Opponent.isWin == 1)
                {
                    SetEndPvpUI(false, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }
                else
                {
                    SetEndPvpUI(true, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }
            }
            // Set last, so a later rematch attempt from the result screen shows that the opponent
            // has left.
            is_opponent_Left = true;
        }

        public void OnBattleJoinedRoomFailed()
        {
            Debug.Log("ppppppppppppppppppppppp22222");
        }
        #endregion
        
        public void OnJoinedLobby()
        {
        }
        #region not callback

        public void OnReceiveArenaInfo()
        {
        }

        #endregion

        #region IPvPFriends interface implementation

        void LocalizeStrings()
        {
        }

        public void OnFriendListUpdate(List<FriendInfo> friendList)
        {
        }
        #endregion

        /// <summary>
        /// Only a lost connection is handled, and only while no result is showing. After the
        /// 2-second toast this side is marked as defeated. If a result appeared in the meantime,
        /// the guard in SetEndPvpUI keeps that result.
        /// </summary>
        public void OnConnectionNetwork(bool tillConnected)
        {
            if (!tillConnected)
            {
                if (EndGameUI.activeSelf)
                {
                    return;
                }
                EndGameManager.instance.ContainMainShip.SetActive(false);
                EndGameManager.instance.ContainTinyShip.SetActive(false);
                StartCoroutine(showToast(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_disconnected"), delegate
                {
                    dialogToast.SetActive(false);
                    SetEndPvpUI(false, VELDANIAPlayer.PlayerData, VELDANIAPlayer.Opponent);
                }));
            }
        }

        /// <summary>
        /// Sets keyListener to the same key this object registered under in Awake, then shows the
        /// rewarded video.
        /// </summary>
        void WatchAdsx2Gold()
        {
            admob_instance.keyListener = "RealTimePVP";
            Admob.ShowRewardBasedVideo();
        }

        /// <summary>
        /// Adds the match gold a second time, which doubles it. The button's image and all its
        /// children are hidden, and a count-up effect starts on the gold text.
        /// </summary>
        public void onRewardedVideo()
        {
            StaticFuntion.SetGold(VELDANIAPlayer.PlayerData.PvPInfo.gold);
            endArenaUI.bt_watchads.image.enabled = false;
            for (int i = 0; i < endArenaUI.bt_watchads.transform.childCount; i++)
            {
                endArenaUI.bt_watchads.transform.GetChild(i).gameObject.SetActive(false);
            }

            StartCoroutine(ieEffectX2Gold());
            if (dialogInvite.activeSelf)
            {
                dialogInvite.SetActive(false);
            }
        }

        /// <summary>
        /// For 300 gold: 30 segments of 10 each, so the text shows 310 to 590 every 0.08 s over 29
        /// steps, then 600. Below 30 gold, each step adds 1, so 12 shows 13 to 23 and then 24. With
        /// 0 gold the loop is skipped and 0 is shown.
        /// </summary>
        IEnumerator ieEffectX2Gold()
        {
            int maxsegmnent = 30;
            int deltaGold = 0;
            float deltaTimeEffect = 0.08f;
            if (VELDANIAPlayer.PlayerData.PvPInfo.gold < maxsegmnent)
            {
                maxsegmnent = VELDANIAPlayer.PlayerData.PvPInfo.gold;
                deltaGold = 1;
            }
            else
            {
                deltaGold = Mathf.FloorToInt((float)VELDANIAPlayer.PlayerData.PvPInfo.gold / (float)maxsegmnent);
            }
            for (int i = 1; i < maxsegmnent; i++)
            {
                endArenaUI.myresult.txt_gold.SetString((VELDANIAPlayer.PlayerData.PvPInfo.gold + i * deltaGold).ToString());
                yield return new WaitForSeconds(deltaTimeEffect);
            }
            endArenaUI.myresult.txt_gold.SetString((VELDANIAPlayer.PlayerData.PvPInfo.gold * 2).ToString());
        }
    }
}
