/*
 * Drives the home-screen profile popups: the name editor, the avatar picker, the profile view with
 * its inventory counts and the ship-crafting popup. Awake caches every UI element by fixed child
 * indices, so the popup hierarchies must keep that exact order. Name and avatar edits are first
 * written to PlayerPrefs, then the whole profile is resubmitted through ApiManager.DoLogin, and
 * SubmitDone closes whichever popup is open and refreshes the view. Ship crafting is a two-step
 * flow: ShowPopupCraftShip remembers the chosen ship index, and CraftShip later acts on that
 * index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using DataXMl;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using Firebase.Database;
using VELDANIA;
using VELDANIA.Common.Utils;
using VELDANIA.Ship;
using VELDANIA.Key;
using VELDANIA.UIHome;

public class ProfileManager : Singleton<ProfileManager>, Assets.Scripts.Database.Model.IDevice
{
    public GameObject PopupUpdateInfo;
    public GameObject PopupProfile;

    [SerializeField] GameObject MapCanvas;
    [SerializeField] GameObject PopupChangeAvatar;

    private GameObject loadingProgress;
    private GameObject loadingProgressAvatar;
    private GameObject imgSelectedAvatar;
    private Button btnOk;
    private InputField inputPlayerName;
    private Text txtDisplayName;
    private Text txtAmountStart;
    private Text txtScoreCampain;
    private Text txtScoreEndless;
    private Text txtScoreBossMode;
    private Text[ ] txtAmountItems;
    private GameObject[ ] itemPanels;
    private Image imgAvatar;

    /// <summary>
    /// Shown in the craft popup: the first text while the ship can still be crafted, the second
    /// once the ship's upgrade status flag in PlayerPrefs is set.
    /// </summary>
    private const string description_craftShip_1 = "COLLECT SHIP CARDS TO CRAFT YOUR SHIPS";
    private const string description_craftShip_2 = "YOU HAVE ALREADY GOT THIS SHIP";

    private Transform[ ] avatarCollections;
    private GridLayoutGroup grid_layout_inventory;
    private Text titleProfile;
    private Text titleInventory;
    private Text titleSelectAvatar;
    private Text titleUpdateInfo;
    private Text txtRequireCharacters;
    /// <summary>
    /// Number of inventory slots read from the grid by child index. It also bounds the
    /// GetAmountItems lookups, so the grid needs at least this many children.
    /// </summary>
    public const int maxItems = 20;
    /// <summary>
    /// Number of avatar choices read by child index from the avatar popup. These indices are the
    /// values stored as the avatar id.
    /// </summary>
    public const int maxAvatar = 9;
    private int avatar_id = 1;


    //popup craft
    public GameObject PopupCraftShip;
    public GameObject PopupReward;
    private Image image_ShipCraft;
    private Image image_CardShip;
    private Image image_ShipReward;
    private Text txt_titleCraftShip;
    private Text txt_desCraftShip;
    private Text txt_totalCard;
    private Transform Card_Process;
    private Button bt_Craft;
    private GameObject btnChangeName;
    private GameObject btn_changeAvatar;

    /// <summary>
    /// The base Awake runs before any UI lookup. The card-key copy then runs once per install,
    /// before any profile content reads the newer keys.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        GetUIComponnent();
        ChangePrefCardShip();
    }

    protected override void OnDestroy() {
        base.OnDestroy();

    }

   
    /// <summary>
    /// Runs once, guarded by a flag key. It copies three older card-count keys into the newer
    /// per-ship keys. Setting the flag first means a later call never overwrites counts earned
    /// after the copy.
    /// </summary>
    private void ChangePrefCardShip()
    {
        string keyChangeCardMainship = "changeKeyCardMainship";
        if (!PlayerPrefs.HasKey(keyChangeCardMainship))
        {
            var keyCardMainship3 = "ticket_hawk";
            var keyCardMainship4 = "ticket_tanker";
            var keyCardMainship6 = "ticket_kame";
            PlayerPrefs.SetInt(keyChangeCardMainship, 1);
            PlayerPrefs.SetInt("cardmainship2", PlayerPrefs.GetInt(keyCardMainship3));
            PlayerPrefs.SetInt("cardmainship3", PlayerPrefs.GetInt(keyCardMainship4));
            PlayerPrefs.SetInt("cardmainship4", PlayerPrefs.GetInt(keyCardMainship6));
        }
    }
    /// <summary>
    /// Caches references by walking fixed child indices, so a reordered child in any popup breaks
    /// these lookups or returns the wrong component.
    /// </summary>
    private void GetUIComponnent()
    {
        txtAmountItems = new Text[ maxItems ];
        itemPanels = new GameObject[ maxItems ];
        avatarCollections = new Transform[ maxAvatar ];
        btnOk = PopupUpdateInfo.transform.GetChild(1).GetChild(1).GetComponent<Button>();
        inputPlayerName = PopupUpdateInfo.transform.GetChild(1).GetChild(3).GetComponent<InputField>();
        loadingProgress = PopupUpdateInfo.transform.GetChild(1).GetChild(6).gameObject;
        txtDisplayName = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
        txtAmountStart = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
        txtScoreCampain = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
        txtScoreEndless = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();
        txtScoreBossMode = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>();
        imgAvatar = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        loadingProgressAvatar = PopupChangeAvatar.transform.GetChild(0).GetChild(3).gameObject;
        imgSelectedAvatar = PopupChangeAvatar.transform.GetChild(0).GetChild(4).gameObject;
        grid_layout_inventory = TransformUtils.GetTransformRecursive(PopupProfile.transform, "ContainInventory").GetComponent<GridLayoutGroup>();

        SetLocalizeString();

        #region check aspect ratio
        // Scales the inventory cells with the screen aspect, using 0.5625 (a 9:16 portrait screen)
        // as the base. At that aspect a cell is 236.25 units; at 0.75 it becomes 236.25 * 0.75 /
        // 0.5625 = 315.
        float initsize = 236.25f;

        float size = initsize * (Camera.main.aspect / 0.5625f);

        grid_layout_inventory.cellSize = new Vector2(size, size);

        #endregion
        // Each inventory slot's third child holds its count text, and the slot itself is kept so
        // it can be shown or hidden.
        for (int i = 0; i < maxItems; i++)
        {
            txtAmountItems[ i ] = grid_layout_inventory.transform.GetChild(i).GetChild(2).GetComponent<Text>();
            itemPanels[ i ] = grid_layout_inventory.transform.GetChild(i).gameObject;
        }
        Debug.Log(txtAmountItems[ 0 ].name);
        for (int i = 0; i < maxAvatar; i++)
        {
            avatarCollections[ i ] = PopupChangeAvatar.transform.GetChild(0).GetChild(1).GetChild(i);
        }
        // Names are capped at 25 characters and must have at least 6 (see OnInputFieldChange).
        // Every typed character passes through MyValidate.
        inputPlayerName.characterLimit = 25;
        inputPlayerName.onValidateInput += delegate (string input, int charIndex, char addedChar)
        {
            return MyValidate(addedChar);
        };
        inputPlayerName.onValueChanged.AddListener(delegate (string a)
        {OnInputFieldChange(); });

        #region popup crafting
        // Craft and reward popup lookups. The reward popup's claim-button label is localized here
        // once, because it never changes.
        image_ShipCraft = PopupCraftShip.transform.GetChild(1).GetChild(5).GetComponent<Image>();
        image_CardShip = PopupCraftShip.transform.GetChild(1).GetChild(4).GetComponent<Image>();
        image_ShipReward = PopupReward.transform.GetChild(1).GetChild(1).GetComponent<Image>();

        txt_titleCraftShip = PopupCraftShip.transform.GetChild(1).GetChild(1).GetComponent<Text>();
        txt_desCraftShip = PopupCraftShip.transform.GetChild(1).GetChild(2).GetComponent<Text>();


        txt_totalCard = PopupCraftShip.transform.GetChild(1).GetChild(6).GetChild(2).GetComponent<Text>();

        Card_Process = PopupCraftShip.transform.GetChild(1).GetChild(6).GetChild(1);

        bt_Craft = PopupCraftShip.transform.GetChild(1).GetChild(8).GetComponent<Button>();

        var txt_btcraft = PopupReward.transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>();
        LocalizeString.SetLocalizeStringByKey("home_claim", txt_btcraft);
        #endregion
        btnChangeName = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(2).gameObject;
        btn_changeAvatar = PopupProfile.transform.GetChild(1).GetChild(0).GetChild(3).gameObject;
    }
    /// <summary>
    /// Lets through letters A–Z in either case, digits and a space. Any other character becomes
    /// '\0', and Unity's InputField drops a character when the validator returns '\0'. For example,
    /// '_' is rejected and '7' is kept.
    /// </summary>
    char MyValidate(char chr)
    {
        if (chr == ' ') { return chr;}
        else if ( (chr < 'a' || chr > 'z') && (chr < 'A' || chr > 'Z'))
        {
            if (chr < '0' || chr > '9')
            {
                chr = '\0';
            }
        } 
        return chr;
    }
    /// <summary>
    /// Finds the static titles of the three popups by child index and fills them from localization
    /// keys, once at startup.
    /// </summary>
    private void SetLocalizeString()
    {
        titleUpdateInfo = PopupUpdateInfo.transform.GetChild(1).GetChild(2).GetComponent<Text>();
        txtRequireCharacters = PopupUpdateInfo.transform.GetChild(1).GetChild(5).GetComponent<Text>();
        titleSelectAvatar = PopupChangeAvatar.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        titleProfile = PopupProfile.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        titleInventory = PopupProfile.transform.GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();

        LocalizeString.SetLocalizeStringByKey("u_update_info", titleUpdateInfo);
        LocalizeString.SetLocalizeStringByKey("u_required", txtRequireCharacters);
        LocalizeString.SetLocalizeStringByKey("u_select_avatar", titleSelectAvatar);
        LocalizeString.SetLocalizeStringByKey("u_profile", titleProfile);
        LocalizeString.SetLocalizeStringByKey("u_inventory", titleInventory);

        txtRequireCharacters.SetString(string.Format("{0}", txtRequireCharacters.text));
    }

    //PopupUpdateInfo
    public void OnInputFieldChange()
    {
        if (inputPlayerName.text.Length >= 6)
        {
            if (!btnOk.interactable) btnOk.interactable = true;
        }
        else
        {
            if (btnOk.interactable) btnOk.interactable = false;
        }
    }

    /// <summary>
    /// Reports whether a display name was ever saved. When none was, it also opens the name popup
    /// in its fresh state (OK disabled, input editable, spinner hidden) before returning false.
    /// </summary>
    public bool HadProfileInfo()
    {
        if (!PlayerPrefs.HasKey("key_dev_display_name"))
        {
            btnOk.interactable = false;
            inputPlayerName.interactable = true;
            loadingProgress.SetActive(false);
            PopupUpdateInfo.SetActive(true);
            return false;
        }
        else
        {
            return true;
        }
    }

    //Popup Profile
    public void ShowProfile()
    {
        AudioManager.instance.ClickEffect();

        VELDANIA.App.PvP.PVPManager.Instance.OnLeaveRoom();
        if (!PlayerPrefs.HasKey("key_prefs_device_id"))
        {
            LoginManager.instance.loginPanel.SetActive(true);
            LoginManager.instance.isTryOpen = "profiles";
            return;
        }

        SetInfoProfileContent();
        PopupProfile.SetActive(true);
        MapCanvas.SetActive(false);

        // The name button is shown only for LoginType 0. Other login types keep the name they
        // already have.
        if (PlayerPrefs.GetInt("LoginType") != 0)
        {
            btnChangeName.SetActive(false);
        }
        else
        {
            btnChangeName.SetActive(true);
        }

        // The local values are drawn first, then the weekly endless and boss scores are filled in
        // when the server reply arrives.
        VELDANIA.Api.LeaderBoard.ApiManager.Instance.GetPlayerInfo(PlayerPrefs.GetString("key_prefs_device_id"), showMyInfo);
        FireBaseLogEvent.LogEventNoParameter("action_open_user_info ");
    }

    /// <summary>
    /// Only a status of 0 updates the weekly scores. Any other status leaves the previous text in
    /// place.
    /// </summary>
    private void showMyInfo(int status, PlayerModel mymodel)
    {
        if (status == 0)
        {
            txtScoreEndless.SetString(mymodel.endless_score_weekly.ToString());
            txtScoreBossMode.SetString(mymodel.boss_score_weekly.ToString());
        }
    }

    //Popup Profile
    public void ChangeName()
    {
        AudioManager.instance.ClickEffect();
        btnOk.interactable = false;
        inputPlayerName.interactable = true;
        inputPlayerName.placeholder.GetComponent<Text>().SetString(PlayerPrefs.GetString(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_DISPLAY_NAME, "VELDANIA Player"));
        PopupUpdateInfo.SetActive(true);
    }

    //Popup Profile
    public void ChangeAvatar()
    {
        // Avatars can be picked only with LoginType 0. Other login types use an avatar loaded from
        // a URL.
        if (PlayerPrefs.GetInt("LoginType") > 0)
            return;
        AudioManager.instance.ClickEffect();
        loadingProgressAvatar.SetActive(false);
        imgSelectedAvatar.transform.position = avatarCollections[ PlayerPrefs.GetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_AVATAR_ID, 1) ].position;
        PopupChangeAvatar.SetActive(true);
    }

    public void ClosePopupAvatar()
    {
        AudioManager.instance.ClickEffect();
        PopupChangeAvatar.SetActive(false);
    }

    /// <summary>
    /// The id is 1-based, but the stored avatar id is 0-based. Clicking id 3 moves the marker to
    /// collection child 2 and stores 2. The spinner stays over the choice until SubmitDone hides
    /// it.
    /// </summary>
    public void ItemAvatarCollectOnClick(int id)
    {
        AudioManager.instance.ClickEffect();
        imgSelectedAvatar.transform.position = avatarCollections[ id - 1 ].position;
        loadingProgressAvatar.transform.position = avatarCollections[ id - 1 ].position;
        loadingProgressAvatar.SetActive(true);
        PlayerPrefs.SetInt("key_dev_avatar_id", id-1);
        UpdateAvatar();
    }

    //Popup Profile
    public void CloseProfileContent()
    {
        AudioManager.instance.ClickEffect();
        PopupProfile.SetActive(false);
        MapCanvas.SetActive(true);
        StaticFuntion._instance.BlackPanel.SetActive(false);
    }

    //Popup update info
    public void ClosePopupUpdateInfo()
    {
        AudioManager.instance.ClickEffect();
        PopupUpdateInfo.SetActive(false);
        if (!PopupProfile.activeSelf)
        {
            MapCanvas.SetActive(true);
            StaticFuntion._instance.BlackPanel.SetActive(false);
        }
    }

    //Popup update info
    public void UpdateInfo_ProfileName()
    {
        //update ten vao serve
        AudioManager.instance.ClickEffect();
        loadingProgress.SetActive(true);
        btnOk.interactable = false;
        inputPlayerName.interactable = false;
        int score_camp = PlayerPrefs.GetInt("SCORE_CAMPAIGN");
        UpdateUserName(inputPlayerName.text);
        if (!PopupProfile.activeSelf)
        {
            FireBaseLogEvent.LogEventNoParameter("action_update_user_info");
        } 
    }

    /// <summary>
    /// Redraws name, stars, campaign score, avatar and inventory counts from stored values. It is
    /// called again after crafting and after each submit.
    /// </summary>
    private void SetInfoProfileContent()
    {
        txtDisplayName.SetString(PlayerPrefs.GetString(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_DISPLAY_NAME, "VELDANIA_Player"));
        txtAmountStart.SetString(StaticFuntion.GetStar().ToString() );
        txtScoreCampain.SetString(PlayerPrefs.GetInt("SCORE_CAMPAIGN").ToString());
        // LoginType 0 uses a built-in sprite selected by the stored avatar index. Any other type
        // loads the image from the stored URL, and that sprite arrives later through the callback.
        if (PlayerPrefs.GetInt("LoginType") == 0)
        {
            imgAvatar.overrideSprite = SpriteVELDANIAManager.instance.spriteAvatar[PlayerPrefs.GetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_AVATAR_ID, 1)];
        }
        else
        {
            VELDANIA.Common.LoadImageUtils.Instance.loadImageFromURL(PlayerPrefs.GetString("key_dev_avatar_url"), delegate(Sprite spiteResult) {
                imgAvatar.overrideSprite = spiteResult;
            });
        }

        // Counts of zero or below are shown as "0". A stored -2 displays "0", and 5 displays "5".
        int valueGet = 0;
        for (int i = 0; i < maxItems; i++)
        {
            valueGet = GetAmountItems(i);
            if (valueGet > 0)
            {
                txtAmountItems[ i ].SetString(valueGet.ToString());
            }
            else
            {
                txtAmountItems[ i ].SetString("0");
            }
        }
    }

    /// <summary>
    /// An id outside the sprite array falls back to the first sprite. With 9 sprites, both -1 and 9
    /// return sprite 0.
    /// </summary>
    public Sprite GetAvatar(int id) {
        if (id < 0 || id >= SpriteVELDANIAManager.instance.spriteAvatar.Length) { return SpriteVELDANIAManager.instance.spriteAvatar[ 0 ]; }
        return SpriteVELDANIAManager.instance.spriteAvatar[ id ];
    }


    /// <summary>
    /// Maps an inventory slot to its count. Slots 0–8 are consumable PlayerPrefs counters, and
    /// slots 9–18 are card counts per ship type. Slot 19, and any other value, reads as 0, so the
    /// last of the 20 slots always shows "0".
    /// </summary>
    private int GetAmountItems(int value)
    {
        switch (value)
        {
            case 0:
               return PlayerPrefs.GetInt("double_health", 0);
            case 1:
                return PlayerPrefs.GetInt("magnet", 0);
            case 2:
                return PlayerPrefs.GetInt("double_coin", 0);
            case 3:
                return PlayerPrefs.GetInt("x3upgrade", 0);
            case 4:
                return PlayerPrefs.GetInt("bomb", 0);
            case 5:
                return PlayerPrefs.GetInt("shield", 0);
            case 6:
                return PlayerPrefs.GetInt("ticket", 0);
            case 7:
                return PlayerPrefs.GetInt("commonbox", 0);
            case 8:
                return PlayerPrefs.GetInt("epicbox", 0);

            case 9:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Skull);
            case 10:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Hawk);
            case 11:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Hurricane);
            case 12:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Tanker);
            case 13:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Mosquito);
            case 14:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Ravager);
            case 15:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Kame);
            case 16:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Firefly);
            case 17:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.RavagerV2);
            case 18:
                return CardShipManager.GetCardMainShip((int)EnumSpaceship.Raider);

            default:
                return 0;
        }
    }

    #region craft ship

    /// <summary>
    /// The index is stored for CraftShip and picks the card and ship sprites, the ship name, and
    /// the card requirement from the XML ship data.
    /// </summary>
    public void ShowPopupCraftShip(int index)
    {
        Selected_Shipcard_index = index;
        PopupCraftShip.SetActive(true);
        image_CardShip.sprite = SpriteVELDANIAManager.instance.spriteCardMainShip[index];
        image_ShipCraft.sprite = SpriteVELDANIAManager.instance.spriteMainShip[index];
        image_ShipReward.sprite = SpriteVELDANIAManager.instance.spriteMainShip[index];
        txt_titleCraftShip.SetString(XMLManager.GetInstance().LoadDataMainShip(index).shipInfo.Name);

        txt_totalCard.SetString(string.Format("{0}/{1}", GetShipCard(index), GetRequireShipCard(index)));
        // The progress bar is scaled on X by owned/required, clamped to 0–1. With 3 of 10 cards it
        // is 0.3 wide, and with 15 of 10 it is full.
        float ratio = ((float)GetShipCard(index) / (float)GetRequireShipCard(index));
        Card_Process.localScale = new Vector3(Mathf.Clamp(ratio, 0f, 1f), 1f, 1f);

        // Crafting is allowed only when the ship's upgrade status flag is not set and the owned
        // cards reach the requirement. 10 of 10 enables the button, 9 of 10 does not.
        if (PlayerPrefs.GetInt("StatusUpgradeMainShip" + index.ToString()) > 0)
        {
            txt_desCraftShip.SetString(description_craftShip_2);
            bt_Craft.interactable = false;
        }
        else
        {
            txt_desCraftShip.SetString(description_craftShip_1);
            if (GetShipCard(index) < GetRequireShipCard(index))
            {
                bt_Craft.interactable = false;
            }
            else
            {
                bt_Craft.interactable = true;
            }
        }
    }

    /// <summary>
    /// Acts on the index saved by the last ShowPopupCraftShip, so that method must run first. It
    /// unlocks the ship and shows the reward. It then passes the negated requirement to
    /// SetCardMainShip to deduct the cards and redraws the inventory counts.
    /// </summary>
    public void CraftShip()
    {
        MainShipUI.instance.UnlockShip(Selected_Shipcard_index, 1);
        PopupCraftShip.SetActive(false);
        PopupReward.SetActive(true);
        CardShipManager.SetCardMainShip(Selected_Shipcard_index, -GetRequireShipCard(Selected_Shipcard_index));
        SetInfoProfileContent();

    }

    public void ClaimReward()
    {
        PopupReward.SetActive(false);
    }

    public void ClosePopupCraftShip()
    {
        PopupCraftShip.SetActive(false);
    }

    int Selected_Shipcard_index;

    private int GetShipCard(int index)
    {
       return CardShipManager.GetCardMainShip(index);
    }
    private int GetRequireShipCard(int index)
    {
        int value=0;
        value = XMLManager.GetInstance().LoadDataMainShip(index).shipPrice.requireCardCraft;
        return value;
    }

    #endregion

    /// <summary>
    /// The IDevice callbacks that follow do nothing here, except OnUpdateSucess.
    /// </summary>
    public void OnWriteDataStatus(Task task)
    {
        
    }

    public void OnLeaderbroadLoaded(List<Assets.Scripts.Database.Model.DeviceModel> list)
    {
       
    }

    public void OnMyPositionFound(long position)
    {
        
    }

    /// <summary>
    /// Sets the has-name flag and closes the open popup like SubmitDone does, but without the PvP
    /// profile refresh.
    /// </summary>
    public void OnUpdateSucess()
    {
        PlayerPrefs.SetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_HAS_DEVICE_PLAYER_NAME, 1);
        SetInfoProfileContent();
        if (PopupUpdateInfo.activeSelf)
        {
            loadingProgress.SetActive(false);
            PopupUpdateInfo.SetActive(false);
            PopupProfile.SetActive(true);
            MapCanvas.SetActive(false);
            StaticFuntion._instance.BlackPanel.SetActive(true);
        }
        if (PopupChangeAvatar.activeSelf)
        {
            loadingProgressAvatar.SetActive(false);
            imgAvatar.overrideSprite = SpriteVELDANIAManager.instance.spriteAvatar[PlayerPrefs.GetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_AVATAR_ID, 1)];
            PopupChangeAvatar.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the new name locally, then resubmits the full profile through DoLogin. LoginType 0
    /// sends the local avatar index with an empty URL. Types 1 and 2 send -1 with the stored avatar
    /// URL. Any other type sends 0 and an empty URL.
    /// </summary>
    private void UpdateUserName(string newName)
    {
        PlayerPrefs.SetString(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_DISPLAY_NAME, newName);
        string id = PlayerPrefs.GetString("key_prefs_device_id");
        string displayname = PlayerPrefs.GetString("key_dev_display_name");
        int LoginType = PlayerPrefs.GetInt("LoginType");

        int avatar_id = 0;
        string avatar_url = string.Empty;
        switch (PlayerPrefs.GetInt("LoginType"))
        {
            case 0:
                avatar_id = PlayerPrefs.GetInt("key_dev_avatar_id");
                avatar_url = string.Empty;
                break;
            case 1:
                avatar_id = -1;
                avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");
                break;
            case 2:
                avatar_id = -1;
                avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");
                break;
        }
        VELDANIA.Api.LeaderBoard.ApiManager.Instance.DoLogin(id, displayname, LoginType, avatar_url, avatar_id, SubmitDone);
    }

    /// <summary>
    /// Sends the same profile payload as UpdateUserName without changing the name. It is used right
    /// after a new avatar index is stored.
    /// </summary>
    private void UpdateAvatar()
    {
        string id = PlayerPrefs.GetString("key_prefs_device_id");
        string displayname = PlayerPrefs.GetString("key_dev_display_name");
        int LoginType = PlayerPrefs.GetInt("LoginType");

        int avatar_id = 0;
        string avatar_url = string.Empty;
        switch (PlayerPrefs.GetInt("LoginType"))
        {
            case 0:
                avatar_id = PlayerPrefs.GetInt("key_dev_avatar_id");
                avatar_url = string.Empty;
                break;
            case 1:
                avatar_id = -1;
                avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");
                break;
            case 2:
                avatar_id = -1;
                avatar_url = PlayerPrefs.GetString("key_dev_avatar_url");
                break;
        }

        VELDANIA.Api.LeaderBoard.ApiManager.Instance.DoLogin(id, displayname, LoginType, avatar_url, avatar_id, SubmitDone);
    }
    /// <summary>
    /// The status is not checked. It marks the name as set and copies avatar id, avatar URL and
    /// nickname into the realtime player data. It then redraws the profile and closes whichever
    /// edit popup is open. The name popup returns to the profile with the black panel on.
    /// </summary>
    void SubmitDone(int status)
    {
        PlayerPrefs.SetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_HAS_DEVICE_PLAYER_NAME, 1);
        FenriVex.Realtime.Client.VELDANIAPlayer.PlayerData.AvatarId = PlayerPrefs.GetInt("key_dev_avatar_id");
        FenriVex.Realtime.Client.VELDANIAPlayer.PlayerData.AvatarUrl = PlayerPrefs.GetString("key_dev_avatar_url");
        FenriVex.Realtime.Client.VELDANIAPlayer.PlayerData.Nick = PlayerPrefs.GetString("key_dev_display_name");

        SetInfoProfileContent();
        if (PopupUpdateInfo.activeSelf)
        {
            loadingProgress.SetActive(false);
            PopupUpdateInfo.SetActive(false);
            PopupProfile.SetActive(true);
            MapCanvas.SetActive(false);
            StaticFuntion._instance.BlackPanel.SetActive(true);
        }
        if (PopupChangeAvatar.activeSelf)
        {
            loadingProgressAvatar.SetActive(false);
            // The avatar is re-read from PlayerPrefs, so the sprite matches the index just stored
            // by ItemAvatarCollectOnClick.
            imgAvatar.overrideSprite = SpriteVELDANIAManager.instance.spriteAvatar[PlayerPrefs.GetInt(Assets.Scripts.Database.Model.DeviceModel.KEY_DEVICE_AVATAR_ID, 1)];
            PopupChangeAvatar.SetActive(false);
        }

        // Pushes the updated name and avatar to the PvP UI last, after the local state is written.
        VELDANIA.App.PvP.PVPManager.Instance.SetProfile_2_UI();
    }
}
