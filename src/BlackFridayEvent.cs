/*
 * Drives the Black Friday sale UI. Awake shows the entry button and fills the reward labels only
 * when remote config opens the event, and after a lost PvP match it may pop up the sale dialog.
 * Each claim method opens its reward dialog and grants rewards through player prefs, static
 * helpers and other singletons' UI. BlackFridayClickEvent later closes those dialogs by name.
 * dialog_Reward indexes 0, 1 and 2 belong to combos 1, 2 and 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackFridayEvent : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only, so a later instance leaves it pointing at the first.
    /// </summary>
    public static BlackFridayEvent instance;
    public GameObject bt_BlackFriday;
    public GameObject dialog_BlackFriday;
    public GameObject[] dialog_Reward;

    public ItemSaleUI[] listPackSale;

    public Text[] txt_Combo1_commonBox;
    public Text[] txt_Combo1_epicBox;
    public Text[] txt_Combo2_gem;
    public Text[] txt_Combo2_ticket;

    /// <summary>
    /// Amounts used both by the claim methods and by SetRewardText, so changing one changes the
    /// label and the grant together.
    /// </summary>
    const int rewardCombo1_CommomBox = 20; 
    const int rewardCombo1_EpicBox = 10; 
    const int rewardCombo2_Gem = 5000;
    const int rewardCombo2_Ticket = 12;
    const int rewardCombo3_MainShipId = 4;
    const int rewardCombo3_TinyShipId = 2;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (RemoteConfigWrapper.isOpenBlackFriday())
        {
            bt_BlackFriday.SetActive(true);
            SetRewardText();
        }
        else
        {
            bt_BlackFriday.SetActive(false);
        }

        // The flag is cleared before the roll, so one lost PvP match offers the dialog at most
        // once.
        if (StaticVariable.isLosePvP)
        {
            StaticVariable.isLosePvP = false;

            // Random.Range on ints excludes the upper bound and yields 0 to 99. The values 0 to 29
            // give a 30 percent chance.
            if (UnityEngine.Random.Range(0, 100) < 30)
            {
                dialog_BlackFriday.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Serializable so the inspector can fill the array of these label groups.
    /// </summary>
    [System.Serializable]
    public class ItemSaleUI
    {
        public Text txt_origin;
        public Text txt_sale;
        public Text txt_pecent;
    }

    public void ResetPosBtBlackFriday()
    {
    }

    /// <summary>
    /// Writes the fixed amounts into every bound label through SetString, which skips null entries
    /// and applies the localized font.
    /// </summary>
    private void SetRewardText()
    {
        for (int i = 0; i < txt_Combo1_commonBox.Length; i++)
        {
            txt_Combo1_commonBox[i].SetString(rewardCombo1_CommomBox.ToString(),true);
        }
        for (int i = 0; i < txt_Combo1_epicBox.Length; i++)
        {
            txt_Combo1_epicBox[i].SetString(rewardCombo1_EpicBox.ToString(), true);
        }
        for (int i = 0; i < txt_Combo2_gem.Length; i++)
        {
            txt_Combo2_gem[i].SetString(rewardCombo2_Gem.ToString(), true);
        }
        for (int i = 0; i < txt_Combo2_ticket.Length; i++)
        {
            txt_Combo2_ticket[i].SetString(rewardCombo2_Ticket.ToString(), true);
        }
    }

    public void ClaimRewardCombo1()
    {
        dialog_Reward[0].SetActive(true);
        // Only the first grant writes the key and hides the remove-ads button; an existing key is
        // left as it is.
        if (PlayerPrefs.HasKey("removeads") == false)
        {
            PlayerPrefs.SetInt("removeads", 1);
            SelectedLevelManager.instance.bt_RemoveAds.SetActive(false);
        }
        StaticFuntion.SetItemPrefs("commonbox", rewardCombo1_CommomBox);
        LuckyBox.instance.ResetCommonbox();

        StaticFuntion.SetItemPrefs("epicbox", rewardCombo1_EpicBox);
        LuckyBox.instance.ResetEpicBox();
        Notify.instance.notify_LuckyBox.SetActive(true);
    }
    public void ClaimRewardCombo2()
    {
        dialog_Reward[1].SetActive(true);
        StaticFuntion.SetGem(rewardCombo2_Gem);
        StaticFuntion.SetTicket(rewardCombo2_Ticket);
        Notify.instance.notify_Spin.SetActive(true);
    }
    public void ClaimRewardCombo3()
    {
        dialog_Reward[2].SetActive(true);
        // Each ship is unlocked at level 1 only when its stored status is 0, so a repeat claim
        // does not lower a ship that is already upgraded.
        if (PlayerPrefs.GetInt("StatusUpgradeMainShip" + rewardCombo3_MainShipId) == 0)
        {
            PlayerPrefs.SetInt("StatusUpgradeMainShip" + rewardCombo3_MainShipId, 1);
            VELDANIA.UIHome.MainShipUI.instance.UnlockShip(rewardCombo3_MainShipId, 1);
        }
        if (PlayerPrefs.GetInt("StatusUpgradeTiniShip" + rewardCombo3_TinyShipId) == 0)
        {
            PlayerPrefs.SetInt("StatusUpgradeTiniShip" + rewardCombo3_TinyShipId, 1);
            VELDANIA.UIHome.TinyShipUI.instance.UnlockShip(rewardCombo3_TinyShipId, 1);
        }
    }

    /// <summary>
    /// Raises main ship 3 to level 31 only if its stored status is below 31. This method does not
    /// write the stored value itself.
    /// </summary>
    public void ClaimPVPSaleCombo2()
    {
        int shipId = 3;
        int level = 31;
        dialog_Reward[1].SetActive(true);
        if (PlayerPrefs.GetInt("StatusUpgradeMainShip" + shipId) < level)
        {
            VELDANIA.UIHome.MainShipUI.instance.UnlockShip(shipId, level);
        }
    }
    public void ClaimPVPSaleCombo3()
    {
        int shipId = 4;
        int level = 31;
        dialog_Reward[2].SetActive(true);
        if (PlayerPrefs.GetInt("StatusUpgradeMainShip" + shipId) < level)
        {
            VELDANIA.UIHome.MainShipUI.instance.UnlockShip(shipId, level);
        }
    }
    /// <summary>
    /// Maps button event names to dialog visibility; any other name does nothing.
    /// </summary>
    public void BlackFridayClickEvent(string  event_name)
    {
        if(event_name == "show")
        {
            dialog_BlackFriday.SetActive(true);
        }
        else if (event_name == "close")
        {
            dialog_BlackFriday.SetActive(false);
        }
        else if (event_name == "claimReward1")
        {
            dialog_Reward[0].SetActive(false);
        }
        else if (event_name == "claimReward2")
        {
            dialog_Reward[1].SetActive(false);
        }
        else if (event_name == "claimReward3")
        {
            dialog_Reward[2].SetActive(false);
        }
    }

}
