/*
 * Drives the PvP lobby screen. It connects the local player to the realtime service, lets them
 * pick a gold or gem stake, and searches for or accepts a match. It then counts down, deducts the
 * stake and loads the PvP level. Identity, avatar and selected ships are read from PlayerPrefs
 * into VELDANIAPlayer.PlayerData, and the chosen stake, level and difficulty are written into
 * PlayerData.Battle before QuickBattle or CreateGameOnGameServer is called. The realtime client
 * reports back through the callback methods in the interface region, which switch between the bet,
 * searching and invitation views, and several of them do nothing unless the PVP panel is active. A
 * revenge tab lists opponents the player lost to, with online state taken from a friend presence
 * reply and sorted before the rows are filled; game types seen here are 100 for gold stakes, 101
 * for gem stakes, 102 for revenge matches and 103 for invitations that are never shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FenriVex.Realtime.Client;
using System;
using System.Collections;
using VELDANIA.Common;
using VELDANIA.Api.LeaderBoard;
using System.Collections.Generic;
using VELDANIA.Common.Utils;
using Photon.Realtime;

namespace VELDANIA.App.PvP
{
    public class PVPManager : MonoBehaviour, IPvPCallbacks,IPvPFriends
    {
        /// <summary>
        /// Set by the first instance whose Awake runs; later instances leave it pointing at that
        /// first one, and it stays null until some Awake has run.
        /// </summary>
        private static PVPManager _instance = null;
        /// <summary>
        /// One generator shared by every instance, seeded from a new Guid's hash so seeds differ
        /// between runs; it draws the battle level and difficulty.
        /// </summary>
        private static System.Random rand = new System.Random(Guid.NewGuid().GetHashCode());

        /// <summary>
        /// The lobby's stages: the loading bar gives way to BetView on connect, and BetView and
        /// SearchingView are swapped as a search starts or ends.
        /// </summary>
        public GameObject BetView;
        public GameObject SearchingView;
        public GameObject Loadingbar;
        public GameObject LoadingbarOpponent;

        [Header("___Output Profile PVP Rank___")]
        public Text txtNamePlayerHeader;
        public Image imgAvatarPlayerHeader;
        public Text txt_PvPScore;
        public Text txt_Win;
        public Text txt_Lose;

        [Header("___Input Bet View___")]
        public Sprite selectSprite;
        public Sprite unselectSprite;
        public Sprite defaultAvatarSprite;

        [Header("___Output Bet View___")]
        public Image btnTypeBetNormal;
        public Image btnTypeBetAdvance;
        public Image btnTabRevenge;
        public GameObject TypeBetNormalView;
        public GameObject TypeBetAdvanceView;
        public GameObject RevengeView;

        [Header("___Output Searching View___")]
        public Text txtPlayerName;
        public Text txtOpponentName;
        public Image imgPlayerAvatar;
        public Image imgOpponentAvatar;
        public Text txtNotifySearching;
        public Text txtBetAmount;
        public Image imgBetMoneyType;
        public GameObject btnCancelSeach;

        [Header("___Output Invitation___")]
        public GameObject DialogInvitation;
        public Text txtInvitPlayerName;
        public Text txtInvitOpponentName;
        public Image imgInvitPlayerAvatar;
        public Image imgInvitOpponentAvatar;
        public Image imgInvitBetMoneyType;
        public Text txtInvitOpponentNameHeader;
        public Text txtCountDown;
        public Text txtInvitBetAmount;
        public Button btnAcceptInvitation;
        public Toggle toggleBlockInvitation;

        [Header("___Output OnSelect Bet___")]
        public Transform selectedBetObj;
        public Button btnFindMatch;
        public Transform containButtonNormalBet;
        public Transform containButtonAdvanceBet;

        /// <summary>
        /// Filled by SetOnClickForButtonBet from the first six children of containButtonNormalBet
        /// and containButtonAdvanceBet.
        /// </summary>
        private Button[] btnNormalBets;
        private Button[] btnAdvanceBets;

        /// <summary>
        /// Normal tab stakes, all in gold; each value labels the button at the same child index.
        /// </summary>
        int[] constantNormalBetValue = { 500, 1000, 2000, 5000, 7000, 8000 };
        /// <summary>
        /// Advance tab stakes: the first three are gold and the last three are gems, split by index
        /// in SetOnClickForButtonBet.
        /// </summary>
        int[] constantAdvanceBetValue = { 12000, 15000, 20000, 100, 200, 500 };

        /// <summary>
        /// Last selected bet: BetType is 100 for gold or 101 for gems, and after a selection only
        /// one of the two values is above zero. The values survive tab switches, but btnFindMatch
        /// stays disabled until a new bet is picked.
        /// </summary>
        private int BetType;
        private int GoldsBetValue;
        private int GemsBetValue;

        /// <summary>
        /// Handle to the running 30-second invitation timer so DeclineInvitation can stop it.
        /// </summary>
        private Coroutine coroutineWaitInvitation;

        /// <summary>
        /// Player ids whose invitations are dropped; held in memory only, so it empties when this
        /// object is destroyed.
        /// </summary>
        List<string> ignoredList = new List<string>();

        [Header("___Output Dialog Request Failed___")]
        public GameObject m_dialog_overlap_request;
        public Text txt_TitleRequestFailed;

        /// <summary>
        /// Looked up by name on first use in OnClickShowInfo and then reused.
        /// </summary>
        private GameObject loadingRevengeInfo;

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            // Without a stored device id there is no player id to connect with, so connecting
            // waits for a later SetInfo_2_ConnectServer call.
            if (!PlayerPrefs.HasKey("key_prefs_device_id"))
            {
                return;
            }
            SetInfo_2_ConnectServer();
        }

        public static PVPManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Callback for GetPlayerInfo; status 0 means the model arrived, and any other status
        /// leaves the score text as it was.
        /// </summary>
        void showMyInfo(int status, PlayerModel mymodel)
        {
            if (status == 0)
            {
                txt_PvPScore.SetString(mymodel.pvp_rank.ToString());
            }
        }
        private void Start()
        {
            VELDANIA.Api.LeaderBoard.ApiManager.Instance.LoadRevengeData();
        }

        void OnDisable()
        {
            // Because the target is removed here, a disabled and re-enabled manager gets no
            // realtime callbacks until SetInfo_2_ConnectServer registers it again.
            PhotonClient.PhotonClientApi.RemoveCallbackTarget(this);
        }

        /// <summary>
        /// Copies the stored identity into VELDANIAPlayer.PlayerData, wires the bet buttons,
        /// registers for callbacks and connects if needed; Awake calls it when a device id exists.
        /// </summary>
        public void SetInfo_2_ConnectServer()
        {
            // Find stays disabled until one of the bet button handlers enables it.
            btnFindMatch.interactable = false;
            SetOnClickForButtonBet();
            string playerId = PlayerPrefs.GetString("key_prefs_device_id");
            string playerName = PlayerPrefs.GetString("key_dev_display_name", "VELDANIA Player");
            // A stored name of zero or one character is replaced by the default and saved back,
            // e.g. "A" becomes "VELDANIA Player".
            if (playerName != null && playerName.Length <= 1)
            {
                playerName = "VELDANIA Player";
                VELDANIAPrefs.SetString("key_dev_display_name", "VELDANIA Player");
            }
            VELDANIAPlayer.PlayerData.MainShip = PlayerPrefs.GetInt("SelectedMainShip");
            VELDANIAPlayer.PlayerData.TinyShip = PlayerPrefs.GetInt("SelectedTinyShip");
            VELDANIAPlayer.PlayerData.Nick = playerName;
            VELDANIAPlayer.PlayerData.PlayerId = playerId;
            int LoginType = PlayerPrefs.GetInt("LoginType", 0);
            VELDANIAPlayer.PlayerData.AvatarId = PlayerPrefs.GetInt("key_dev_avatar_id", 0);
            VELDANIAPlayer.PlayerData.AvatarUrl = PlayerPrefs.GetString("key_dev_avatar_url");
            // Any non-zero login type stores avatar id -1, the value SetInfoOppnent treats as
            // "load from the avatar URL".
            if(LoginType != 0)
            {
                VELDANIAPlayer.PlayerData.AvatarId = -1;
            }
            // Registered before Connect so OnConnected and OnJoinedLobby reach this object; when
            // already connected the method stops here and no second Connect is made.
            PhotonClient.PhotonClientApi.AddCallbackTarget(this);
            if (PhotonClient.IsConnected)
            {
                return;
            }
            PhotonClient.PhotonClientApi.Connect();
        }

        /// <summary>
        /// Rereads the ship choices; delayLoadScenePvP calls it just before loading so ships
        /// changed after connecting are carried into the battle.
        /// </summary>
        public void ResetSelectShip()
        {
            VELDANIAPlayer.PlayerData.MainShip = PlayerPrefs.GetInt("SelectedMainShip");
            VELDANIAPlayer.PlayerData.TinyShip = PlayerPrefs.GetInt("SelectedTinyShip");
        }

        /// <summary>
        /// Refreshes the header and searching view with the player's name and avatar, asks the
        /// server for the rank, and shows win and lose counts from local prefs. Hiding the marker
        /// and disabling find means a bet must be picked again.
        /// </summary>
        public void SetProfile_2_UI()
        {
            btnFindMatch.interactable = false;
            selectedBetObj.gameObject.SetActive(false);
            ApiManager.Instance.GetPlayerInfo(PlayerPrefs.GetString("key_prefs_device_id"), showMyInfo);
            SetInfoPlayer(txtNamePlayerHeader, imgAvatarPlayerHeader);
            SetInfoPlayer(txtPlayerName, imgPlayerAvatar);
            int win = VELDANIAPrefs.GetInt("PVP_win", 0);
            int lose = VELDANIAPrefs.GetInt("PVP_lose", 0);
            txt_Win.SetString(win.ToString());
            txt_Lose.SetString(lose.ToString());
        }

        /// <summary>
        /// Login type 0 uses a built-in avatar by id, default 1; any other type loads the avatar
        /// from its URL, and the sprite changes only when that load calls back.
        /// </summary>
        void SetInfoPlayer(Text _playerName, Image _playerAvatar) {
            _playerName.SetString(PlayerPrefs.GetString("key_dev_display_name"));
            if (PlayerPrefs.GetInt("LoginType") == 0)
            {
                _playerAvatar.sprite = ProfileManager.instance.GetAvatar(PlayerPrefs.GetInt("key_dev_avatar_id",1));
            }
            else
            {
                LoadImageUtils.Instance.loadImageFromURL(PlayerPrefs.GetString("key_dev_avatar_url"), spiteResult =>
                {
                    _playerAvatar.sprite = spiteResult;
                });
            }
        }

        /// <summary>
        /// Avatar id -1 means the picture comes from avatar_url and is set when the fetch calls
        /// back; any other id picks a built-in avatar at once.
        /// </summary>
        void SetInfoOppnent(Text _opponentName, Image _opponentAvatar, string _name, int avatar_id, string avatar_url)
        {
            _opponentName.SetString(_name);
            if (avatar_id != -1)
            {
                _opponentAvatar.sprite = ProfileManager.instance.GetAvatar(avatar_id);
            }
            else
            {
                ApiManager.Instance.GetSpriteFromURL(avatar_url, spiteResult =>
                {
                    _opponentAvatar.sprite = spiteResult;
                });
            }
        }

        /// <summary>
        /// Starts a quick match with the selected stake. Both player records are reset first, then
        /// stake, level and difficulty are written into PlayerData.Battle, which QuickBattle reads
        /// at the end.
        /// </summary>
        public void FindMatchOnClick()
        {
            AudioManager.instance.ClickEffect();

            VELDANIAPlayer.Reset(VELDANIAPlayer.PlayerData);
            VELDANIAPlayer.Reset(VELDANIAPlayer.Opponent);

            VELDANIAPlayer.PlayerData.Battle.gameType = BetType;

            //Type bet normal.
            if (GoldsBetValue > 0)
            {
                // A gold pick has GoldsBetValue above zero, e.g. the 2000 button gives golds 2000
                // and gems 0; a gem pick leaves GoldsBetValue at 0 and takes the else branch.
                VELDANIAPlayer.PlayerData.Battle.golds = GoldsBetValue;
                VELDANIAPlayer.PlayerData.Battle.gems = 0;

                // The stake is shown before the balance check, so the searching view text changes
                // even when the player is sent to the shop instead.
                txtBetAmount.SetString(GoldsBetValue.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGold;

                //Check money.
                if (PlayerPrefs.GetInt("gold") < GoldsBetValue)
                {
                    // Returning here leaves GotInvite false and starts no search.
                    ClickEvents._instance.ShowDialogGotoTabGold();
                    return;
                }
            }
            //Type bet advance.
            else
            {
                VELDANIAPlayer.PlayerData.Battle.golds = 0;
                VELDANIAPlayer.PlayerData.Battle.gems = GemsBetValue;

                txtBetAmount.SetString(GemsBetValue.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGem;

                // Gem stakes are checked against the "gem" pref in the same way, e.g. a 200 stake
                // with 150 gems opens the gem shop dialog.
                if (PlayerPrefs.GetInt("gem") < GemsBetValue)
                {
                    ClickEvents._instance.ShowDialogGotoTabGem();
                    return;
                }
            }

            // Set only once the stake is affordable: while it is set, invitations are ignored.
            VELDANIAPlayer.PlayerData.GotInvite = true;
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);

            //Create battle with other player.
            VELDANIAPlayer.PlayerData.Battle.level = rand.Next(5, 53);
            // rand.Next(5, 53) yields 5 to 52; this check keeps the level within 1 to 52 and
            // otherwise falls back to 10.
            if (VELDANIAPlayer.PlayerData.Battle.level > 0 && VELDANIAPlayer.PlayerData.Battle.level < 53)
            {

            }
            else
            {
                VELDANIAPlayer.PlayerData.Battle.level = 10;
            }

            // Gold stakes (100) play at difficulty 0, and gem stakes (101) get rand.Next(1, 3),
            // which is 1 or 2.
            if (BetType == 100)
            {
                VELDANIAPlayer.PlayerData.Battle.levelDifficult = 0;
            }
            else if (BetType == 101)
            {
                VELDANIAPlayer.PlayerData.Battle.levelDifficult = rand.Next(1, 3);
            }

            // Any difficulty outside 0 to 2 is reset to 0.
            if (VELDANIAPlayer.PlayerData.Battle.levelDifficult >= 0 && VELDANIAPlayer.PlayerData.Battle.levelDifficult <= 2)
            {

            }
            else
            {
                VELDANIAPlayer.PlayerData.Battle.levelDifficult = 0;
            }

            // The opponent spinner shown below stays on until OnBattleJoinedRoom hides it.
            PhotonClient.PhotonClientApi.QuickBattle();

            BetView.SetActive(false);
            SearchingView.SetActive(true);
            LoadingbarOpponent.SetActive(true);
        }

        /// <summary>
        /// Switches between the normal (0), advance (1) and revenge (2) tabs; any other value only
        /// clears the selection. The marker is hidden and find disabled in every case, so a bet
        /// from the old tab cannot be used by accident.
        /// </summary>
        public void OnSwapBetTypeView(int _betType)
        {
            AudioManager.instance.ClickEffect();
            btnFindMatch.interactable = false;
            selectedBetObj.gameObject.SetActive(false);
            switch (_betType)
            {
                //Normal bet.
                case 0:
                    btnTypeBetNormal.sprite = selectSprite;
                    btnTypeBetAdvance.sprite = unselectSprite;
                    btnTabRevenge.sprite = unselectSprite;

                    TypeBetNormalView.SetActive(true);
                    TypeBetAdvanceView.SetActive(false);
                    RevengeView.SetActive(false);
                    btnFindMatch.gameObject.SetActive(true);
                    break;
                //Advance bet.
                case 1:
                    btnTypeBetNormal.sprite = unselectSprite;
                    btnTypeBetAdvance.sprite = selectSprite;
                    btnTabRevenge.sprite = unselectSprite;

                    TypeBetNormalView.SetActive(false);
                    TypeBetAdvanceView.SetActive(true);
                    RevengeView.SetActive(false);
                    btnFindMatch.gameObject.SetActive(true);
                    break;
                case 2:
                    btnTypeBetNormal.sprite = unselectSprite;
                    btnTypeBetAdvance.sprite = unselectSprite;
                    btnTabRevenge.sprite = selectSprite;

                    TypeBetNormalView.SetActive(false);
                    TypeBetAdvanceView.SetActive(false);
                    RevengeView.SetActive(true);
                    // Revenge matches start from the row buttons, so the find button is hidden on
                    // this tab.
                    btnFindMatch.gameObject.SetActive(false);
                    // Asks for presence of the revenge ids; the reply arrives in
                    // OnFriendListUpdate, which updates, sorts and draws the list.
                    PhotonClient.PhotonClientApi.FindFriends(ApiManager.Instance.getListIDRevenge());
                    break;
            }
        }

        /// <summary>
        /// Records the picked bet and moves the marker to the button's world position; the balance
        /// is checked later in FindMatchOnClick.
        /// </summary>
        private void OnSelectBetPvP(int _BetType, int _goldsValue, int _gemsValue, Vector3 _anchoredPos)
        {
            AudioManager.instance.ClickEffect();
            selectedBetObj.gameObject.SetActive(true);
            selectedBetObj.position = _anchoredPos;
            BetType = _BetType;
            GoldsBetValue = _goldsValue;
            GemsBetValue = _gemsValue;
        }

        /// <summary>
        /// Labels and wires six normal and six advance buttons, so each container needs at least
        /// six children whose first child holds a Text. RemoveAllListeners keeps repeated calls
        /// from stacking handlers.
        /// </summary>
        void SetOnClickForButtonBet()
        {
            btnNormalBets = new Button[constantAdvanceBetValue.Length];
            for (int i = 0; i < constantAdvanceBetValue.Length; i++)
            {
                btnNormalBets[i] = containButtonNormalBet.GetChild(i).GetComponent<Button>();
                btnNormalBets[i].transform.GetChild(0).GetComponent<Text>().SetString(constantNormalBetValue[i].ToString());
            }
            btnAdvanceBets = new Button[constantAdvanceBetValue.Length];
            for (int i = 0; i < constantAdvanceBetValue.Length; i++)
            {
                btnAdvanceBets[i] = containButtonAdvanceBet.GetChild(i).GetComponent<Button>();
                btnAdvanceBets[i].transform.GetChild(0).GetComponent<Text>().SetString(constantAdvanceBetValue[i].ToString());
            }

            //Add event click for each button
            for (int i = 0; i < constantAdvanceBetValue.Length; i++)
            {
                // Copying i into a local gives each lambda its own index; capturing i itself would
                // leave every handler with the value after the loop ends.
                int index = i;
                btnNormalBets[index].onClick.RemoveAllListeners();
                btnNormalBets[index].onClick.AddListener(()
                    => {
                        btnFindMatch.interactable = true;
                        OnSelectBetPvP(100, constantNormalBetValue[index]
                            , 0, btnNormalBets[index].transform.position);
                    });
            }

            for (int j = 0; j < btnAdvanceBets.Length; j++)
            {
                int indexAd = j;
                // Advance indices 0 to 2 are gold stakes of type 100, e.g. index 1 stakes 15000
                // gold; indices 3 to 5 are gem stakes of type 101, e.g. index 4 stakes 200 gems.
                if (indexAd < 3)
                {
                    btnAdvanceBets[indexAd].onClick.RemoveAllListeners();
                    btnAdvanceBets[indexAd].onClick.AddListener(()
                        => {
                            btnFindMatch.interactable = true;
                            OnSelectBetPvP(100,constantAdvanceBetValue[indexAd]
                                , 0, btnAdvanceBets[indexAd].transform.position);
                        });
                }
                else
                {
                    btnAdvanceBets[indexAd].onClick.RemoveAllListeners();
                    btnAdvanceBets[indexAd].onClick.AddListener(()
                        => {
                            btnFindMatch.interactable = true;
                            OnSelectBetPvP(101, 0
                                , constantAdvanceBetValue[indexAd], btnAdvanceBets[indexAd].transform.position);
                        });
                }
            }
        }

        /// <summary>
        /// Cancels a quick search: clears GotInvite, returns to the bet view and leaves the server
        /// game. Unlike OnLeaveRoom it neither stops coroutines nor resets the searching view text.
        /// </summary>
        public void CancelSearching()
        {
            VELDANIAPlayer.PlayerData.GotInvite = false;
            AudioManager.instance.ClickEffect();
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);

            BetView.SetActive(true);
            SearchingView.SetActive(false);

            //Photon
            PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
        }

        /// <summary>
        /// Full reset used when a room ends, fails or the app pauses. StopAllCoroutines ends both
        /// the start countdown and the invitation timer before the server game is left and every
        /// overlay and view returns to the bet state.
        /// </summary>
        public void OnLeaveRoom()
        {
            StopAllCoroutines();
            VELDANIAPlayer.PlayerData.GotInvite = false;

            PhotonClient.PhotonClientApi.LeaveGameOnGameServer();
            StaticFuntion._instance.BlackPanel.SetActive(false);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(false);

            ResetUISearchingView();

            BetView.SetActive(true);
            SearchingView.SetActive(false);
            if (DialogInvitation.activeSelf)
            {
                DialogInvitation.SetActive(false);
            }
        }

        /// <summary>
        /// The stake comes from the opponent's Battle data; if the player holds less gold or gems
        /// than that, the invitation is declined and the matching shop dialog opens.
        /// </summary>
        public void AcceptInvitation(string _room)
        {
            AudioManager.instance.ClickEffect();

            //Check gold or gems.
            if (VELDANIAPlayer.Opponent.Battle.golds > PlayerPrefs.GetInt("gold"))
            {
                DeclineInvitation();
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            if (VELDANIAPlayer.Opponent.Battle.gems > PlayerPrefs.GetInt("gem"))
            {
                DeclineInvitation();
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }

            // Set before joining, as FindMatchOnClick does before QuickBattle.
            VELDANIAPlayer.PlayerData.GotInvite = true;

            DialogInvitation.SetActive(false);
            // Other dialogs close and the PvP panel opens because the invitation can arrive on any
            // screen, and OnBattleJoinedRoom only acts while that panel is active.
            ClickEvents._instance.HideAllDialog(); //PVP
            ClickEvents._instance.PlayModeClickEvent("pvp");
            BetView.SetActive(false);
            SearchingView.SetActive(true);

            ClickEvents._instance.firstRecharge.SetActive(false);
            ClickEvents._instance.RewardfirstRecharge.SetActive(false);

            if (BlackFridayEvent.instance.dialog_BlackFriday.activeSelf)
            {
                BlackFridayEvent.instance.dialog_BlackFriday.SetActive(false);
            }

            for (int i = 0; i < BlackFridayEvent.instance.dialog_Reward.Length; i++)
            {
                BlackFridayEvent.instance.dialog_Reward[i].SetActive(false);
            }

            // A successful join continues in OnBattleJoinedRoom; a failed one is handled in
            // OnBattleJoinedRoomFailed.
            PhotonClient.PhotonClientApi.JoinGameOnGameServer(_room);
        }

        /// <summary>
        /// Adds or removes the inviter to match the toggle; the Contains checks keep duplicates out
        /// of ignoredList.
        /// </summary>
        public void OnToggleBlockInvitationChange(Toggle m_toggle, string  _playerId)
        {
            AudioManager.instance.ClickEffect();
            if (m_toggle.isOn)
            {
                if (!ignoredList.Contains(_playerId))
                {
                    ignoredList.Add(_playerId);
                }
            }
            else
            {
                if (ignoredList.Contains(_playerId))
                {
                    ignoredList.Remove(_playerId);
                }
            }
        }

        /// <summary>
        /// Reached from the decline button, the 30-second timeout and AcceptInvitation when funds
        /// are short. It clears GotInvite and stops the timer if one was started.
        /// </summary>
        public void DeclineInvitation()
        {
            AudioManager.instance.ClickEffect();
            VELDANIAPlayer.PlayerData.GotInvite = false;

            if (coroutineWaitInvitation != null)
            {
                StopCoroutine(coroutineWaitInvitation);
            }
            this.DialogInvitation.SetActive(false);
        }

        /// <summary>
        /// Each loop waits 0.5 s, shows the number, decrements and waits 0.5 s again, so starting
        /// at 5 shows 5, 4, 3, 2, 1 for about a second each and finishes after about 5 s. The
        /// cancel button is hidden for this whole stretch.
        /// </summary>
        IEnumerator delayLoadScenePvP()
        {
            YieldInstruction delay = new WaitForSeconds(0.5f);
            int waitTime = 5;
            btnCancelSeach.SetActive(false);
            txtNotifySearching.gameObject.SetActive(true);
            txtNotifySearching.SetString(string.Format(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_delay_start"), waitTime));
            while (waitTime > 0)
            {
                yield return delay;
                txtNotifySearching.SetString(string.Format(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_delay_start"), waitTime));
                waitTime--;
                yield return delay;
            }
            // Callbacks are removed before the scene load so no lobby handler runs meanwhile. The
            // stake is then deducted by passing negative amounts, e.g. golds 2000 and gems 0
            // removes 2000 gold and no gems.
            PhotonClient.PhotonClientApi.RemoveCallbackTarget(this);
            StaticFuntion.SetGold(-VELDANIAPlayer.PlayerData.Battle.golds);
            StaticFuntion.SetGem(-VELDANIAPlayer.PlayerData.Battle.gems);
            ResetSelectShip();
            StaticVariable.playmode = PlayMode.PVP_MODE;
            SelectedLevelManager.instance.LoadPvP();
        }

        /// <summary>
        /// Same one-second step as delayLoadScenePvP but from 30, so an unanswered invitation is
        /// declined after about 30 s; DeclineInvitation or OnLeaveRoom can end it sooner.
        /// </summary>
        IEnumerator timeToWaitInvitation(bool isInvite = true)
        {
            YieldInstruction delay = new WaitForSeconds(0.5f);
            int waitTime = 30;
            txtCountDown.SetString(string.Format("..{0}s", waitTime));
            while (waitTime > 0)
            {
                yield return delay;
                txtCountDown.SetString(string.Format("..{0}s", waitTime));
                waitTime--;
                yield return delay;
            }
            DeclineInvitation();
        }

        /// <summary>
        /// Shows the overlay with a localized reason; used right after OnLeaveRoom when the
        /// opponent left or the join failed.
        /// </summary>
        void ShowDialogRequestCanceled(String titleValue)
        {
            txt_TitleRequestFailed.SetString(titleValue);
            m_dialog_overlap_request.SetActive(true);
        }

        /// <summary>
        /// Returns the searching view to its blank state: "_" placeholders, default opponent
        /// avatar, countdown hidden and cancel shown.
        /// </summary>
        void ResetUISearchingView()
        {
            txtNotifySearching.gameObject.SetActive(false);
            btnCancelSeach.SetActive(true);
            imgOpponentAvatar.sprite = defaultAvatarSprite;
            txtBetAmount.SetString("_");
            txtOpponentName.SetString("_");
        }
        #region Interface implementation.
        public void OnBattleReplay()
        {
        }

        public void OnBattleUpdatedData()
        {
            Debug.Log("OnBattleUpdatedData");
        }

        //Nhận được lời mời chơi PVP.
        public void OnBattleGotInvitation()
        {
            // An invitation is dropped without reply when invitations are hidden globally, a
            // dialog is already open, its game type is 103, or the inviter is in ignoredList.
            if (StaticVariable.isHideDialogInvite)
            {
                return;
            }
            if (this.DialogInvitation.activeSelf)
            {
                return;
            }
            if (VELDANIAPlayer.Opponent.Battle.gameType == 103)
            {
                return;
            }
            if (!ignoredList.Contains(VELDANIAPlayer.Opponent.PlayerId))
            {
                // Listeners are cleared first so each shown invitation has exactly one accept
                // handler and one toggle handler.
                btnAcceptInvitation.onClick.RemoveAllListeners();
                toggleBlockInvitation.onValueChanged.RemoveAllListeners();

                btnAcceptInvitation.onClick.AddListener(()
                    => { AcceptInvitation(VELDANIAPlayer.Opponent.Battle.Room); });
                toggleBlockInvitation.onValueChanged.AddListener((a)
                    => { OnToggleBlockInvitationChange(toggleBlockInvitation, VELDANIAPlayer.Opponent.PlayerId); });
                if (ignoredList.Contains(VELDANIAPlayer.Opponent.PlayerId))
                {
                    toggleBlockInvitation.isOn = true;
                }
                else
                {
                    toggleBlockInvitation.isOn = false;
                }
                //Hiển thị Dialog mời chơi.
                if (VELDANIAPlayer.Opponent.Battle.golds > 0)//Bet gold
                {
                    txtInvitBetAmount.SetString(VELDANIAPlayer.Opponent.Battle.golds.ToString());
                    imgInvitBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGold;
                } else//Bet gems
                {
                    txtInvitBetAmount.SetString(VELDANIAPlayer.Opponent.Battle.gems.ToString());
                    imgInvitBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGem;
                }
                txtInvitOpponentNameHeader.SetString(VELDANIAPlayer.Opponent.Nick);
                SetInfoPlayer(txtInvitPlayerName, imgInvitPlayerAvatar);
                SetInfoOppnent(txtInvitOpponentName, imgInvitOpponentAvatar, VELDANIAPlayer.Opponent.Nick, VELDANIAPlayer.Opponent.AvatarId, VELDANIAPlayer.Opponent.AvatarUrl);
                this.DialogInvitation.SetActive(true);
                // Kept so DeclineInvitation can stop this timer; if the player does nothing, the
                // timer itself declines after about 30 s.
                coroutineWaitInvitation = StartCoroutine(timeToWaitInvitation());
            }
        }

        public void OnBattleCreatedRoomFailed(short returnCode, string message)
        {
        }

        //Đối thủ accept mời chơi hoặc đến lượt bạn chơi.
        public void OnBattleJoinedRoom()
        {
            // Ignored unless the PVP panel is open; AcceptInvitation opens it before joining, so
            // accepted invitations get past this check.
            if (!ClickEvents._instance.PVP.activeSelf)
            {
                return;
            }
            VELDANIAPlayer _opponent = VELDANIAPlayer.Opponent;
            Debug.Log("OnJoinedRoom: " + _opponent.Nick);
            LoadingbarOpponent.SetActive(false);
            SetInfoOppnent(txtOpponentName, imgOpponentAvatar, _opponent.Nick, _opponent.AvatarId, _opponent.AvatarUrl);

            //Type of bet
            if (_opponent.Battle.golds > 0)
            {
                // The stake shown is the opponent's: the gold amount when golds is above zero,
                // otherwise the gem amount.
                txtBetAmount.SetString(_opponent.Battle.golds.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGold;
            }
            else
            {
                txtBetAmount.SetString(_opponent.Battle.gems.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGem;
            }

            // The local level and difficulty are copied into the static fields that the PvP scene
            // reads.
            StaticVariable.LVL_PVP = VELDANIAPlayer.PlayerData.Battle.level;
            StaticVariable.Choose_difficultly = VELDANIAPlayer.PlayerData.Battle.levelDifficult;
            StaticFuntion._instance.BlackPanel.SetActive(true);
            StaticFuntion._instance.BlackPanelGameMode.SetActive(true);
            // Starts the countdown that deducts the stake and loads the scene.
            StartCoroutine(delayLoadScenePvP());
        }

        public void OnBattleLoading(int percent)
        {
        }

        //Thông báo đã kết nối với server.
        public void OnConnected()
        {
            if (!ClickEvents._instance.PVP.activeSelf)
            {
                return;
            }
            // Swaps the loading bar for the bet view only while the PVP panel is open; a
            // connection made on another screen changes nothing here.
            Loadingbar.SetActive(false);
            BetView.SetActive(true);
            Debug.Log("Connected to Server");
        }

        public void OnJoinedLobby()
        {
            // Presence is requested only for a non-empty revenge list, and the reply goes to
            // OnFriendListUpdate.
            var listRevengeId = ApiManager.Instance.getListIDRevenge();
            if(listRevengeId != null && listRevengeId.Length > 0)
            {
                PhotonClient.PhotonClientApi.FindFriends(listRevengeId);
            }
        }

        public void OnBattleFinished()
        {
        }

        public void OnWillStartBattle()
        {
        }

        public void OnReceiveArenaInfo()
        {
        }
        public void OnPlayerLeftRoom()
        {
            if (!ClickEvents._instance.PVP.activeSelf)
            {
                return;
            }
            // The opponent leaving resets everything to the bet view, then the cancelled-request
            // message is shown.
            OnLeaveRoom();
            ShowDialogRequestCanceled(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_this_request_cancel"));
        }

        public void OnBattleJoinedRoomFailed()
        {
            if (!ClickEvents._instance.PVP.activeSelf)
            {
                return;
            }
            OnLeaveRoom();
            // Same reset as a left room, followed by the message for a join that failed.
            ShowDialogRequestCanceled(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_another_accept"));
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Pausing the app leaves any room and resets the lobby; resuming does nothing.
            if (pauseStatus)
                OnLeaveRoom();
            else
            {
                return;
            }
        }

        /// <summary>
        /// Fills the revenge scroll view. The row container is the first child of the view's first
        /// child, and its child at index 3 is the template that clones copy. Clones are added only
        /// until the child count reaches the list size, and the first listRevengeSize rows are
        /// activated.
        /// </summary>
        void setListRevengeUI(List<PlayerPVPData> listRevenge, Transform ScrollViewUI)
        {
            int listRevengeSize = listRevenge.Count;

            Transform containItem = ScrollViewUI.GetChild(0).GetChild(0);

            GameObject itemTemplate = ScrollViewUI.GetChild(0).GetChild(0).GetChild(3).gameObject;

            for (int i1 = containItem.childCount; i1 < listRevengeSize; i1++)
            {
                GameObject intantItem = UnityEngine.Object.Instantiate(itemTemplate);
                intantItem.transform.parent = containItem;
                intantItem.transform.localScale = Vector3.one;
            }
            for (int i = 0; i < listRevengeSize; i++)
            {
                if (!containItem.GetChild(i).gameObject.activeSelf)
                {
                    containItem.GetChild(i).gameObject.SetActive(true);
                }
            }
            // set height containItem custom by count item
            var heightSingleItem = itemTemplate.GetComponent<RectTransform>().rect.height;
            var heightSpacing = containItem.GetComponent<VerticalLayoutGroup>().spacing;
            RectTransform oldRectTransform = containItem.GetComponent<RectTransform>();
            // The height leaves room for one extra row: 4 rows of height 100 with spacing 10 give
            // (4 + 1) * 110 = 550.
            containItem.GetComponent<RectTransform>().sizeDelta = new Vector2(oldRectTransform.sizeDelta.x, (listRevengeSize + 1) * (heightSingleItem + heightSpacing));

            for (int i = 0; i < listRevengeSize; i++)
            {
                var currentTransform = ScrollViewUI.GetChild(0).GetChild(0).GetChild(i);
                // Rows are filled in list order, so the sort in OnFriendListUpdate decides the
                // on-screen order.
                SetItemRevengeToUI(listRevenge[i], currentTransform);
            }
        }
        void SetItemRevengeToUI(PlayerPVPData current_player, Transform current_Transform)
        {
            // Row layout by child index: 0 avatar, 1 name, 2 stake group (1 value, 2 icon), 4
            // revenge button holder with the button at its child 1, 5 offline label, 6 busy label.
            Button m_btn_Revenge = current_Transform.GetChild(4).GetChild(1).GetComponent<Button>();
            Button m_btn_FakeClick = current_Transform.GetComponent<Button>();
            Text m_txt_player_name = current_Transform.GetChild(1).GetComponent<Text>();
            Image m_img_player_avatar = current_Transform.GetChild(0).GetComponent<Image>();
            Text m_txt_rank_value = current_Transform.GetChild(2).GetChild(1).GetComponent<Text>();
            Image m_img_rank_asset = current_Transform.GetChild(2).GetChild(2).GetComponent<Image>();
            GameObject m_objButtonRevenge = current_Transform.GetChild(4).gameObject;
            GameObject m_textOffline = current_Transform.GetChild(5).gameObject;
            GameObject m_textPlaying = current_Transform.GetChild(6).gameObject;

            Text m_textLose = null;
            m_textLose.SetText(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_lose"), current_Transform, "txtLose");
            Text m_textRevenge = null;
            m_textRevenge.SetText(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_revenge_button"), current_Transform, "txtRevenge");
            Text m_textOffline2 = null;
            m_textRevenge.SetText(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_offline"), current_Transform, "txtOffline");
            Text m_textPlaying2 = null;
            m_textRevenge.SetText(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_busy"), current_Transform, "txtPlaying");

            // SHOW CONTENT
            if (current_player == null)
            {
                // A null entry leaves the row's data as it was after the labels above are set.
                return;
            }

            // A Button is added when the prefab has none, so the revenge handler below has a
            // target.
            if (m_btn_Revenge == null)
            {
                m_btn_Revenge = current_Transform.GetChild(4).GetChild(1).gameObject.AddComponent<Button>();
            }
            // Rows are reused across refreshes, so old handlers are cleared; otherwise a click
            // would also start matches against earlier occupants of the row.
            m_btn_Revenge.onClick.RemoveAllListeners();
            m_btn_Revenge.onClick.AddListener(()
                => { OnClickRevengeOpponent(current_player); });

            if (m_btn_FakeClick == null)
            {
                m_btn_FakeClick = current_Transform.gameObject.AddComponent<Button>();
            }

            m_txt_player_name.SetString(current_player.player_name);
            // Avatar id -1 means a URL avatar: the image itself is passed to GetSpriteFromURL2 and
            // the callback does nothing, while an empty URL falls back to GetAvatar(-1).
            if (current_player.avatar_id != -1)
            {
                m_img_player_avatar.sprite = ProfileManager.instance.GetAvatar(current_player.avatar_id);
            }
            else
            {
                if (!string.IsNullOrEmpty(current_player.avatar_url))
                {
                    ApiManager.Instance.GetSpriteFromURL2(m_img_player_avatar, current_player.avatar_url, result =>
                    {
                        return;
                    });
                }
                else
                {
                    m_img_player_avatar.sprite = ProfileManager.instance.GetAvatar(current_player.avatar_id);
                }
            }

            // Shows the amount lost, e.g. golds_lose 5000 gives "-5000" with the gold icon. When
            // both amounts are above zero the gem block runs last and wins, and with both at zero
            // the text keeps its previous value.
            if (current_player.golds_lose > 0)
            {
                m_txt_rank_value.SetString(string.Format("-{0}", current_player.golds_lose));
                m_img_rank_asset.sprite = StaticFuntion._instance.sprite_iconGold;

            }

            if (current_player.gems_lose > 0)
            {

                m_txt_rank_value.SetString(string.Format("-{0}", current_player.gems_lose));
                m_img_rank_asset.sprite = StaticFuntion._instance.sprite_iconGem;

            }
            // A state of 2 shows the revenge button, 0 shows the offline label and 1 shows the
            // busy label. Other values leave the row as it was.
            if (current_player.state == 2)
            {
                m_objButtonRevenge.SetActive(true);
                m_textOffline.SetActive(false);
                m_textPlaying.SetActive(false);
            }
            else if (current_player.state == 0)
            {
                m_objButtonRevenge.SetActive(false);
                m_textOffline.SetActive(true);
                m_textPlaying.SetActive(false);
            }
            else if (current_player.state == 1)
            {

                m_objButtonRevenge.SetActive(false);
                m_textOffline.SetActive(false);
                m_textPlaying.SetActive(true);
            }

        }
        /// <summary>
        /// For each online id, moves the row at the matching list index to the top of the container
        /// three levels under RevengeView's first child.
        /// </summary>
        void sortListRevenge(string[] listPlayerOnline)
        {
            var listRevenge = ApiManager.Instance.LoadRevengeData().listRevenge;

            for (int i = 0; i < listPlayerOnline.Length; i++)
            {
                for (int j = 0; j < listRevenge.Count; j++)
                {
                    if (listPlayerOnline[i].Equals(listRevenge[j].player_id))
                    {
                        RevengeView.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(j).SetSiblingIndex(0);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a revenge match with the amount lost to that opponent as the stake. Balances come
        /// from StaticFuntion.GetGold and GetGem, and an amount of zero skips its check.
        /// </summary>
        public void OnClickRevengeOpponent(PlayerPVPData oppData)
        {
            Debug.Log("onclickRevenge");

            //if PVP gold 
            if (oppData.golds_lose > 0 && StaticFuntion.GetGold() < oppData.golds_lose)
            {
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            //if PVP gem
            if (oppData.gems_lose > 0 && StaticFuntion.GetGem() < oppData.gems_lose)
            {
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }

            // The player records are reset only after the checks pass, so a failed check leaves
            // them untouched.
            VELDANIAPlayer.Reset(VELDANIAPlayer.PlayerData);
            VELDANIAPlayer.Reset(VELDANIAPlayer.Opponent);

            if (oppData.golds_lose > 0)
            {
                txtBetAmount.SetString(oppData.golds_lose.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGold;
            }
            else
            {
                txtBetAmount.SetString(oppData.gems_lose.ToString());
                imgBetMoneyType.sprite = StaticFuntion._instance.sprite_iconGem;
            }

            VELDANIAPlayer.PlayerData.Battle.golds = oppData.golds_lose;
            VELDANIAPlayer.PlayerData.Battle.gems = oppData.gems_lose;

            // create battle level random => opponent.
            VELDANIAPlayer.PlayerData.Battle.level = rand.Next(5, 53);
            // The level is 5 to 52 and the difficulty 0, 1 or 2; unlike FindMatchOnClick, no range
            // fallback follows these draws.
            VELDANIAPlayer.PlayerData.Battle.levelDifficult = rand.Next(0, 3);
            // Type 102 marks a revenge game.
            VELDANIAPlayer.PlayerData.Battle.gameType = 102;
            BetView.SetActive(false);
            SearchingView.SetActive(true);
            LoadingbarOpponent.SetActive(true);
            StaticFuntion._instance.BlackPanel.SetActive(true);
            // Creates a game aimed at the opponent's player id.
            PhotonClient.PhotonClientApi.CreateGameOnGameServer(oppData.player_id);
        
        }

        /// <summary>
        /// Shows the loading marker while the server profile is fetched; ShowInfoOppent hides it.
        /// </summary>
        public void OnClickShowInfo(string oppID)
        {
            if(loadingRevengeInfo == null)
            {
                loadingRevengeInfo = TransformUtils.GetGameObjectRecursive(RevengeView.transform, "loadingRevengeInfo");
            }
            loadingRevengeInfo.SetActive(true);
            ApiManager.Instance.GetPlayerInfo(oppID, ShowInfoOppent);
        }
        void ShowInfoOppent(int i, PlayerModel mymodel)
        {
            // The marker is hidden first so it also goes away when the request fails or returns no
            // model.
            loadingRevengeInfo.SetActive(false);

            if (i != 0 || mymodel == null)
            {
                return;
            }
            LeaderBoard.instance.SetData_2_UIPlayerInfo(mymodel);
        }

        /// <summary>
        /// Updates each revenge entry's state from the presence reply, then sorts and redraws;
        /// entries with no matching UserId keep their previous state.
        /// </summary>
        public void OnFriendListUpdate(List<FriendInfo> friendList)
        {
            var listRevenge =  ApiManager.Instance.LoadRevengeData().listRevenge;
            int j = 0;
            foreach (var item in listRevenge)
            {
                for (int i = j; i < friendList.Count; i++)
                {
                    // Sets the state from the presence data: 1 when in a room, 2 when online, and
                    // 0 otherwise.
                    if (item.player_id.Equals(friendList[i].UserId))
                    {
                        if (friendList[i].IsInRoom)
                        {
                            item.state = 1;
                        }
                        else if (friendList[i].IsOnline)
                        {
                            item.state = 2;
                        }
                        else
                        {
                            item.state = 0;
                        }

                        break;
                    }
                }
            }
            // Sorts by state descending, putting online (2) before in-room (1) before offline (0),
            // and equal states put the larger epochTime first; states 0, 2, 1 become 2, 1, 0.
            // List.Sort is not stable, so entries equal in both keys may swap places.
            listRevenge.Sort(delegate (PlayerPVPData p1, PlayerPVPData p2) {
                int cmpState = p2.state.CompareTo(p1.state);
                if (cmpState == 0)
                {
                    return p2.epochTime.CompareTo(p1.epochTime);
                }
                return cmpState;
            });
            setListRevengeUI(listRevenge, RevengeView.transform.GetChild(0));
        }

        public void OnConnectionNetwork(bool tillConnected)
        {

        }
        #endregion
    }
}
