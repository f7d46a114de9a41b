/*
 * Runs a ship-selection tab in which a subclass supplies the ship count, the PlayerPrefs key
 * prefixes and the per-ship data. This base class binds each ship's detail panel and scroll-list
 * entry from the scene hierarchy, wires their buttons, and tracks which ship is being viewed and
 * which is committed. LoadUIData is the entry point: it sizes the arrays, calls LoadShipData per
 * index, then LoadShipUI, then ResetUIComponentShip per index, and finally restores the stored
 * choice. Ownership is a per-ship upgrade level in PlayerPrefs, where a value above zero counts as
 * owned. Buying with gold or gem deducts currency and calls UnlockShip, which writes the level and
 * refreshes that ship through the overridable ResetUIComponentShip.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using VELDANIA.Common.Utils;

namespace VELDANIA.UIHome
{
    /*CLASS DÙNG ĐỂ QUẢN LÝ CÁC SHIP TRONG TAB SHIP
     *CÁI CLASS NÀY SẼ QUẢN LÝ:
        *click vào shiptap
        *tap nâng cấp tàu , và những thuộc tính tăng
    */
    public class BaseShipUI : MonoBehaviour
    {
        /// <summary>
        /// Sizes every array, and must not exceed the child counts of tr_shipContain and
        /// tr_contentScrollViewShip, because LoadShipUI reads GetChild(i) for each index.
        /// </summary>
        protected int maxShip;
        /// <summary>
        /// Prefix to which the ship index is appended (index 2 gives the prefix followed by "2");
        /// the stored int is that ship's upgrade level, and above zero means owned.
        /// </summary>
        protected string key_pref_upgrade;
        /// <summary>
        /// PlayerPrefs key holding the index of the committed ship.
        /// </summary>
        protected string key_pref_select_ship;
        public Transform tr_shipContain;
        public Transform tr_DialogBuyShip;
        public Transform tr_DialogUpRank;

        protected ShipUIContent[] shipsUI;
        public DataXMl.ShipData[] dataShips;
        protected ShipElementScrollview[] shipsScrollView;
        /// <summary>
        /// Highlight for the ship being viewed; it is reparented onto that ship's list entry.
        /// </summary>
        public RectTransform rect_select1Tap;
        /// <summary>
        /// Marker for the committed ship; it moves only when a selection is committed.
        /// </summary>
        public RectTransform rect_select2Tap;
        public Transform tr_contentScrollViewShip;
        /// <summary>
        /// Detail panel shown last, kept so it can be hidden when another ship is viewed.
        /// </summary>
        GameObject lastChooseShipGameobject;

        /// <summary>
        /// Applied to list images to gray out a locked ship.
        /// </summary>
        public Material matGray;



        /// <summary>
        /// One shared dialog instance serves every ship; what it buys is decided by selectedShip.
        /// </summary>
        protected DialogBuyShipUI dialogBuyShip = new DialogBuyShipUI();
        protected DialogUpRankUI dialogUpRank = new DialogUpRankUI();
        /// <summary>
        /// Index of the ship whose panel is shown; -1 until the first selection, and the buy-dialog
        /// handlers act on it.
        /// </summary>
        protected int selectedShip = -1;
        protected virtual void LoadUIData()
        {
            shipsUI = new ShipUIContent[maxShip];
            dataShips = new DataXMl.ShipData[maxShip];
            shipsScrollView = new ShipElementScrollview[maxShip];

            for (int i = 0; i < maxShip; i++)
            {
                // Must run before LoadShipUI, which reads dataShips[i].shipInfo to fill the
                // description text.
                LoadShipData(i);
            }
            LoadShipUI();
            for (int i = 0; i < maxShip; i++)
            {
                ResetUIComponentShip(i);
            }

            // On the first call selectedShip is still -1, so this takes the view branch: it shows
            // the stored ship's panel and moves rect_select1Tap there.
            SelectShipClickEvent(PlayerPrefs.GetInt(key_pref_select_ship));
            // Puts the committed marker on the stored ship's entry; setting parent keeps world
            // position, so anchoredPosition is zeroed afterwards to place it at its anchor inside
            // the entry.
            rect_select2Tap.transform.parent = shipsScrollView[PlayerPrefs.GetInt(key_pref_select_ship)].rect.transform;
            rect_select2Tap.anchoredPosition = Vector2.zero;
            // The committed ship shows the Selected marker instead of its select button.
            shipsUI[selectedShip].bt_select.gameObject.SetActive(false);
            shipsUI[selectedShip].gobj_selected.SetActive(true);


        }
        /// <summary>
        /// Hook for subclasses; must fill dataShips[indexShip] for every index before LoadShipUI
        /// runs.
        /// </summary>
        protected virtual void LoadShipData(int indexShip) { }
        protected virtual void LoadShipUI()
        {
            for (int i = 0; i < maxShip; i++)
            {
                shipsUI[i] = new ShipUIContent();
                // Panel i is child i of tr_shipContain; each starts hidden and is shown only by
                // SelectShipClickEvent.
                shipsUI[i].containGameobject = tr_shipContain.GetChild(i).gameObject;
                shipsUI[i].containGameobject.SetActive(false);

                // Sub-objects are looked up by exact child name under panel i, so renaming one in
                // the scene breaks the binding here.
                shipsUI[i].shipPreviewContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "ShipPreview").gameObject;
                shipsUI[i].shipInfoContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "ShipInfo").gameObject;
                shipsUI[i].lockShipContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "LockShipContain").gameObject;

                shipsUI[i].upgradeContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "UpgradeContain").gameObject;
                shipsUI[i].uprankContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "UpRankContain").gameObject;
                shipsUI[i].maxUpgradeContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "MaxUpgradeContain").gameObject;
                shipsUI[i].skillContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "SkillContain").gameObject;
                shipsUI[i].SelectContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "SelectContain").gameObject;
                shipsUI[i].bt_select = TransformUtils.GetTransformRecursive(shipsUI[i].SelectContain.transform, "bt_select").GetComponent<Button>();
                shipsUI[i].gobj_selected = TransformUtils.GetTransformRecursive(shipsUI[i].SelectContain.transform, "Selected").gameObject;
                //init ship infor UI
                shipsUI[i].DescriptionContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "DescriptionContain").gameObject;
                shipsUI[i].txt_description = TransformUtils.GetTransformRecursive(shipsUI[i].DescriptionContain.transform, "txt_description").GetComponent<Text>();
                // Text comes from the localization lookup with the ship's key, with
                // def_Description also passed to that lookup.
                shipsUI[i].txt_description.SetString(LocalizeString.GetLocalizeStringByKey(dataShips[i].shipInfo.key_Localize, dataShips[i].shipInfo.def_Description), true);
                shipsUI[i].txt_name = TransformUtils.GetTransformRecursive(shipsUI[i].shipInfoContain.transform, "txt_name").GetComponent<Text>();
                shipsUI[i].txt_rank = TransformUtils.GetTransformRecursive(shipsUI[i].shipInfoContain.transform, "txt_rank").GetComponent<Text>();
                shipsUI[i].txt_currentUpgrade = TransformUtils.GetTransformRecursive(shipsUI[i].shipInfoContain.transform, "txt_currentUpgrade").GetComponent<Text>();
                shipsUI[i].txt_currentDamage = TransformUtils.GetTransformRecursive(shipsUI[i].shipInfoContain.transform, "txt_currentdamage").GetComponent<Text>();


                //init lock ui
                shipsUI[i].bt_trial = TransformUtils.GetTransformRecursive(shipsUI[i].lockShipContain.transform, "bt_trial").GetComponent<Button>();
                shipsUI[i].bt_buy = TransformUtils.GetTransformRecursive(shipsUI[i].lockShipContain.transform, "bt_buy").GetComponent<Button>();
                //init upgrade ui
                shipsUI[i].bt_upgradeUsingGold = TransformUtils.GetTransformRecursive(shipsUI[i].upgradeContain.transform, "bt_upgradeUsingGold").GetComponent<Button>();
                shipsUI[i].bt_upgradeUsingGem = TransformUtils.GetTransformRecursive(shipsUI[i].upgradeContain.transform, "bt_upgradeUsingGem").GetComponent<Button>();
                shipsUI[i].txt_priceGoldUpgrade = TransformUtils.GetTransformRecursive(shipsUI[i].upgradeContain.transform, "txt_priceGoldUpgrade").GetComponent<Text>();
                shipsUI[i].txt_priceGemUpgrade = TransformUtils.GetTransformRecursive(shipsUI[i].upgradeContain.transform, "txt_priceGemUpgrade").GetComponent<Text>();
                //init up rank ui
                shipsUI[i].bt_upRank = TransformUtils.GetTransformRecursive(shipsUI[i].uprankContain.transform, "bt_upRank").GetComponent<Button>();
                //init max upgrade ui 
                shipsUI[i].txt_maxLevel = TransformUtils.GetTransformRecursive(shipsUI[i].maxUpgradeContain.transform, "txt_maxLevel").GetComponent<Text>();

                //init ship scrollview ui
                shipsScrollView[i] = new ShipElementScrollview();
                // List entry i is child i of tr_contentScrollViewShip, matching detail panel i by
                // position.
                shipsScrollView[i].bt_select = tr_contentScrollViewShip.GetChild(i).GetComponent<Button>();
                shipsScrollView[i].rect = tr_contentScrollViewShip.GetChild(i).GetComponent<RectTransform>();
                shipsScrollView[i].img_iconShip = TransformUtils.GetTransformRecursive(tr_contentScrollViewShip.GetChild(i), "ship_icon_preview").GetComponent<Image>();
                shipsScrollView[i].img_bgButton = TransformUtils.GetTransformRecursive(tr_contentScrollViewShip.GetChild(i), "bg panel").GetComponent<Image>();
                shipsScrollView[i].txt_currentUpgrade = TransformUtils.GetTransformRecursive(tr_contentScrollViewShip.GetChild(i), "txt_currentUpgrade").GetComponent<Text>();
                shipsScrollView[i].upgradeInfo = TransformUtils.GetTransformRecursive(tr_contentScrollViewShip.GetChild(i), "upgradeinfo").gameObject;


            }

            //init dialog Buy ship 
            dialogBuyShip.tr_shipPreview = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "shipPreview");
            // The buy dialog's controls are bound once, not per ship.
            dialogBuyShip.bt_buyShipUsingGold = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "bt_buyShipUsingGold").GetComponent<Button>();
            dialogBuyShip.bt_buyShipUsingGem = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "bt_buyShipUsingGem").GetComponent<Button>();
            dialogBuyShip.bt_buyShipUsingIAP = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "bt_buyShipUsingIAP").GetComponent<Button>();
            dialogBuyShip.bt_close = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "bt_close").GetComponent<Button>();
            dialogBuyShip.txt_priceGold = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "txt_priceGold").GetComponent<Text>();
            dialogBuyShip.txt_priceGem = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "txt_priceGem").GetComponent<Text>();
            dialogBuyShip.txt_priceIAP = TransformUtils.GetTransformRecursive(tr_DialogBuyShip, "txt_priceIAP").GetComponent<Text>();

            //add event
            for (int i = 0; i < maxShip; i++)
            {
                //dung bien tam roi moi truyen vao de su dung event
                int index_temp = i;
                // Each listener captures its own index_temp; capturing i would leave every
                // delegate reading the loop variable after the loop had finished with it.
                shipsUI[i].bt_trial.onClick.AddListener(delegate () { this.trialShipClickEvent(index_temp); });
                shipsUI[i].bt_buy.onClick.AddListener(delegate () { this.buyShipClickEvent(index_temp); });
                shipsUI[i].bt_upgradeUsingGold.onClick.AddListener(delegate () { this.upgradeShipUsingGoldClickEvent(index_temp); });
                shipsUI[i].bt_upgradeUsingGem.onClick.AddListener(delegate () { this.upgradeShipUsingGemClickEvent(index_temp); });
                shipsUI[i].bt_upRank.onClick.AddListener(delegate () { this.upRankClickEvent(index_temp); });
                // The list entry and the panel's select button both route here, so a second click
                // on the ship already viewed commits it.
                shipsScrollView[i].bt_select.onClick.AddListener(delegate () { this.SelectShipClickEvent(index_temp); });
                shipsUI[i].bt_select.onClick.AddListener(delegate () { this.SelectShipClickEvent(index_temp); });
            }
            // These handlers take no index and use selectedShip.
            dialogBuyShip.bt_buyShipUsingGold.onClick.AddListener(delegate () { this.buyShipUsingGoldClickEvent(); });
            dialogBuyShip.bt_buyShipUsingGem.onClick.AddListener(delegate () { this.buyShipUsingGemClickEvent(); });
            dialogBuyShip.bt_buyShipUsingIAP.onClick.AddListener(delegate () { this.buyShipUsingIAPClickEvent(); });
        }
        /// <summary>
        /// Shows an interstitial, sets the global play mode to TRIAL and difficulty to 0, then
        /// loads the "leveltrial1" scene; indexship is not read.
        /// </summary>
        protected virtual void trialShipClickEvent(int indexship)
        {
            Admob.ShowInterstitial();
            StaticVariable.playmode = PlayMode.TRIAL;
            StaticVariable.Choose_difficultly = 0;
            StaticFuntion.LoadSceneName("leveltrial1");
        }
        /// <summary>
        /// Only opens the dialog; a panel's buttons can be clicked only while that panel is shown,
        /// which happens while its ship is selectedShip, so the dialog then acts on that ship.
        /// </summary>
        protected virtual void buyShipClickEvent(int indexship)
        {
            //show dialog buy
            tr_DialogBuyShip.gameObject.SetActive(true);
        }
        protected virtual void upgradeShipUsingGoldClickEvent(int indexship)
        {
        }
        protected virtual void upgradeShipUsingGemClickEvent(int indexship)
        {
        }
        protected virtual void upRankClickEvent(int indexship)
        {
        }
        protected virtual void buyShipUsingGoldClickEvent()
        {
            // Example: price 500 with gold 300 shows the go-to-gold dialog and returns, leaving
            // the buy dialog open and nothing deducted.
            int price = dataShips[selectedShip].shipPrice.priceGold;
            if (StaticFuntion.GetGold() < price)
            {
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            tr_DialogBuyShip.gameObject.SetActive(false);
            // Passes the price negated to SetGold before unlocking.
            StaticFuntion.SetGold(-price);
            UnlockShip(selectedShip);
        }
        protected virtual void buyShipUsingGemClickEvent()
        {
            // Same flow as the gold purchase, using the gem price and gem balance.
            int price = dataShips[selectedShip].shipPrice.priceGem;
            if (StaticFuntion.GetGem() < price)
            {
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }
            tr_DialogBuyShip.gameObject.SetActive(false);
            StaticFuntion.SetGem(-price);
            UnlockShip(selectedShip);
        }
        protected virtual void buyShipUsingIAPClickEvent()
        {
            // Only starts the store purchase; unlocking happens when buyShipIAPDone is called.
            InAppPurchase.instance.BuyProductID(dataShips[selectedShip].shipPrice.IdIAP);
        }
        /// <summary>
        /// Completion entry for store purchases; takes an explicit ship index rather than
        /// selectedShip, with level 1 by default.
        /// </summary>
        public virtual void buyShipIAPDone(int indexship, int levelUpgrade = 1)
        {
            tr_DialogBuyShip.gameObject.SetActive(false);
            UnlockShip(indexship, levelUpgrade);
        }
        protected virtual void upRankUsingGoldClickEvent()
        { }
        protected virtual void upRankUsingGemClickEvent()
        { }
        /// <summary>
        /// Overwrites any stored level with levelUpgrade and refreshes that ship's UI; the buy
        /// dialog is closed if it is open.
        /// </summary>
        public virtual void UnlockShip(int index, int levelUpgrade = 1)
        {
            if (tr_DialogBuyShip.gameObject.activeSelf)
            {
                tr_DialogBuyShip.gameObject.SetActive(false);
            }

            PlayerPrefs.SetInt(key_pref_upgrade + index.ToString(), levelUpgrade);
            ResetUIComponentShip(index);
        }

        /// <summary>
        /// Hook for subclasses to redraw one ship's panel and list entry from its stored level.
        /// </summary>
        protected virtual void ResetUIComponentShip(int index)
        {
        }

        /// <summary>
        /// Two-stage selection: a click on a different ship only views it, and a click on the ship
        /// already viewed commits it if owned and not yet committed. Example: committed 0, viewing
        /// 0; clicking 2 shows panel 2 and moves rect_select1Tap; clicking 2 again, with level of
        /// ship 2 above zero, moves rect_select2Tap and stores 2 as committed.
        /// </summary>
        public virtual void SelectShipClickEvent(int index)
        {
            if (index != selectedShip)
            {
                // Re-shows the upgrade info on the ship being left if it is owned; committing a
                // ship hides that info.
                if (PlayerPrefs.GetInt(key_pref_upgrade + selectedShip.ToString()) > 0)
                {
                    shipsScrollView[selectedShip].upgradeInfo.SetActive(true);
                }
                // A ship other than the committed one shows its select button rather than the
                // Selected marker.
                if(index!=PlayerPrefs.GetInt(key_pref_select_ship))
                {
                    shipsUI[index].bt_select.gameObject.SetActive(true);
                    shipsUI[index].gobj_selected.SetActive(false);
                }
                selectedShip = index;
                if (lastChooseShipGameobject != null)
                {
                    lastChooseShipGameobject.SetActive(false);
                }
                lastChooseShipGameobject = shipsUI[index].containGameobject;
                shipsUI[index].containGameobject.SetActive(true);
                // Reparented highlight is placed at its anchor in the new entry, as with the
                // committed marker.
                rect_select1Tap.transform.parent = shipsScrollView[index].rect.transform;
                rect_select1Tap.anchoredPosition = Vector2.zero;
            }
            else
            {
                // Commit happens only for an owned ship that is not already the committed one;
                // otherwise a repeat click does nothing.
                if (index != PlayerPrefs.GetInt(key_pref_select_ship) && PlayerPrefs.GetInt(key_pref_upgrade + index.ToString()) > 0)
                {
                    rect_select2Tap.transform.parent = shipsScrollView[index].rect.transform;
                    rect_select2Tap.anchoredPosition = Vector2.zero;
                    shipsScrollView[index].upgradeInfo.SetActive(false);
                    shipsUI[index].bt_select.gameObject.SetActive(false);
                    shipsUI[index].gobj_selected.gameObject.SetActive(true);
                    PlayerPrefs.SetInt(key_pref_select_ship, index);
                }
            }
        }
        /*CLASS DÙNG KHI CLICK VÀO MÀ CHỌN TÀU NÀY LUÔN THÌ CLASS SẼ SỬ DỤNG HÀM NÀY*/
        public virtual void DoubleClickSelectShip(int index)
        {
            SelectShipClickEvent(index);

            SelectShipClickEvent(index);
            
        }

        /// <summary>
        /// Writes level 1 only when no level key exists, so an existing level (say 4) is kept.
        /// </summary>
        protected void UnlockFreeShip(int index)
        {
            if (!PlayerPrefs.HasKey(key_pref_upgrade + index.ToString())) {
                PlayerPrefs.SetInt(key_pref_upgrade + index.ToString(), 1);
            }
        }

        /// <summary>
        /// Grays both images and hides the upgrade info in the list entry.
        /// </summary>
        protected void LockShipInScrollview(int index)
        {
            shipsScrollView[index].img_bgButton.material = matGray;
            shipsScrollView[index].img_iconShip.material = matGray;
            shipsScrollView[index].upgradeInfo.SetActive(false);
        }

        protected void UnlockShipInScrollview(int index)
        {
            // A null material makes the Image use its default material again, undoing
            // LockShipInScrollview.
            shipsScrollView[index].img_bgButton.material = null;
            shipsScrollView[index].img_iconShip.material = null;
            shipsScrollView[index].upgradeInfo.SetActive(true);
        }
        /// <summary>
        /// Hooks for subclasses to change a skill's locked look; empty here.
        /// </summary>
        protected virtual void lockSkill(int indexship, int indexskill)
        {

        }
        protected virtual void unlockSkill(int indexship, int indexskill)
        {

        }

        /// <summary>
        /// References for one ship's detail panel, filled by LoadShipUI; Skills starts as an array
        /// of three null entries.
        /// </summary>
        public class ShipUIContent
        {
            public GameObject containGameobject;
            public GameObject shipPreviewContain;
            public GameObject shipInfoContain;
            public GameObject lockShipContain;
            //---
            public GameObject upgradeContain;
            public GameObject uprankContain;
            public GameObject maxUpgradeContain;
            public GameObject skillContain;
            public GameObject DescriptionContain;
            public GameObject SelectContain;
            public GameObject CardContain;
            //5 textin
            public Button bt_select;
            public GameObject gobj_selected;
            public Text txt_description;
            public Text txt_name;
            public Text txt_rank;
            public Text txt_currentUpgrade;
            public Text txt_currentDamage;
            //lock ship ui
            public Button bt_trial;
            public Button bt_buy;
            //upgrade ship ui
            public Button bt_upgradeUsingGold;
            public Button bt_upgradeUsingGem;
            public Text txt_priceGoldUpgrade;
            public Text txt_priceGemUpgrade;
            public Button bt_upRank;
            //max upgrade ship
            public Text txt_maxLevel;
            //card ship
            public CardContainUI cardshipUI;
            public SkillUI[] Skills = new SkillUI[3];

        }
        /// <summary>
        /// References for a ship's card-progress area and its craft button.
        /// </summary>
        public class CardContainUI
        {
            public Transform tr_cardprocess;
            public Text txt_cardprocess;
            public Image img_cardship;
            public Button bt_craft;
            public Text txt_uptoRank;
            public GameObject containUpRank;
        }
        public class SkillUI
        {
            public Button bt_unlock;
        }
        /// <summary>
        /// Controls of the shared buy dialog, with one price text per payment route.
        /// </summary>
        public class DialogBuyShipUI
        {
            public Transform tr_shipPreview;
            public Button bt_buyShipUsingGold;
            public Button bt_buyShipUsingGem;
            public Button bt_buyShipUsingIAP;
            public Text txt_priceGold;
            public Text txt_priceGem;
            public Text txt_priceIAP;

            public Button bt_close;
        }
        /// <summary>
        /// Controls of the rank-up dialog, including its card-progress display.
        /// </summary>
        public class DialogUpRankUI
        {
            public Transform tr_rankShipPreview;
            public Button bt_upRankUsingGold;
            public Button bt_upRankUsingGem;
            public Text txt_priceGold;
            public Text txt_priceGem;
            public Button bt_close;
            public Text txt_warning;
            //card
            public Transform tr_cardProcess;
            public Text txt_card;
            public Image img_cardIcon;
        }
        /// <summary>
        /// References for one entry of the ship list, which is both a select button and the parent
        /// for the two markers.
        /// </summary>
        public class ShipElementScrollview
        {
            public Button bt_select;
            public RectTransform rect;
            public Image img_iconShip;
            public Image img_bgButton;
            public GameObject upgradeInfo;
            public Text txt_currentUpgrade;
        }

        /// <summary>
        /// Ranks in ascending order with underlying values C=0, B=1, A=2, S=3.
        /// </summary>
        public enum RankShip : int
        {
            C,
            B,
            A,
            S
        }
        /// <summary>
        /// Empty virtual so subclasses can override it and still call the base.
        /// </summary>
        protected virtual void Update()
        {

        }

    }
}
