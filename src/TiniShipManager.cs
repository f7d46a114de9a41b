/*
 * Drives the tiny-ship upgrade screen, where each child of ContentAllTiniShip is one ship card. A
 * card's index is also its index in ListTiniShip and ListTiniShipUI and the suffix of its
 * PlayerPrefs key StatusUpgradeTiniShip. Start remaps the stored statuses once, caches the card
 * widgets, loads each ship's XML data and fills in prices, bars and star requirements. A status
 * from 0 to 40 counts the upgrades bought and indexes upgrades directly; it splits into a star
 * tier (levelOfNation) and a step within that tier (levelOfShip). A gold or gem purchase spends
 * currency, raises the status, redraws the card and refreshes the affordability badges, which in
 * turn drive the tab notifications.
 */
using System.Collections.Generic;
using UnityEngine;
using DataXMl;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TiniShipManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can call into the manager.
    /// </summary>
    public static TiniShipManager _instance;
    public Transform ContentAllTiniShip;
    /// <summary>
    /// Sized for four ships, while LoadShipData fills one entry per card, so the number of cards
    /// must not exceed the array length.
    /// </summary>
    public DataXMl.TinyShipData[] ListTiniShip = new DataXMl.TinyShipData[4];
    /// <summary>
    /// Filled in card order by GetUIComponent; the other methods index it by ship index, so it must
    /// be built before they run.
    /// </summary>
    public List<TiniShipUI> ListTiniShipUI = new List<TiniShipUI>();
    public GameObject DialogShowDescription;

    /// <summary>
    /// Cached widgets of one ship card, found by fixed child positions, so the card hierarchy must
    /// keep that order.
    /// </summary>
    public class TiniShipUI
    {
        public Text txt_PriceGold;
        public Text txt_PriceGem;
        public Text txt_totalDamage;
        public Text txt_requireStar;
        public Text txt_name;
        public Text txt_Description;

        /// <summary>
        /// One entry per star tier; ResetPriceUpgrade shows the first levelOfNation entries.
        /// </summary>
        public List<GameObject> StarBar = new List<GameObject>();
        /// <summary>
        /// One entry per step within a tier; ResetPriceUpgrade shows the first levelOfShip entries.
        /// </summary>
        public List<GameObject> UpgradeBar = new List<GameObject>();
        public GameObject notifyUpgradeGold;
        public GameObject notifyUpgradeGem;
    }

    private void Awake()
    {
        _instance = this;
    }


    void Start ()
    {
        // The remap has to run before anything reads the stored statuses.
        ChangeUpgradeTinyShip();
        // Widgets are cached before the loop because ResetPriceUpgrade and SetTextTiniShip write
        // into ListTiniShipUI.
        GetUIComponent();

        for (int i = 0; i < ContentAllTiniShip.childCount; i++)
        {
            LoadShipData(i);
            ResetPriceUpgrade(i);
            SetTextTiniShip(i);
        }

        // Runs after the texts are set, since locking a card hides its damage label.
        CheckUnlockTiniShip();
        // Resets the value that StartTinyShip sets.
        StaticVariable.TestTinyShip = -1;

        // The badge checks come last because they parse the price texts just written.
        CheckUpgradeUsingGemImpossible();
        CheckUpgradeUsingGoldImpossible();
    }

    private void LoadShipData(int currentship)
    {
        // Each ship needs its own text asset at TiniShip/tiniship plus its index under a Resources
        // folder.
        TextAsset textAsset = (TextAsset)Resources.Load("TiniShip/tiniship" + currentship.ToString(), typeof(TextAsset));
        ListTiniShip[currentship] = XMLManager.GetInstance().LoadDataTinyShip(textAsset.text);
        // The localized text for key_Localize is used, with def_Description passed as the default.
        ListTiniShip[currentship].description = LocalizeString.GetLocalizeStringByKey(ListTiniShip[currentship].shipInfo.key_Localize, ListTiniShip[currentship].shipInfo.def_Description);


        // Gem prices are replaced for every level except index 0, which keeps its XML value.
        for (int i = 1; i < ListTiniShip[currentship].upgrades.Length; i++)
        {
            // The division is integer division and happens before rounding, so a gold price of
            // 1000 gives 13 gems and 149 gives 1.
            ListTiniShip[currentship].upgrades[i].PriceUpgradeGem = Mathf.RoundToInt(ListTiniShip[currentship].upgrades[i].PriceUpgradeGold / 75);
        }
    }

    /// <summary>
    /// Upgrade tiny ship
    /// </summary>
    /// <param name="currentship"></param>
    public void UpgradeUsingGold(int currentship)
    {
        // Status 0 means nothing has been bought.
        int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + currentship.ToString());

        int levelOfNation = 0;

        if (status == 0) { levelOfNation = 0; }
        else
        {
            // Subtracting 1 first keeps each tenth level in the lower tier: status 10 is tier 0
            // step 10, 11 is tier 1 step 1, and 40 is tier 3 step 10.
            levelOfNation = ((status - 1) / 10);
        }

        int levelOfShip = status - levelOfNation * 10;

        int requireStar = 0;
        // A star gate applies to the first purchase through requireStar[0], and at status 10, 20
        // or 30 through requireStar[tier + 1]; status 20 is tier 1 and so reads requireStar[2].
        if (status == 0)
        {
            requireStar = ListTiniShip[currentship].requireStar[0];
        }
        else if (levelOfShip == 10 && status < 40)
        {
            requireStar = ListTiniShip[currentship].requireStar[levelOfNation + 1];
        }

        // Stars block the purchase only while the requirement label is visible, which
        // ResetPriceUpgrade and SetTextTiniShip set whenever requireStar is above zero.
        if (StaticFuntion.GetStar() < requireStar && ListTiniShipUI[currentship].txt_requireStar.gameObject.activeSelf)
        {
            ClickEvents._instance.ShowRequireStar(requireStar);
        }
        else if (StaticFuntion.GetGold() < ListTiniShip[currentship].upgrades[status].PriceUpgradeGold)
        {
            ClickEvents._instance.ShowDialogGotoTabGold();
        }
        else
        {
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(false);

            // SetGold receives a negative amount in order to spend.
            StaticFuntion.SetGold(-ListTiniShip[currentship].upgrades[status].PriceUpgradeGold);
            // The status is saved before ResetPriceUpgrade because that method rereads it from
            // PlayerPrefs to redraw the card.
            PlayerPrefs.SetInt("StatusUpgradeTiniShip" + currentship.ToString(), status + 1);
            ResetPriceUpgrade(currentship);
            // A visible lock overlay means this was the first purchase, so the card is unlocked
            // and the buy event is logged with a one-based ship number.
            if (ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(3).gameObject.activeSelf)
            {
                SetUnlockTiniShip(currentship);
                FireBaseLogEvent.LogEventNoParameter("action_buy_tiny_" + (currentship + 1).ToString());
            }
            // Sound upgrade ship
            AudioManager.instance.PlaySound(AudioConfig.UpgradeEffect);

            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip3, 1);
            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip5, 1);
            AchievementManager.instance.SetConquest(AchievementKey.UpgradeTinyShip, 1);

            // Both badge sets are refreshed because this ship's price changed, and the main ship's
            // gold badge is refreshed because gold was spent.
            CheckUpgradeUsingGemImpossible();
            CheckUpgradeUsingGoldImpossible();

            MainShipManager._instance.CheckUpgradeUsingGoldImpossible();

            FireBaseLogEvent.LogEventFloatParameter("action_upgrade_tiny_ship", "tinyship_index", currentship);
        }
    }

    /// <summary>
    /// Upgrade tiny ship
    /// </summary>
    /// <param name="currentship"></param>
    public void UpgradeUsingGem(int currentship)
    {
        int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + currentship.ToString());

        int levelOfNation = 0;

        if (status == 0) { levelOfNation = 0; }
        else
        {
            levelOfNation = ((status - 1) / 10);
        }

        int levelOfShip = status - levelOfNation * 10;

        // The gem balance is the only condition checked on this path.
        if (StaticFuntion.GetGem() < ListTiniShip[currentship].upgrades[status].PriceUpgradeGem)
        {
            ClickEvents._instance.ShowDialogGotoTabGem();
        }
        else
        {
            // SetGem receives a negative amount in order to spend.
            StaticFuntion.SetGem(-ListTiniShip[currentship].upgrades[status].PriceUpgradeGem);
            PlayerPrefs.SetInt("StatusUpgradeTiniShip" + currentship.ToString(), status + 1);
            ResetPriceUpgrade(currentship);
            if (ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(3).gameObject.activeSelf)
            {
                SetUnlockTiniShip(currentship);
                FireBaseLogEvent.LogEventNoParameter("action_buy_tiny_" + (currentship + 1).ToString());
            }
            // Sound upgrade ship
            AudioManager.instance.PlaySound(AudioConfig.UpgradeEffect);

            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip3, 1);
            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip5, 1);
            AchievementManager.instance.SetConquest(AchievementKey.UpgradeTinyShip, 1);


            CheckUpgradeUsingGemImpossible();
            CheckUpgradeUsingGoldImpossible();

            // Gems were spent, so the main ship's gem badge is refreshed.
            MainShipManager._instance.CheckUpgradeUsingGemImpossible();
        }
    }

    /// <summary>
    /// Redraws one card from its saved status: prices, damage, stars, step bar and star
    /// requirement, switching to a maxed state at status 40.
    /// </summary>
    public void ResetPriceUpgrade(int currentship)
    {
        int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + currentship.ToString());

        int levelOfNation = 0;

        if (status == 0) { levelOfNation = 0; }
        else
        {
            levelOfNation = ((status - 1) / 10);
        }
        int levelOfShip = status - levelOfNation * 10;

        // upgrades needs an entry for every status from 0 to 40, since the status indexes it
        // directly.
        ListTiniShipUI[currentship].txt_PriceGold.text = ListTiniShip[currentship].upgrades[status].PriceUpgradeGold.ToString();
        ListTiniShipUI[currentship].txt_PriceGem.text = ListTiniShip[currentship].upgrades[status].PriceUpgradeGem.ToString();
        ListTiniShipUI[currentship].txt_totalDamage.text = ListTiniShip[currentship].upgrades[status].Damage.ToString();




        // Star i shows when i is below levelOfNation, so status 25 (tier 2) lights stars 0 and 1.
        for (int i = 0; i < ListTiniShipUI[currentship].StarBar.Count; i++)
        {
            if (levelOfNation <= i)
                ListTiniShipUI[currentship].StarBar[i].SetActive(false);
            else
                ListTiniShipUI[currentship].StarBar[i].SetActive(true);
        }

        // Step i shows when i is below levelOfShip; status 25 is step 5 and lights entries 0 to 4,
        // while status 20 lights all ten.
        for (int i = 0; i < ListTiniShipUI[currentship].UpgradeBar.Count; i++)
        {
            if (levelOfShip <= i)
                ListTiniShipUI[currentship].UpgradeBar[i].SetActive(false);
            else
                ListTiniShipUI[currentship].UpgradeBar[i].SetActive(true);
        }


        //Resources Require
        int requireStar = 0;
        if (status == 0)
        {
            requireStar = ListTiniShip[currentship].requireStar[0];
        }
        else if (levelOfShip == 10 && status < 40)
        {
            requireStar = ListTiniShip[currentship].requireStar[levelOfNation + 1];

        }
        if (requireStar > 0)
        {
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(true);
            ListTiniShipUI[currentship].txt_requireStar.text = string.Format(LocalizeString.GetLocalizeStringByKey("home_require_stars", "Require {0} stars"), requireStar);
        }
        else
        {
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(false);
        }


        // At 40 both prices become MAX, which the badge checks test for before parsing; the
        // buttons are disabled and every star is lit.
        if (status == 40)
        {
            ListTiniShipUI[currentship].txt_PriceGold.text = "MAX";
            ListTiniShipUI[currentship].txt_PriceGem.text = "MAX";
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(false);
            ListTiniShipUI[currentship].txt_PriceGold.transform.parent.GetComponent<Button>().interactable = false;
            ListTiniShipUI[currentship].txt_PriceGem.transform.parent.GetComponent<Button>().interactable = false;


            for (int i = 0; i < ListTiniShipUI[currentship].StarBar.Count; i++)
            {
                ListTiniShipUI[currentship].StarBar[i].SetActive(true);
            }

            ListTiniShipUI[currentship].txt_PriceGold.transform.parent.GetChild(1).gameObject.SetActive(false);
            ListTiniShipUI[currentship].txt_PriceGem.transform.parent.GetChild(1).gameObject.SetActive(false);

            CheckUpgradeUsingGemImpossible();
            CheckUpgradeUsingGoldImpossible();
        }
    }

    /// <summary>
    /// Sets the name and description and the star requirement label, using the same requirement
    /// rule as ResetPriceUpgrade.
    /// </summary>
    private void SetTextTiniShip(int currentship)
    {

        int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + currentship.ToString());

        int levelOfNation = 0;

        if (status == 0) { levelOfNation = 0; }
        else
        {
            levelOfNation = ((status - 1) / 10);
        }
        int levelOfShip = status - levelOfNation * 10;


        ListTiniShipUI[currentship].txt_name.text = ListTiniShip[currentship].shipInfo.Name;
        ListTiniShipUI[currentship].txt_Description.text = ListTiniShip[currentship].description;

        int requireStar = 0;
        if (status == 0)
        {
            requireStar = ListTiniShip[currentship].requireStar[0];
        }
        else if (levelOfShip == 10 && status < 40)
        {
            requireStar = ListTiniShip[currentship].requireStar[levelOfNation + 1];

        }

        if (requireStar > 0)
        {
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(true);
            ListTiniShipUI[currentship].txt_requireStar.text = string.Format(LocalizeString.GetLocalizeStringByKey("home_require_stars", "Require {0} stars"), requireStar);
        }
        else
        {
            ListTiniShipUI[currentship].txt_requireStar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Caches each card's widgets by position: child 0 holds two images, the star tiers and the
    /// lock overlay, and child 1 holds the bar row, the description and the price buttons.
    /// </summary>
    private void GetUIComponent()
    {
        for (int i = 0; i < ContentAllTiniShip.childCount; i++)
        {
            TiniShipUI tiniShipUI = new TiniShipUI();
            tiniShipUI.txt_PriceGold = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>();
            tiniShipUI.txt_PriceGem = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>();
            tiniShipUI.txt_requireStar = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(1).GetChild(2).GetComponent<Text>();

            tiniShipUI.txt_totalDamage = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(0).GetChild(11).GetChild(0).GetComponent<Text>();

            tiniShipUI.txt_Description = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>();
            tiniShipUI.txt_name = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();

            tiniShipUI.notifyUpgradeGold = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(1).GetChild(3).gameObject;
            tiniShipUI.notifyUpgradeGem = ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(2).GetChild(2).gameObject;

            // Each star tier's shown object is the first child of one entry under child 0's third
            // child.
            for (int j = 0; j < ContentAllTiniShip.GetChild(i).GetChild(0).GetChild(2).childCount; j++)
            {
                tiniShipUI.StarBar.Add(ContentAllTiniShip.GetChild(i).GetChild(0).GetChild(2).GetChild(j).GetChild(0).gameObject);
            }

            // In the bar row, child 0 holds the name and the last child holds the damage label, so
            // with 12 children, entries 1 to 10 form the step bar.
            for (int j = 1; j < ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(0).childCount - 1; j++) // Ignore cell lv 0
            {
                tiniShipUI.UpgradeBar.Add(ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(0).GetChild(j).GetChild(0).gameObject);
            }

            ListTiniShipUI.Add(tiniShipUI);

            // Localizes the label of the trial control, which SetLockTiniShip shows and
            // SetUnlockTiniShip hides.
            LocalizeString.SetLocalizeStringByKey("main_ship_trail", ContentAllTiniShip.GetChild(i).GetChild(1).GetChild(1).GetChild(3).GetChild(0).GetComponent<Text>());
        }
    }

    private void CheckUnlockTiniShip()
    {
        // Starts at index 2, so this method never greys or restores the first two cards.
        for (int i = 2; i < ContentAllTiniShip.childCount; i++)
        {
            int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + i.ToString());
            if (status == 0)
                SetLockTiniShip(i);
            else
                SetUnlockTiniShip(i);
        }
    }

    /// <summary>
    /// Greys the card, shows its lock overlay and trial control, and hides the damage; the upgrade
    /// methods test the overlay's active state to detect a first purchase.
    /// </summary>
    private void SetLockTiniShip(int currentship)
    {
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(0).GetComponent<Image>().color = Color.gray;
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(1).GetComponent<Image>().color = Color.gray;
        ContentAllTiniShip.GetChild(currentship).GetChild(1).GetComponent<Image>().color = Color.gray;
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(3).gameObject.SetActive(true);
        ContentAllTiniShip.GetChild(currentship).GetChild(1).GetChild(1).GetChild(3).gameObject.SetActive(true);
        ListTiniShipUI[currentship].txt_totalDamage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses SetLockTiniShip: the images go back to white, the overlay and trial control are
    /// hidden and the damage is shown.
    /// </summary>
    public void SetUnlockTiniShip(int currentship)
    {
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(1).GetComponent<Image>().color = Color.white;
        ContentAllTiniShip.GetChild(currentship).GetChild(1).GetComponent<Image>().color = Color.white;
        ContentAllTiniShip.GetChild(currentship).GetChild(0).GetChild(3).gameObject.SetActive(false);
        ContentAllTiniShip.GetChild(currentship).GetChild(1).GetChild(1).GetChild(3).gameObject.SetActive(false);
        ListTiniShipUI[currentship].txt_totalDamage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows an interstitial, stores the ship index and difficulty 0 in StaticVariable, loads
    /// leveltrial1 and sets trial mode.
    /// </summary>
    public void StartTinyShip(int tinyship_index)
    {
        Admob.ShowInterstitial();
        StaticVariable.TestTinyShip = tinyship_index; // Change Ship 
        StaticVariable.Choose_difficultly = 0;
        StaticFuntion.LoadSceneName("leveltrial1");
        StaticVariable.playmode = PlayMode.TRIAL;
    }

    public void ShowDescription(int index)
    {
        DialogShowDescription.SetActive(true);
        DialogShowDescription.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = ListTiniShip[index].shipInfo.Name;
        DialogShowDescription.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = ListTiniShip[index].description;
    }

    /// <summary>
    /// Only plays the hide animation; the dialog object is not deactivated here.
    /// </summary>
    public void HideDescription()
    {
        DialogShowDescription.GetComponent<Animator>().Play("DescriptionHide", 0, 0);
    }

    public void CheckUpgradeUsingGoldImpossible()
    {
        for (int i = 0; i < ContentAllTiniShip.childCount; i++)
        {
            // The MAX test comes first so int.Parse never sees it; otherwise the text must be a
            // plain integer, and the badge shows when the price is affordable.
            if (ListTiniShipUI[i].txt_PriceGold.text == "MAX" || int.Parse(ListTiniShipUI[i].txt_PriceGold.text) > StaticFuntion.GetGold())
                ListTiniShipUI[i].notifyUpgradeGold.SetActive(false);
            else
                ListTiniShipUI[i].notifyUpgradeGold.SetActive(true);
        }

        CheckNotifyTab();
    }

    public void CheckUpgradeUsingGemImpossible()
    {
        for (int i = 0; i < ContentAllTiniShip.childCount; i++)
        {
            // Same rule as the gold check, applied to the gem price and the gem balance.
            if (ListTiniShipUI[i].txt_PriceGem.text == "MAX" || int.Parse(ListTiniShipUI[i].txt_PriceGem.text) > StaticFuntion.GetGem())
                ListTiniShipUI[i].notifyUpgradeGem.SetActive(false);
            else
                ListTiniShipUI[i].notifyUpgradeGem.SetActive(true);
        }

        CheckNotifyTab();
    }

    public void CheckNotifyTab()
    {
        for (int i = 0; i < ContentAllTiniShip.childCount; i++)
        {
            // The first card with either badge lights the tiny-ship tab and the overall ship badge
            // and returns.
            if (ListTiniShipUI[i].notifyUpgradeGold.activeSelf | ListTiniShipUI[i].notifyUpgradeGem.activeSelf)
            {
                Notify.instance.notify_tab_Tinyship.SetActive(true);
                Notify.instance.notify_ShipUpgrade.SetActive(true);
                return;
            }
        }
        Notify.instance.notify_tab_Tinyship.SetActive(false);
        // The overall ship badge is cleared only when the main-ship tab is also clear.
        if(!Notify.instance.notify_tab_Mainship.activeSelf)
            Notify.instance.notify_ShipUpgrade.SetActive(false);
    }
    private void ChangeUpgradeTinyShip()
    {
        string key = "changeStructDoneTinyship";
        // The flag is written before the loop, so the remap runs only once while the key stays
        // stored.
        if (PlayerPrefs.GetInt(key) == 0)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        else
        {
            return;
        }

        for (int i = 0; i < ContentAllTiniShip.childCount; i++) // each ship tiny
        {
            int status = PlayerPrefs.GetInt("StatusUpgradeTiniShip" + i.ToString(), 0);
            // Status 11 to 21 drops by 1, 22 to 32 by 2, and anything higher by 3, so 21 becomes
            // 20, 32 becomes 30 and 43 becomes 40; 10 and below are left alone.
            if (status <= 10)
            {
                continue;
            }
            if (status <= 21)
            {
                PlayerPrefs.SetInt("StatusUpgradeTiniShip" + i.ToString(), status - 1);
            }
            else if (status <= 32)
            {
                PlayerPrefs.SetInt("StatusUpgradeTiniShip" + i.ToString(), status - 2);
            }
            else if (status > 32)
            {
                PlayerPrefs.SetInt("StatusUpgradeTiniShip" + i.ToString(), status - 3);
            }
        }
    }
}
