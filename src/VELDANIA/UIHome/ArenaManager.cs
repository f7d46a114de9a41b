/*
 * Runs the arena mode of the home screen: a horizontally snapping carousel of arenas, a per-arena
 * panel of levels with bet costs and progress, a match-finding screen with three spinning reels,
 * and the reward boxes for a finished arena. Start caches the UI references, fills them from
 * DataXMl.GladiatorData, measures item spacing and registers this object for realtime PvP
 * callbacks. A match begins either from FindMatch, which sends a quick battle request, or from
 * AcceptInvite, which joins the inviter's room. OnBattleJoinedRoom then spins the reels and runs a
 * start countdown that deducts the bets and loads the arena scene. The search countdown and the
 * start countdown share one coroutine handle, and VELDANIAPlayer.PlayerData.GotInvite marks
 * whether a search, invite or start is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using FenriVex.Realtime.Client;
using DG.Tweening;
using VELDANIA.UIHome;
using VELDANIA.Common.Utils;
using VELDANIA.Api.LeaderBoard;

namespace VELDANIA.UIHome
{
    /// <summary>
    /// Singleton that also receives PvP client callbacks; it registers itself in ConnectServer and
    /// unregisters in OnDisable and StartLoadScene.
    /// </summary>
    public class ArenaManager : Singleton<ArenaManager>, FenriVex.Realtime.Client.IPvPCallbacks
    {
        /// <summary>
        /// One entry per child of the carousel content, so it can hold more items than there are
        /// arenas in the data.
        /// </summary>
        UIItemScreenArena[] ArenaItems;
        PlayerUI myInfoUI;
        PlayerUI oppInfoUI;
        /// <summary>
        /// One entry per arena in the data, each bound to the child of screenLevelArena with the
        /// same index.
        /// </summary>
        UIArena[] ArenasUI;
        /// <summary>
        /// Level panel on the find screen that mirrors whichever level cell was chosen.
        /// </summary>
        UILevelAreana levelScreenFind;
        Text txt_title_screenFind;
        public Sprite sprite_Gold;
        public Sprite sprite_Gem;
        public GameObject screenArena;
        public GameObject screenLevelArena;
        public GameObject screenFind;
        /// <summary>
        /// index_arena is the carousel item and arena panel in focus; index_select_level is the
        /// level picked inside that arena. Both are read by the click handlers instead of their own
        /// index arguments.
        /// </summary>
        int index_arena, index_select_level;
        public RectTransform tr_containScrollView;
        /// <summary>
        /// Horizontal gap between two carousel items, measured once in getParaScrollView; every
        /// snap target is -index * this value.
        /// </summary>
        private float distance2ItemArena;
        public Button bt_fight;
        public Button bt_find;
        public Button bt_backScreenFind;
        public Button bt_cancelFind;
        /// <summary>
        /// Scale of carousel items next to the centred one; the centred item is at scale one.
        /// </summary>
        private Vector3 minScaleItemArena = new Vector3(0.7f, 0.7f, 1.0f);
        private float durationSnap = 0.3f;
        public AnimationCurve curveMove;
        //===========Spin list item
        public ListItemSpin[] listItemSpins;
        /// <summary>
        /// One reel of the find screen: a vertical strip whose position is tweened to spin and then
        /// stopped on rd_index.
        /// </summary>
        [System.Serializable]
        public class ListItemSpin
        {
            /// <summary>
            /// Item the reel stops on, drawn from 0 to maxItem - 1; reel 0 gives the main ship,
            /// reel 1 the tiny ship and reel 2 the support item.
            /// </summary>
            [HideInInspector]
            public int rd_index;
            /// <summary>
            /// Speed in UI units per second, because the reel tweens are speed based.
            /// </summary>
            [HideInInspector]
            public float speed;
            /// <summary>
            /// Child count of the strip minus three, set in getParaScrollView.
            /// </summary>
            [HideInInspector]
            public int maxItem;
            /// <summary>
            /// Strip position at which item 0 is shown; spins run from here down to 0.
            /// </summary>
            [HideInInspector]
            public float startPosY;
            public RectTransform rect_contain;
        }
        /// <summary>
        /// Vertical gap between two reel items, measured on the first reel only and applied to
        /// every reel.
        /// </summary>
        private float distance2ItemSpin;
        /// <summary>
        /// Multiplied by maxItem, so a strip of five stopping items spins at 1650 units per second.
        /// </summary>
        private int baseSpeepSpin = 330;
        /// <summary>
        /// The slowing tween runs at 90% of the spin speed.
        /// </summary>
        const float paradownSpeed = 0.9f;
        /// <summary>
        /// Seconds the search countdown runs before giving up on a match.
        /// </summary>
        const int timeCountdownSearch = 15;
        /// <summary>
        /// Seconds between joining a room and loading the arena scene.
        /// </summary>
        const int timeCountdownStart = 5;
        /// <summary>
        /// Seconds an invite dialog stays open before closing itself.
        /// </summary>
        const int timeCountdownInvite = 10;
        public AnimationCurve curveSpeedUp;
        public AnimationCurve curveSpeedDown;
        /// <summary>
        /// Holds either the search countdown or the start countdown, so starting one of them
        /// through its start method stops the other.
        /// </summary>
        Coroutine coro_countDown;
        /// <summary>
        /// Invite dialog countdown; it is stopped when the dialog is accepted, cancelled or
        /// reopened.
        /// </summary>
        Coroutine coro_countdowninvite;

        public Text txt_countDownSearch;
        public Text txt_countDownStart;
        public GameObject DialogInviteArena;
        DialogInviteUIElement InviteUIData;

        /// <summary>
        /// Set in StartLoadScene so the arena scene can show them after the load.
        /// </summary>
        public static Sprite spriteArena;	// sprite of map's icon
        public static Sprite spriteLevelArena;  // sprite of level icon

        public GameObject dialogMessagePopup;

        //==========Reward=====================
        public GameObject rewardShipPrefab;
        public GameObject rewardGemPrefab;
        public GameObject rewardGoldPrefab;

        public GameObject Loadingbar;

        protected override void Awake()
        {
            base.Awake();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        /// <summary>
        /// LoadUIData has to run first, because SetDataToUI and ResetUIScreenArena index the arrays
        /// it builds. Start runs only once per component, so after OnDisable unregisters the
        /// callbacks they stay off unless ConnectServer is called again.
        /// </summary>
        private void Start()
        {
           LoadUIData();
           SetDataToUI();
           getParaScrollView();
           ResetUIScreenArena();
           ConnectServer();
        }
        /// <summary>
        /// Takes a 1-based arena number: every level of each earlier arena gets process equal to
        /// requireWin and is unlocked, then those arenas and arena index - 1 are unlocked. With 3,
        /// arenas 0 and 1 become complete and arena 2 is opened. Nothing here calls SaveData.
        /// </summary>
        void testArena(int index)
        {
            for (int i = 0; i < index - 1; i++)
            {
                for (int j = 0; j < DataXMl.GladiatorData.GetData().arenas[i].levels.Length; j++)
                {
                    DataXMl.GladiatorData.GetData().arenas[i].levels[j].process = DataXMl.GladiatorData.GetData().arenas[i].levels[j].requireWin;
                    DataXMl.GladiatorData.GetData().arenas[i].levels[j].unlock = true;
                }
                DataXMl.GladiatorData.GetData().arenas[i].unlock = true;
            }
            DataXMl.GladiatorData.GetData().arenas[index - 1].unlock = true;
        }
        private void OnEnable()
        {
        }
        private void OnDisable()
        {
            // Pairs with AddCallbackTarget in ConnectServer, so a disabled arena screen gets no
            // PvP events.
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.RemoveCallbackTarget(this);
        }
        /// <summary>
        /// Fills the local player record from saved preferences, then registers for callbacks and
        /// connects only if the client is not already connected.
        /// </summary>
        public void ConnectServer()
        {
            string deviceID = PlayerPrefs.GetString("key_prefs_device_id");
            string nickName = PlayerPrefs.GetString("key_dev_display_name", "VELDANIA Player");
            // A name of zero or one character is replaced by the default, and the replacement is
            // saved.
            if (nickName != null && nickName.Length <= 1)
            {
                nickName = "VELDANIA Player";
                VELDANIA.Common.Utils.VELDANIAPrefs.SetString("key_dev_display_name", "VELDANIA Player");
            }

            VELDANIAPlayer.PlayerData.Nick = nickName;
            VELDANIAPlayer.PlayerData.PlayerId = deviceID;

            int loginType = PlayerPrefs.GetInt("LoginType", 0);
            VELDANIAPlayer.PlayerData.AvatarId = PlayerPrefs.GetInt("key_dev_avatar_id", 0);
            VELDANIAPlayer.PlayerData.AvatarUrl = PlayerPrefs.GetString("key_dev_avatar_url");
            // Any non-zero login type marks the avatar as remote: setInfoPlayer2UI then loads it
            // from AvatarUrl instead of the built-in avatar list.
            if (loginType != 0)
            {
                VELDANIAPlayer.PlayerData.AvatarId = -1;
            }
           
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.AddCallbackTarget(this);
            if (PhotonClient.IsConnected == false)
            {
                FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.Connect();
            }
        }
        /// <summary>
        /// Needs at least two children in the carousel and in the first reel. For example, a reel
        /// with 8 children spaced 100 apart gets maxItem 5 and startPosY 500.
        /// </summary>
        void getParaScrollView()
        {
            distance2ItemArena = Mathf.Abs(tr_containScrollView.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x - tr_containScrollView.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x);
            distance2ItemSpin = Mathf.Abs(listItemSpins[0].rect_contain.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y - listItemSpins[0].rect_contain.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y);

            for (int i = 0; i < listItemSpins.Length; i++)
            {
                listItemSpins[i].maxItem = listItemSpins[i].rect_contain.childCount - 3;
                listItemSpins[i].startPosY = distance2ItemSpin * listItemSpins[i].maxItem;
            }
           
        }
        /// <summary>
        /// The index argument is not read; the reward panel opened belongs to the arena at
        /// index_arena. Setting isHideDialogInvite makes OnBattleGotInvitation ignore invites until
        /// HideRewardArena clears it.
        /// </summary>
        void CollectClickEvent(int index)
        {
            ArenasUI[index_arena].rewardContain.SetActive(true);
            StaticFuntion._instance.BlackPanel.SetActive(true);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);
            StaticVariable.isHideDialogInvite = true;
        }
        /// <summary>
        /// Handles a tap on one reward box. It gives one main ship from ids 5 to 9 that has no
        /// StatusUpgradeMainShip key yet, or gems when all five have one, then marks the arena as
        /// claimed and saves before the box animation plays.
        /// </summary>
        void RewardClickEvent(int index)
        {
            //Hide button open box;
            for (int i = 0; i < ArenasUI[index_arena].boxreward.Length; i++)
            {
                // Every box loses its listener, so the player cannot open a second box, or this
                // one again, in the same claim.
                ArenasUI[index_arena].boxreward[i].Find("img_box").GetComponent<Button>().onClick.RemoveAllListeners();
            }
            ArenasUI[index_arena].boxreward[index].Find("img_box").GetComponent<Button>().onClick.RemoveAllListeners();
            List<int> list_ship = new List<int>();

            // Ship ids run from 5 to 9 inclusive; the upper bound of the loop is exclusive.
            for(int i = 5; i < 10; i++)
            {
                if (!PlayerPrefs.HasKey("StatusUpgradeMainShip" + i.ToString()))
                {
                    list_ship.Add(i);
                }
            }
            int rdship = -1;
            GameObject m_Reward;
            if (list_ship.Count > 0)
            {
                rdship = UnityEngine.Random.Range(0, list_ship.Count);
                MainShipUI.instance.UnlockShip(list_ship[rdship], 1);
                m_Reward = GameObject.Instantiate(rewardShipPrefab);
                TransformUtils.GetTransformRecursive(m_Reward.transform, "img_reward").GetComponent<Image>().sprite = SpriteVELDANIAManager.instance.spriteMainShip[list_ship[rdship]];
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, so the gem reward is
                // 10000 to 15000 in steps of 1000.
                int gems = UnityEngine.Random.Range(10, 16) * 1000;
                StaticFuntion.SetGem(gems);

                m_Reward = GameObject.Instantiate(rewardGemPrefab);
                TransformUtils.GetTransformRecursive(m_Reward.transform, "txt_reward").GetComponent<Text>().SetString(gems.ToString());
            }
            // claimReward = 1 keeps SetDataToUI and ResetUIScreenArena from showing the collect
            // button and carousel reward mark again.
            DataXMl.GladiatorData.GetData().arenas[index_arena].claimReward = 1;
            DataXMl.GladiatorData.SaveData();
            StartCoroutine(ieOpenBox(ArenasUI[index_arena].boxreward[index],m_Reward));
        }
        /// <summary>
        /// Puts the reward inside the box at local origin and scale one, restarts the open
        /// animation from time 0, and shows the reward only after 0.6 seconds. The panel then
        /// closes on a tap on the overlay or after 8 seconds, whichever comes first.
        /// </summary>
        IEnumerator ieOpenBox(Transform trbox, GameObject gobj_reward)
        {
            gobj_reward.SetActive(false);
            gobj_reward.transform.parent = trbox;
            gobj_reward.transform.localScale = Vector3.one;
            gobj_reward.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            trbox.GetComponent<Animator>().Play("BoxArenaOpen", 0, 0);
            yield return new WaitForSeconds(0.6f);
            gobj_reward.SetActive(true);
            // A Button component is added to the overlay here, so a tap on it calls
            // HideRewardArena before the 8 second wait ends.
            ArenasUI[index_arena].rewardContain.transform.Find("black_overlay").gameObject.AddComponent<Button>().onClick.AddListener(HideRewardArena);
            yield return new WaitForSeconds(8);
            HideRewardArena();
        }
        /// <summary>
        /// StopAllCoroutines ends the 8 second wait of ieOpenBox when the overlay is tapped, and it
        /// also stops any countdown coroutine running on this component.
        /// </summary>
        void HideRewardArena()
        {
            StopAllCoroutines();
            // Lets OnBattleGotInvitation show invite dialogs again.
            StaticVariable.isHideDialogInvite = false;
            StaticFuntion._instance.BlackPanel.SetActive(false);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);
            ArenasUI[index_arena].rewardContain.SetActive(false);
            ArenasUI[index_arena].bt_collect.gameObject.SetActive(false);
            ArenasUI[index_arena].rewardLastLevel.SetActive(false);
            ArenaItems[index_arena].reward.SetActive(false);
        }
        /// <summary>
        /// Builds plain reference holders by finding named children, so every child name looked up
        /// here must exist in the hierarchy. The screenLevelArena children must be at least as many
        /// as the arenas in the data.
        /// </summary>
        private void LoadUIData()
        {
            //======================list ScreenArena=======================
            ArenaItems = new UIItemScreenArena[tr_containScrollView.childCount];
            for (int i = 0; i < ArenaItems.Length; i++)
            {
                ArenaItems[i] = new UIItemScreenArena();
                ArenaItems[i].txt_name = TransformUtils.GetTransformRecursive(tr_containScrollView.GetChild(i), "txt_name").GetComponent<Text>();
                ArenaItems[i].icon_arena = TransformUtils.GetTransformRecursive(tr_containScrollView.GetChild(i), "icon_arena").GetComponent<Image>();
                ArenaItems[i].lock_arena = TransformUtils.GetTransformRecursive(tr_containScrollView.GetChild(i), "lock_arena").gameObject;
                ArenaItems[i].reward = TransformUtils.GetTransformRecursive(tr_containScrollView.GetChild(i), "reward").gameObject;
            }
            //======================list Screen list arena=======================
            ArenasUI = new UIArena[DataXMl.GladiatorData.GetData().arenas.Length];
           
            for (int i = 0; i < ArenasUI.Length; i++)
            {
                // The for loop shares one variable across iterations, so each lambda captures its
                // own copy to keep the index of its own arena.
                int temp_i = i;
                ArenasUI[i] = new UIArena();
                ArenasUI[i].txt_title = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "txt_title").GetComponent<Text>();
                ArenasUI[i].tr_containLevel = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "ContainLevel");
                ArenasUI[i].bt_collect = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "bt_collect").GetComponent<Button>();
                ArenasUI[i].bt_collect.onClick.AddListener(() => CollectClickEvent(temp_i));
                var rewardTransform = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "Reward");
                ArenasUI[i].rewardContain = rewardTransform.gameObject;
                // Child 0 of Reward is not a box; boxes are children 1 to n, so box k is child k +
                // 1.
                ArenasUI[i].boxreward = new Transform[rewardTransform.childCount - 1];
                for (int k = 0; k < ArenasUI[i].boxreward.Length; k++)
                {
                    int index_k = k;
                    ArenasUI[i].boxreward[k] = rewardTransform.GetChild(k+1);
                    TransformUtils.GetTransformRecursive(ArenasUI[i].boxreward[k], "img_box").GetComponent<Button>().onClick.AddListener(() => RewardClickEvent(index_k));
                }

                ArenasUI[i].levels = new UILevelAreana[ArenasUI[i].tr_containLevel.childCount];
                for (int j = 0; j < ArenasUI[i].levels.Length; j++)
                {
                    // Per-level copy of j for the click lambda. The handler itself reads
                    // index_arena for the arena.
                    int indexj = j;
                    ArenasUI[i].levels[j] = new UILevelAreana();

                    ArenasUI[i].levels[j].txt_level = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "txt_level").GetComponent<Text>();
                    ArenasUI[i].levels[j].txt_process = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "txt_process").GetComponent<Text>();
                    ArenasUI[i].levels[j].img_betType = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "bet_type").GetComponent<Image>();
                    ArenasUI[i].levels[j].txt_betvalue = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "txt_betvalue").GetComponent<Text>();
                    ArenasUI[i].levels[j].bt_select = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "icon").GetComponent<Button>();
                    ArenasUI[i].levels[j].img_lock = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "lock").gameObject;
                    ArenasUI[i].levels[j].img_complete = TransformUtils.GetTransformRecursive(ArenasUI[i].tr_containLevel.GetChild(j), "img_complete").gameObject;

                    ArenasUI[i].levels[j].bt_select.onClick.AddListener(() => levelArenaClickEvent(indexj));
                    // The last level button gets a second listener, so a click runs both
                    // levelArenaClickEvent and LastLevelArenaClickEvent.
                    if(j == ArenasUI[i].levels.Length - 1)
                    {
                        ArenasUI[i].levels[j].bt_select.onClick.AddListener(() => LastLevelArenaClickEvent(temp_i));
                    }
                }

                ArenasUI[i].dialogRewardPreview = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "dialogRewardPreview").gameObject;
                ArenasUI[i].rewardLastLevel = TransformUtils.GetTransformRecursive(screenLevelArena.transform.GetChild(i), "rewardLastLevel").gameObject;
            }

            levelScreenFind = new UILevelAreana();
            Transform tr_levelScreenFind = TransformUtils.GetTransformRecursive(screenFind.transform, "levelArena");
            levelScreenFind.txt_level = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "txt_level").GetComponent<Text>();
            levelScreenFind.txt_process = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "txt_process").GetComponent<Text>();
            levelScreenFind.img_betType = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "bet_type").GetComponent<Image>();
            levelScreenFind.txt_betvalue = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "txt_betvalue").GetComponent<Text>();
            levelScreenFind.bt_select = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "icon").GetComponent<Button>();
            txt_title_screenFind = TransformUtils.GetTransformRecursive(screenFind.transform, "txt_title").GetComponent<Text>();
            //======================find util===================
            Transform tr_MyInfo = TransformUtils.GetTransformRecursive(screenFind.transform, "myinfo");
            Transform tr_OppInfo = TransformUtils.GetTransformRecursive(screenFind.transform, "oppinfo");

            myInfoUI = new PlayerUI();
            myInfoUI.img_avatar = TransformUtils.GetTransformRecursive(tr_MyInfo, "img_avatar").GetComponent<Image>();
            myInfoUI.txt_name = TransformUtils.GetTransformRecursive(tr_MyInfo, "txt_name").GetComponent<Text>();
            myInfoUI.gobj_loading = TransformUtils.GetTransformRecursive(tr_MyInfo, "gobj_loading").gameObject;
            myInfoUI.gobj_questionmark = TransformUtils.GetTransformRecursive(tr_MyInfo, "gobj_questionmark").gameObject;

            oppInfoUI = new PlayerUI();
            oppInfoUI.img_avatar = TransformUtils.GetTransformRecursive(tr_OppInfo, "img_avatar").GetComponent<Image>();
            oppInfoUI.txt_name = TransformUtils.GetTransformRecursive(tr_OppInfo, "txt_name").GetComponent<Text>();
            oppInfoUI.gobj_loading = TransformUtils.GetTransformRecursive(tr_OppInfo, "gobj_loading").gameObject;
            oppInfoUI.gobj_questionmark = TransformUtils.GetTransformRecursive(tr_OppInfo, "gobj_questionmark").gameObject;

            //============================Invite util=========================
            InviteUIData = new DialogInviteUIElement();
            // These two holders get only an avatar and a name; their loading and question-mark
            // objects stay null, which setInfoPlayer2UI checks for.
            InviteUIData.myinfo = new PlayerUI();
            InviteUIData.oppinfo = new PlayerUI();
            InviteUIData.infoArena = new UILevelAreana();

            InviteUIData.txt_oppname = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "txt_oppname").GetComponent<Text>();
            InviteUIData.txt_arena = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "txt_arena").GetComponent<Text>();
            InviteUIData.txt_countdown = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "txt_countdown").GetComponent<Text>();

            Transform tr_MyInfoInvite = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "MyInfo");
            InviteUIData.myinfo.img_avatar = TransformUtils.GetTransformRecursive(tr_MyInfoInvite, "img_avatar").GetComponent<Image>();
            InviteUIData.myinfo.txt_name = TransformUtils.GetTransformRecursive(tr_MyInfoInvite, "txt_name").GetComponent<Text>();

            tr_MyInfoInvite = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "OppInfo");
            InviteUIData.oppinfo.img_avatar = TransformUtils.GetTransformRecursive(tr_MyInfoInvite, "img_avatar").GetComponent<Image>();
            InviteUIData.oppinfo.txt_name = TransformUtils.GetTransformRecursive(tr_MyInfoInvite, "txt_name").GetComponent<Text>();

            Transform tr_ArenaInvite = TransformUtils.GetTransformRecursive(DialogInviteArena.transform, "ArenaInfo");
            InviteUIData.infoArena.txt_level = TransformUtils.GetTransformRecursive(tr_ArenaInvite, "txt_level").GetComponent<Text>();
            InviteUIData.infoArena.txt_process = TransformUtils.GetTransformRecursive(tr_ArenaInvite, "txt_process").GetComponent<Text>();
            InviteUIData.infoArena.img_betType = TransformUtils.GetTransformRecursive(tr_ArenaInvite, "bet_type").GetComponent<Image>();
            InviteUIData.infoArena.txt_betvalue = TransformUtils.GetTransformRecursive(tr_ArenaInvite, "txt_betvalue").GetComponent<Text>();
            InviteUIData.infoArena.bt_select = TransformUtils.GetTransformRecursive(tr_levelScreenFind, "icon").GetComponent<Button>();
        }
        /// <summary>
        /// Fills the invite dialog with the opponent's arena and level by copying the text and
        /// sprites already set on that level cell. OnBattleGotInvitation checks both indices
        /// against the data before calling this.
        /// </summary>
        void SetDataToDialogInvite()
        {
            InviteUIData.txt_oppname.SetString(VELDANIAPlayer.Opponent.Nick);
            InviteUIData.txt_arena.SetString(DataXMl.GladiatorData.GetData().arenas[VELDANIAPlayer.Opponent.Battle.arena_index].name);
            setInfoPlayer2UI(VELDANIAPlayer.PlayerData, InviteUIData.myinfo);
            setInfoPlayer2UI(VELDANIAPlayer.Opponent, InviteUIData.oppinfo);
            InviteUIData.infoArena.txt_level.SetString(ArenasUI[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].txt_level.text);
            InviteUIData.infoArena.txt_process.SetString(ArenasUI[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].txt_process.text);
            InviteUIData.infoArena.img_betType.sprite = ArenasUI[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].img_betType.sprite;
            InviteUIData.infoArena.txt_betvalue.SetString(ArenasUI[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].txt_betvalue.text);
            InviteUIData.infoArena.bt_select.image.sprite = ArenasUI[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].bt_select.image.sprite;
        }
        //LastLevelArenaClickEvent
        void LastLevelArenaClickEvent(int index)
        {
            int last_level = DataXMl.GladiatorData.GetData().arenas[index].levels.Length;
            if(DataXMl.GladiatorData.GetData().arenas[index].levels[last_level - 1].unlock == false)
            {
                ArenasUI[index].dialogRewardPreview.SetActive(true);
            }
        }
        /// <summary>
        /// Opens the find screen for level index of the arena at index_arena, unless the level is
        /// locked or a bet is above the player's gold or gems. In those two cases a dialog pointing
        /// to the shop tab is shown and the screen stays as it is.
        /// </summary>
        void levelArenaClickEvent(int index)
        {
            if (DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index].unlock == false)
                return;
            // Gold is checked before gems, so when both are short only the gold dialog appears.
            if(DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index].betGolds > StaticFuntion.GetGold())
            {
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            if (DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index].betGems > StaticFuntion.GetGem())
            {
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }
            screenFind.SetActive(true);
            screenLevelArena.SetActive(false);
            index_select_level = index;
            //=================Set Data  to Root Screen Find ==================
            txt_title_screenFind.SetString(DataXMl.GladiatorData.GetData().arenas[index_arena].name);
            //Set UI list level to screenFind
            setInfoLevelScreenFind();
            //===========================My avatar===========================
            setInfoPlayer2UI(VELDANIAPlayer.PlayerData, myInfoUI);
            //===========================Opp avatar===========================
            ResetOppUI();
        }
        /// <summary>
        /// Copies the chosen level cell's texts and sprites to the find screen panel; it needs
        /// index_arena and index_select_level set first.
        /// </summary>
        void setInfoLevelScreenFind()
        {
            levelScreenFind.txt_level.SetString(ArenasUI[index_arena].levels[index_select_level].txt_level.text);
            levelScreenFind.txt_process.SetString(ArenasUI[index_arena].levels[index_select_level].txt_process.text);
            levelScreenFind.img_betType.sprite = ArenasUI[index_arena].levels[index_select_level].img_betType.sprite;
            levelScreenFind.txt_betvalue.SetString(ArenasUI[index_arena].levels[index_select_level].txt_betvalue.text);
            levelScreenFind.bt_select.image.sprite = ArenasUI[index_arena].levels[index_select_level].bt_select.image.sprite;
        }
        //==========================Public Event===================================
        public void FightArenaClickEvent()
        {
            //set active true is contains list arena
            for (int i = 0; i < screenLevelArena.transform.childCount; i++)
            {
                screenLevelArena.transform.GetChild(i).gameObject.SetActive(false);
            }
            screenLevelArena.transform.GetChild(index_arena).gameObject.SetActive(true);
        }
        /// <summary>
        /// Writes arena titles, round labels, progress, bet cost and lock or complete marks from
        /// the data for every arena.
        /// </summary>
        private void SetDataToUI()
        {
            for (int i = 0; i < ArenasUI.Length; i++)
            {
                ArenasUI[i].txt_title.SetString(DataXMl.GladiatorData.GetData().arenas[i].name);

                int last_level = DataXMl.GladiatorData.GetData().arenas[i].levels.Length - 1;
                // The collect button shows only while the arena's last level has reached
                // requireWin and its reward has not been claimed.
                if (DataXMl.GladiatorData.GetData().arenas[i].claimReward == 0 && DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].process >= DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].requireWin)
                {
                    ArenasUI[i].bt_collect.gameObject.SetActive(true);
                }
                else
                {
                    ArenasUI[i].bt_collect.gameObject.SetActive(false);
                }
                // The last-level reward preview stays visible until the last level is complete,
                // whatever the claim state.
                if (DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].process >= DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].requireWin)
                {
                    ArenasUI[i].rewardLastLevel.SetActive(false);
                }
                else
                {
                    ArenasUI[i].rewardLastLevel.SetActive(true);
                }
                for (int j = 0; j < ArenasUI[i].levels.Length; j++)
                {
                    ArenasUI[i].levels[j].txt_level.SetString(string.Format("ROUND {0}", j+1));
                    // Progress reads as wins over required wins, for example 2/5.
                    ArenasUI[i].levels[j].txt_process.SetString(string.Format("{0}/{1}", DataXMl.GladiatorData.GetData().arenas[i].levels[j].process, DataXMl.GladiatorData.GetData().arenas[i].levels[j].requireWin));
                    
                    // Gold wins when both bets are set; when neither is above zero the sprite and
                    // text stay as in the scene.
                    if (DataXMl.GladiatorData.GetData().arenas[i].levels[j].betGolds > 0)
                    {
                        ArenasUI[i].levels[j].img_betType.sprite = sprite_Gold;
                        ArenasUI[i].levels[j].txt_betvalue.SetString(DataXMl.GladiatorData.GetData().arenas[i].levels[j].betGolds.ToString());
                    }
                    else if (DataXMl.GladiatorData.GetData().arenas[i].levels[j].betGems > 0)
                    {
                        ArenasUI[i].levels[j].img_betType.sprite = sprite_Gem;
                        ArenasUI[i].levels[j].txt_betvalue.SetString(DataXMl.GladiatorData.GetData().arenas[i].levels[j].betGems.ToString());
                    }
                    if (DataXMl.GladiatorData.GetData().arenas[i].levels[j].unlock == true)
                    {
                        ArenasUI[i].levels[j].img_lock.SetActive(false);
                        ArenasUI[i].levels[j].bt_select.image.color = Color.white;
                        if (DataXMl.GladiatorData.GetData().arenas[i].levels[j].process >= DataXMl.GladiatorData.GetData().arenas[i].levels[j].requireWin)
                        {
                            ArenasUI[i].levels[j].img_complete.SetActive(true);
                        }
                        else
                        {
                            ArenasUI[i].levels[j].img_complete.SetActive(false);
                        }
                    }
                    else
                    {
                        ArenasUI[i].levels[j].img_lock.SetActive(true);
                        ArenasUI[i].levels[j].bt_select.image.color = colorLockLevelArena;
                        ArenasUI[i].levels[j].img_complete.SetActive(false);
                    }
                }
            }

        }
        /// <summary>
        /// Tint for locked level buttons; colorLockArena below tints locked carousel icons.
        /// </summary>
        private readonly Color32 colorLockLevelArena = new Color32(154, 154, 154, 255);
        private readonly Color32 colorLockArena = new Color32(132, 132, 132, 255);
        /// <summary>
        /// Carousel items past the number of arenas in the data are always drawn locked.
        /// </summary>
        private void ResetUIScreenArena()
        {
            for (int i = 0; i < ArenaItems.Length; i++)
            {
                if (i < DataXMl.GladiatorData.GetData().arenas.Length && DataXMl.GladiatorData.GetData().arenas[i].unlock == true)
                {
                    ArenaItems[i].icon_arena.color = Color.white;
                    ArenaItems[i].lock_arena.SetActive(false);

                    int last_level = DataXMl.GladiatorData.GetData().arenas[i].levels.Length - 1;
                    // Same claim rule as the collect button, shown as a mark on the carousel item.
                    if (DataXMl.GladiatorData.GetData().arenas[i].claimReward == 0 && DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].process >= DataXMl.GladiatorData.GetData().arenas[i].levels[last_level].requireWin)
                    {
                        ArenaItems[i].reward.SetActive(true);
                    }
                    else
                    {
                        ArenaItems[i].reward.SetActive(false);
                    }
                }
                else
                {
                    ArenaItems[i].icon_arena.color = colorLockArena;
                    ArenaItems[i].lock_arena.SetActive(true);
                    ArenaItems[i].reward.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Carousel x position when the drag began.
        /// </summary>
        float startposDrag;
        /// <summary>
        /// Movement seen at the first OnDrag call with any movement; EndDragEvent uses only this
        /// value, not the total drag.
        /// </summary>
        float deltaPosition;
        /// <summary>
        /// Picks the next item when that first move was more than 25 units to the left, the
        /// previous item when more than 25 units to the right, and otherwise the nearest item. It
        /// then tweens the content to -index * spacing and rescales the focused item and its
        /// neighbours.
        /// </summary>
        public void EndDragEvent()
        {
            float standardDeltaPosition = 25f;
            if (deltaPosition < -standardDeltaPosition)
            {
                index_arena++;
                // Clamping keeps a swipe past either end on the first or last item.
                index_arena = Mathf.Clamp(index_arena, 0, tr_containScrollView.childCount - 1);
                tr_containScrollView.DOAnchorPosX(-index_arena * distance2ItemArena, durationSnap).SetEase(curveMove);

            }
            else if (deltaPosition > standardDeltaPosition)
            {
                index_arena--;
                index_arena = Mathf.Clamp(index_arena, 0, tr_containScrollView.childCount - 1);
                tr_containScrollView.DOAnchorPosX(-index_arena * distance2ItemArena, durationSnap).SetEase(curveMove);

            }
            else
            {
                // Rounds to the nearest item: with spacing 100, x = -240 gives 2.4 + 0.5 and
                // truncates to 2, while x = -250 gives 3.
                index_arena = (int)(Mathf.Abs(tr_containScrollView.anchoredPosition.x) / distance2ItemArena + 0.5f);
                tr_containScrollView.DOAnchorPosX(-index_arena * distance2ItemArena, durationSnap).SetEase(curveMove);
            }
            tr_containScrollView.GetChild(index_arena).DOScale(Vector3.one, durationSnap).SetEase(curveMove);
            if (index_arena > 0)
                tr_containScrollView.GetChild(index_arena - 1).DOScale(minScaleItemArena, durationSnap).SetEase(curveMove);
            if (index_arena < tr_containScrollView.childCount - 1)
                tr_containScrollView.GetChild(index_arena + 1).DOScale(minScaleItemArena, durationSnap).SetEase(curveMove);

            // Fight is enabled only for an item backed by an arena in the data that is unlocked.
            if(index_arena < DataXMl.GladiatorData.GetData().arenas.Length && DataXMl.GladiatorData.GetData().arenas[index_arena].unlock == true)
            {
                bt_fight.interactable = true;
            }
            else
            {
                bt_fight.interactable = false;
            }
        }
        /// <summary>
        /// Jumps to an item with no tween, setting the scales and the content position at once. It
        /// needs at least two carousel items, because every branch touches a neighbour.
        /// </summary>
        public void ShowDirectToArena(int index)
        {
            index_arena = index;
            if (index == 0)
            {
                tr_containScrollView.GetChild(index).localScale = Vector3.one;
                tr_containScrollView.GetChild(index + 1).localScale = minScaleItemArena;
            }
            else
            {
                if (index == tr_containScrollView.childCount - 1)
                {
                    tr_containScrollView.GetChild(index).localScale = Vector3.one;
                    tr_containScrollView.GetChild(index - 1).localScale = minScaleItemArena;
                }
                else
                {
                    tr_containScrollView.GetChild(index).localScale = Vector3.one;
                    tr_containScrollView.GetChild(index + 1).localScale = minScaleItemArena;
                    tr_containScrollView.GetChild(index - 1).localScale = minScaleItemArena;
                }
            }
            tr_containScrollView.anchoredPosition = new Vector2(-index * distance2ItemArena, tr_containScrollView.anchoredPosition.y);
        }
        /// <summary>
        /// Stops any running snap tween so it does not fight the drag, and takes the starting item
        /// from the current position with the same rounding as EndDragEvent.
        /// </summary>
        public void BeginDrag()
        {
            deltaPosition = 0;
            tr_containScrollView.DOKill();
            startposDrag = tr_containScrollView.anchoredPosition.x;
            index_arena = (int)(Mathf.Abs(tr_containScrollView.anchoredPosition.x) / distance2ItemArena + 0.5f);
        }

        /// <summary>
        /// Scales the items in proportion to the drag: with spacing 100 and a 50 unit drag, t is
        /// 0.5, so the focused item goes to 0.85 and the neighbour it moves toward also goes to
        /// 0.85.
        /// </summary>
        public void OnDrag()
        {
            // Set only once per drag, because BeginDrag zeroes it and a non-zero value is then
            // kept.
            if (deltaPosition == 0)
                deltaPosition = tr_containScrollView.anchoredPosition.x - startposDrag;
            float t = Mathf.Abs(startposDrag - tr_containScrollView.anchoredPosition.x) / distance2ItemArena;
            tr_containScrollView.GetChild(index_arena).localScale = Vector3.one - (Vector3.one - minScaleItemArena) * t;
            // Moving right brings the previous item toward the centre; moving left brings the next
            // one.
            if (tr_containScrollView.anchoredPosition.x > startposDrag && index_arena > 0)
            {
                tr_containScrollView.GetChild(index_arena - 1).localScale = minScaleItemArena + (Vector3.one - minScaleItemArena) * t;
            }
            if (tr_containScrollView.anchoredPosition.x < startposDrag && index_arena < tr_containScrollView.childCount - 1)
            {
                tr_containScrollView.GetChild(index_arena + 1).localScale = minScaleItemArena + (Vector3.one - minScaleItemArena) * t;
            }
        }
        //=====================Spin list
        void StartSpin()
        {
            bt_find.gameObject.SetActive(false);
            bt_cancelFind.gameObject.SetActive(true);

            for (int i = 0; i < listItemSpins.Length; i++)
            {
                int indexTemp = i;

                listItemSpins[i].rect_contain.DOKill();
                
                listItemSpins[i].speed = baseSpeepSpin * listItemSpins[i].maxItem;

                listItemSpins[i].rect_contain.anchoredPosition = new Vector2(listItemSpins[i].rect_contain.anchoredPosition.x, listItemSpins[i].startPosY);
                // With maxItem 5, spacing 100 and speed 1650, one pass covers 500 units in about
                // 0.3 seconds, so five loops last about 1.5 seconds.
                listItemSpins[i].rect_contain.DOAnchorPosY(0, listItemSpins[i].speed)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)    
                .SetLoops(5).OnComplete(() => {
                    SlowDownListSpin(indexTemp);
                });
            }
            startCountDownSearch(timeCountdownSearch);
        }
        /// <summary>
        /// Chooses the stopping item of each reel up front; FindMatch reads these values for the
        /// player's ships and support item before the reels finish.
        /// </summary>
        void RandomShipAndItem()
        {
            for (int i = 0; i < listItemSpins.Length; i++)
            {
                listItemSpins[i].rd_index = UnityEngine.Random.Range(0, listItemSpins[i].maxItem);
            }
        }
        /// <summary>
        /// Restarts the reel at startPosY and eases it down to its chosen item. With startPosY 500,
        /// spacing 100 and rd_index 2, it stops at 300.
        /// </summary>
        void SlowDownListSpin(int index)
        {
            listItemSpins[index].rect_contain.anchoredPosition = new Vector2(listItemSpins[index].rect_contain.anchoredPosition.x, listItemSpins[index].startPosY);
            float endPosY = listItemSpins[index].startPosY - listItemSpins[index].rd_index * distance2ItemSpin;
            listItemSpins[index].rect_contain.DOAnchorPosY(endPosY, listItemSpins[index].speed * paradownSpeed).SetSpeedBased(true).SetEase(curveSpeedDown);
        }
        /// <summary>
        /// Kills the reel tweens, including pending OnComplete callbacks, and shows item 0 on every
        /// reel.
        /// </summary>
        void ResetSpin()
        {
            for (int i = 0; i < listItemSpins.Length; i++)
            {
                listItemSpins[i].rect_contain.DOKill();
                listItemSpins[i].rect_contain.anchoredPosition = new Vector2(listItemSpins[i].rect_contain.anchoredPosition.x, listItemSpins[i].startPosY);
            }
        }
        void ResetOppUI()
        {
            oppInfoUI.txt_name.SetString("........");
            oppInfoUI.gobj_loading.SetActive(false);
            oppInfoUI.gobj_questionmark.SetActive(true);
        }

        /// <summary>
        /// The label shows the start value, then time - i after each one-second wait, so for 15 it
        /// ends showing 1 after fifteen seconds. The timeout branch that follows gives up on the
        /// search: it restores the buttons, clears GotInvite and leaves the game on the server.
        /// </summary>
        IEnumerator ieCountDown(int timecountdown)
        {
            txt_countDownSearch.gameObject.SetActive(true);
            bt_find.gameObject.SetActive(false);
            bt_cancelFind.gameObject.SetActive(true);
            txt_countDownSearch.SetString(timecountdown.ToString());
            for (int i = 0; i < timecountdown; i++)
            {
                yield return new WaitForSeconds(1.0f);
                txt_countDownSearch.SetString((timecountdown - i).ToString());
            }
            ResetOppUI();
            bt_find.gameObject.SetActive(true);
            bt_cancelFind.gameObject.SetActive(false);
            bt_backScreenFind.interactable = true;
            txt_countDownSearch.gameObject.SetActive(false);
            StaticFuntion._instance.BlackPanel.SetActive(false);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);
            VELDANIAPlayer.PlayerData.GotInvite = false;
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
        }
        /// <summary>
        /// Any earlier countdown held in coro_countDown is stopped before the new one is stored
        /// there.
        /// </summary>
        void startCountDownSearch(int time)
        {
            stopCountDownSearch();
            VELDANIAPlayer.PlayerData.GotInvite = true;
            StaticFuntion._instance.BlackPanel.SetActive(true);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);
            coro_countDown = StartCoroutine(ieCountDown(time));
        }
        void stopCountDownSearch()
        {
            txt_countDownSearch.gameObject.SetActive(false);
            bt_find.gameObject.SetActive(true);
            bt_cancelFind.gameObject.SetActive(false);
            if (coro_countDown != null)
                StopCoroutine(coro_countDown);
            VELDANIAPlayer.PlayerData.GotInvite = false;
        }
        /// <summary>
        /// Uses the same one-second steps as ieCountDown, then loads the arena scene.
        /// </summary>
        IEnumerator ieDelayLoadScene(int time)
        {
            Debug.Log("count down start");
            txt_countDownStart.SetString(time.ToString());
            for (int i = 0; i < time; i++)
            {
               yield return new WaitForSeconds(1.0f);
               txt_countDownStart.SetString((time - i).ToString());
            }
            StartLoadScene();
        }
        /// <summary>
        /// Stopping the search countdown first also stops any coroutine in coro_countDown before
        /// the start countdown replaces it.
        /// </summary>
        void startCountDownStart(int time)
        {
            stopCountDownSearch();

            txt_countDownStart.transform.parent.gameObject.SetActive(true);
            bt_find.gameObject.SetActive(false);
            bt_cancelFind.gameObject.SetActive(false);
            StaticFuntion._instance.BlackPanel.SetActive(true);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);
            coro_countDown = StartCoroutine(ieDelayLoadScene(time));
        }
        /// <summary>
        /// Undoes startCountDownStart and resets the opponent panel; it is used when the opponent
        /// leaves, the join fails or the player cancels.
        /// </summary>
        void stopCountDownStart()
        {
            if (coro_countDown != null)
                StopCoroutine(coro_countDown);

            StaticFuntion._instance.BlackPanel.SetActive(false);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);
            txt_countDownStart.transform.parent.gameObject.SetActive(false);
            bt_find.gameObject.SetActive(true);
            bt_cancelFind.gameObject.SetActive(false);

            VELDANIAPlayer.PlayerData.GotInvite = false;
            ResetOppUI();
        }

        /// <summary>
        /// stopCoroInvite runs before StartCoroutine returns, so coro_countdowninvite still holds
        /// the earlier invite countdown, and that one is the one stopped.
        /// </summary>
        IEnumerator iecountdowninvite(int time)
        {
            stopCoroInvite();
            InviteUIData.txt_countdown.SetString(string.Format("...{0}s", time));
            for (int i = 0; i < time; i++)
            {
                yield return new WaitForSeconds(1.0f);
                InviteUIData.txt_countdown.SetString(string.Format("...{0}s", time - i));
            }
            DialogInviteArena.SetActive(false);
        }
        void startCountDownInvite(int time)
        {
            coro_countdowninvite = StartCoroutine(iecountdowninvite(time));
        }
        void stopCoroInvite()
        {
            if (coro_countdowninvite != null)
                StopCoroutine(coro_countdowninvite);
        }

        /// <summary>
        /// StopAllCoroutines ends the countdowns before the scene change. The bets are taken from
        /// the player here, at load time, not when the match is found.
        /// </summary>
        void StartLoadScene()
        {
            StopAllCoroutines();
            StaticVariable.playmode = PlayMode.ARENA;
            StaticVariable.Choose_difficultly = VELDANIAPlayer.PlayerData.Battle.levelDifficult;
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.RemoveCallbackTarget(this);
            // Reel 2's result becomes the support item flag for the arena scene.
            CheckSupportItem(listItemSpins[2].rd_index);
            spriteArena = ArenaItems[index_arena].icon_arena.sprite;
            spriteLevelArena = ArenasUI[index_arena].levels[index_select_level].bt_select.image.sprite;
            StaticFuntion.SetGold(-VELDANIAPlayer.PlayerData.Battle.golds);
            StaticFuntion.SetGem(-VELDANIAPlayer.PlayerData.Battle.gems);
            // Scene names are built from the battle values, for example arena 1 and level 3 give
            // Arena1_Level3.
            StaticFuntion.LoadSceneName(string.Format("Arena{0}_Level{1}", VELDANIAPlayer.PlayerData.Battle.arena_index, VELDANIAPlayer.PlayerData.Battle.level));
            Debug.Log("load scene arena");
        }
        /// <summary>
        /// Tries every i from 1 up to the smaller number and keeps the largest one that divides
        /// both, for example 6 for 12 and 18; it returns 0 when the smaller number is below 1.
        /// </summary>
        int UCLN(int n1, int n2)
        {
            int result_UCLN = 0;
            int min = (n1 < n2) ? n1 : n2;
            for (int i = 1; i <= min; i++)
            {
                if (n1 % i == 0 && n2 % i == 0)
                    result_UCLN = i;
            }
            return result_UCLN;
        }
        /// <summary>
        /// Product divided by the value UCLN returns, for example 4 and 6 give 24 / 2 = 12.
        /// </summary>
        int BCNN(int n1, int n2)
        {
            return n1 * n2 / UCLN(n1, n2);
        }
        //================================Find Match=====================================
        public void FindMatch()
        {   
            Debug.Log("find match call");
            RandomShipAndItem();
            bt_find.gameObject.SetActive(false);
            bt_cancelFind.gameObject.SetActive(true);
           
            oppInfoUI.gobj_questionmark.SetActive(false);
            oppInfoUI.gobj_loading.SetActive(true);

            StaticFuntion._instance.BlackPanel.SetActive(true);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);
            VELDANIAPlayer.PlayerData.GotInvite = true;
            VELDANIAPlayer.Reset(VELDANIAPlayer.PlayerData);
            VELDANIAPlayer.Reset(VELDANIAPlayer.Opponent);
            // 103 is the game type OnBattleGotInvitation accepts; invites with another value are
            // ignored.
            VELDANIAPlayer.PlayerData.Battle.gameType = 103;
            VELDANIAPlayer.PlayerData.Battle.golds = DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index_select_level].betGolds;
            VELDANIAPlayer.PlayerData.Battle.gems = DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index_select_level].betGems;
            VELDANIAPlayer.PlayerData.Battle.level = UnityEngine.Random.Range(0, DataXMl.GladiatorData.GetData().arenas[index_arena].maxSceneLevels);
            // The upper bound is exclusive, so the difficulty is 1 or 2.
            VELDANIAPlayer.PlayerData.Battle.levelDifficult = UnityEngine.Random.Range(1, 3);
            VELDANIAPlayer.PlayerData.Battle.arena_index = index_arena;
            VELDANIAPlayer.PlayerData.Battle.arena_level = index_select_level;
            // A percentHasBoss of 30 matches 30 of the 100 possible rolls. arenaBossID is then an
            // index into bossIDs, or -1 for no boss.
            if (UnityEngine.Random.Range(0, 100) < DataXMl.GladiatorData.GetData().arenas[index_arena].levels[index_select_level].percentHasBoss)
            {
                VELDANIAPlayer.PlayerData.Battle.arenaBossID = UnityEngine.Random.Range(0, DataXMl.GladiatorData.GetData().arenas[index_arena].bossIDs.Length);
            }
            else
            {
                VELDANIAPlayer.PlayerData.Battle.arenaBossID = -1;
            }
            // Main ship ids are the reel result offset by five.
            VELDANIAPlayer.PlayerData.MainShip = listItemSpins[0].rd_index + 5;
            VELDANIAPlayer.PlayerData.TinyShip = listItemSpins[1].rd_index;
            VELDANIAPlayer.PlayerData.Battle.arena_supportitem = listItemSpins[2].rd_index;
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.QuickBattle();
        }
        /// <summary>
        /// Stops the search, leaves the game on the server and returns the reels and opponent panel
        /// to their idle state.
        /// </summary>
        public void CancelSearching()
        {
            VELDANIAPlayer.PlayerData.GotInvite = false;
            AudioManager.instance.ClickEffect();
            stopCountDownSearch();
            StaticFuntion._instance.BlackPanel.SetActive(false);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
            ResetOppUI();
            ResetSpin();
        }
        /// <summary>
        /// Sets one support flag for indexes 0 to 5; any other index sets none.
        /// </summary>
        void CheckSupportItem(int index)
        {
            switch (index)
            {
                case 0:
                    StaticVariable.bUsedDoubleHealth = true;
                    break;
                case 1:
                    StaticVariable.bUsedMagnet = true;
                    break;
                case 2:
                    StaticVariable.bUsedDoubleCoin = true;
                    break;
                case 3:
                    StaticVariable.bUsedBooster = true;
                    break;
                case 4:
                    StaticVariable.bUsedBomd = true;
                    break;
                case 5:
                    StaticVariable.bUsedShield = true;
                    break;
            }
        }
        /// <summary>
        /// Shows the name and avatar. A built-in avatar is set at once; for AvatarId -1 the sprite
        /// comes from AvatarUrl, and the loading object stays visible until that download calls
        /// back. Holders with null loading or question-mark objects are allowed.
        /// </summary>
        void setInfoPlayer2UI(VELDANIAPlayer player, PlayerUI uicomponent)
        {
            uicomponent.txt_name.SetString(player.Nick);
            if (uicomponent.gobj_loading != null)
                uicomponent.gobj_loading.SetActive(true);
            if (uicomponent.gobj_questionmark != null)
                uicomponent.gobj_questionmark.SetActive(false);
            if (player.AvatarId != -1)
            {
                uicomponent.img_avatar.sprite = Singleton<ProfileManager>.instance.GetAvatar(player.AvatarId);
                if (uicomponent.gobj_loading != null)
                    uicomponent.gobj_loading.SetActive(false);
            }
            else
            {
                ApiManager.Instance.GetSpriteFromURL(player.AvatarUrl, (Sprite spiteResult) => {
                    uicomponent.img_avatar.sprite = spiteResult;
                    if (uicomponent.gobj_loading != null)
                        uicomponent.gobj_loading.SetActive(false);
                }
                );
            }
               
        }
        //================Pvp event===========================================
        public void CancelBattle()
        {
            VELDANIAPlayer.PlayerData.GotInvite = false;
            AudioManager.instance.ClickEffect();
            stopCountDownStart();
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
        }
        /// <summary>
        /// Closing the dialog also stops its countdown so it cannot close a later dialog.
        /// </summary>
        public void CancelInvite()
        {
            stopCoroInvite();
            DialogInviteArena.SetActive(false);
        }
        /// <summary>
        /// Checks the opponent's bets against the player's gold and gems, switches to the find
        /// screen of the invite's arena and level, starts the reels, and joins the inviter's room.
        /// The reel results are chosen here; StartSpin in OnBattleJoinedRoom restarts the reels
        /// with the same results.
        /// </summary>
        public void AcceptInvite()
        {            
            stopCoroInvite();
            DialogInviteArena.SetActive(false);
            // The dialog is already closed, so a player without enough gold or gems loses the
            // invite here.
            if (VELDANIAPlayer.Opponent.Battle.golds > StaticFuntion.GetGold())
            {
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            if (VELDANIAPlayer.Opponent.Battle.gems > StaticFuntion.GetGem())
            {
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }
            ClickEvents._instance.HideAllDialog();
            ClickEvents._instance.PlayModeClickEvent("arena");
            screenArena.SetActive(false);
            screenLevelArena.SetActive(false);
            screenFind.SetActive(true);

            index_arena = VELDANIAPlayer.Opponent.Battle.arena_index;
            index_select_level = VELDANIAPlayer.Opponent.Battle.arena_level;
            FightArenaClickEvent();
            // Moves the carousel straight to the invite's arena without a tween or rescale.
            tr_containScrollView.anchoredPosition = new Vector2(-index_arena * distance2ItemArena, tr_containScrollView.anchoredPosition.y);
            VELDANIAPlayer.PlayerData.GotInvite = true;
            // Same spin and slow-down as StartSpin and SlowDownListSpin, without the search
            // countdown.
            for (int i = 0; i < listItemSpins.Length; i++)
            {
                int indexTemp = i;
                listItemSpins[i].rect_contain.DOKill();
                listItemSpins[i].rd_index = UnityEngine.Random.Range(0, listItemSpins[i].maxItem);
                listItemSpins[i].speed = baseSpeepSpin * listItemSpins[i].maxItem;
                listItemSpins[i].rect_contain.anchoredPosition = new Vector2(listItemSpins[i].rect_contain.anchoredPosition.x, listItemSpins[i].startPosY);
                listItemSpins[i].rect_contain.DOAnchorPosY(0, listItemSpins[i].speed)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)
                .SetLoops(5).OnComplete(() =>
                {
                    listItemSpins[indexTemp].rect_contain.anchoredPosition = new Vector2(listItemSpins[indexTemp].rect_contain.anchoredPosition.x, listItemSpins[indexTemp].startPosY);
                    float endPosY = listItemSpins[indexTemp].startPosY - listItemSpins[indexTemp].rd_index * distance2ItemSpin;
                    listItemSpins[indexTemp].rect_contain.DOAnchorPosY(endPosY, listItemSpins[indexTemp].speed * paradownSpeed).SetSpeedBased(true).SetEase(curveSpeedDown);
                });
            }
            VELDANIAPlayer.PlayerData.MainShip = listItemSpins[0].rd_index + 5;
            VELDANIAPlayer.PlayerData.TinyShip = listItemSpins[1].rd_index;
            VELDANIAPlayer.PlayerData.Battle.arena_supportitem = listItemSpins[2].rd_index;
            setInfoPlayer2UI(VELDANIAPlayer.PlayerData, myInfoUI);
            setInfoLevelScreenFind();
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.JoinGameOnGameServer(VELDANIAPlayer.Opponent.Battle.Room);
        }
        /// <summary>
        /// Child 0 of the popup must hold the Text that shows the message.
        /// </summary>
        void ShowDialogMessagePopup(string titleValue)
        {
            dialogMessagePopup.SetActive(true);
            dialogMessagePopup.transform.GetChild(0).GetComponent<Text>().SetString(titleValue);
        }
        #region PhotonCallback
        public void OnBattleReplay() { }
        public void OnBattleUpdatedData()
        {
           
        }
        
        /// <summary>
        /// Shows an invite only when every check passes: invites are not suppressed, a device id is
        /// saved, no invite dialog is open, the game type is 103, and the arena and level exist in
        /// the data and are unlocked for this player.
        /// </summary>
        public void OnBattleGotInvitation()
        {
            if (StaticVariable.isHideDialogInvite)
                return;
            if (!PlayerPrefs.HasKey("key_prefs_device_id"))
            {
                return;
            }
            if (DialogInviteArena.activeSelf)
            {
                return;
            }
            if (VELDANIAPlayer.Opponent.Battle.gameType != 103)
            {
                return;
            }
            // Bounds checks come before the unlock lookup, so an invite with indexes outside the
            // data is dropped instead of being used to index the arrays.
            if (VELDANIAPlayer.Opponent.Battle.arena_index >= DataXMl.GladiatorData.GetData().arenas.Length || VELDANIAPlayer.Opponent.Battle.arena_level >= DataXMl.GladiatorData.GetData().arenas[VELDANIAPlayer.Opponent.Battle.arena_index].levels.Length)
            {
                return;
            }
            if (DataXMl.GladiatorData.GetData().arenas[VELDANIAPlayer.Opponent.Battle.arena_index].levels[VELDANIAPlayer.Opponent.Battle.arena_level].unlock == false)
            {
                return;
            }
            DialogInviteArena.SetActive(true);
            SetDataToDialogInvite();
            startCountDownInvite(timeCountdownInvite);
        }

        public void OnBattleCreatedRoomFailed(short returnCode, string message)
        {

        }

        /// <summary>
        /// Acts only while the arena screen is active. It then shows the opponent, closes any
        /// pending invite dialog, spins the reels and starts the countdown to the scene load.
        /// </summary>
        public void OnBattleJoinedRoom()
        {
            if (ClickEvents._instance.ARENA.activeSelf == false)
                return;
            setInfoPlayer2UI(VELDANIAPlayer.Opponent, oppInfoUI);
            setInfoLevelScreenFind();
            VELDANIAPlayer.PlayerData.GotInvite = true;
            if (DialogInviteArena.activeSelf)
            {
                DialogInviteArena.SetActive(false);
            }
            StartSpin();
            startCountDownStart(timeCountdownStart);
        }

        public void OnBattleLoading(int percent) { }

        /// <summary>
        /// Hides the loading bar that covers the arena screen until the client connects.
        /// </summary>
        public void OnConnected()
        {
            Loadingbar.SetActive(false);
            Debug.Log("Connected to Server Arena");
        }

        public void OnBattleFinished() { }

        public void OnWillStartBattle() { }

        /// <summary>
        /// The opponent left during the start countdown: the countdown is stopped, the room is left
        /// and a cancel message is shown.
        /// </summary>
        public void OnPlayerLeftRoom() {
            if (ClickEvents._instance.ARENA.activeSelf == false)
                return;
            VELDANIAPlayer.PlayerData.GotInvite = false;
            stopCountDownStart();
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
            ShowDialogMessagePopup(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_this_request_cancel"));
            ResetSpin();
        }
        /// <summary>
        /// Joining failed, for example after accepting an invite someone else took first; handled
        /// like the opponent leaving, with a different message.
        /// </summary>
        public void OnBattleJoinedRoomFailed()
        {
            if (ClickEvents._instance.ARENA.activeSelf == false)
                return;
            VELDANIAPlayer.PlayerData.GotInvite = false;
            stopCountDownStart();
            FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
            ShowDialogMessagePopup(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_another_accept"));
            ResetSpin();
        }
        
        public void OnJoinedLobby() { }
        #endregion
        #region CLASS
        /// <summary>
        /// Reference holder for the invite dialog; filled once in LoadUIData.
        /// </summary>
        public class DialogInviteUIElement
        {
            public Text txt_oppname;
            public Text txt_arena;
            public Text txt_countdown;
            public UILevelAreana infoArena;
            public PlayerUI myinfo;
            public PlayerUI oppinfo;
        }
        /// <summary>
        /// Reference holder for one carousel item.
        /// </summary>
        public class UIItemScreenArena
        {
            public Text txt_name;
            public GameObject lock_arena;
            public Image icon_arena;
            public GameObject reward;
        }
        /// <summary>
        /// Reference holder for one level cell; img_lock and img_complete are set only for cells in
        /// the arena panels.
        /// </summary>
        public class UILevelAreana
        {
            public Text txt_level;
            public Text txt_process;
            public Image img_betType;
            public Text txt_betvalue;
            public Button bt_select;
            public GameObject img_lock;
            public GameObject img_complete;
        }
        /// <summary>
        /// Reference holder for one arena's level panel; boxreward holds the box children of
        /// Reward, without its first child.
        /// </summary>
        public class UIArena
        {
            public Text txt_title;
            public Transform tr_containLevel;
            public Button bt_collect;
            public GameObject rewardContain;
            public Transform[] boxreward;
            public UILevelAreana[] levels;
            public GameObject dialogRewardPreview;
            public GameObject rewardLastLevel;
        }
        /// <summary>
        /// Reference holder for a player's avatar and name; the loading and question-mark objects
        /// may be null.
        /// </summary>
        public class PlayerUI
        {
            public Image img_avatar;
            public Text txt_name;
            public GameObject gobj_loading;
            public GameObject gobj_questionmark;
        }
        #endregion
        public void OnReceiveArenaInfo()
        {

        }
    }
}
