using UnityEngine;
using VELDANIA.UIHome;

/// <summary>
/// Keeps the main ship tab's "upgrade" badge: lit while an owned main ship has an upgrade the
/// player can pay for with gold or with gems (prices as MainShipUI charges them).
/// </summary>
public class MainShipManager : MonoBehaviour
{
    public static MainShipManager _instance;
    private bool canUpgradeUsingGold, canUpgradeUsingGem;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        CheckUpgradeUsingGemImpossible();
        CheckUpgradeUsingGoldImpossible();
    }

    public void CheckUpgradeUsingGoldImpossible()
    {
        canUpgradeUsingGold = CanUpgradeAnyShip(true, StaticFuntion.GetGold());
        CheckNotifyTab();
    }

    public void CheckUpgradeUsingGemImpossible()
    {
        canUpgradeUsingGem = CanUpgradeAnyShip(false, StaticFuntion.GetGem());
        CheckNotifyTab();
    }

    bool CanUpgradeAnyShip(bool usingGold, int money)
    {
        for (int i = 0; i < DataXMl.MainShipData.dataloaded.Length; i++)
        {
            int level = PlayerPrefs.GetInt("StatusUpgradeMainShip" + i.ToString());
            if (MainShipUI.CanUpgrade(level) && MainShipUI.GetPriceUpgrade(i, level, usingGold) <= money)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The shared ship-upgrade badge stays lit while the tiny ship tab still has its own badge.
    /// </summary>
    void CheckNotifyTab()
    {
        Notify.instance.notify_tab_Mainship.SetActive(canUpgradeUsingGold || canUpgradeUsingGem);
        Notify.instance.notify_ShipUpgrade.SetActive(Notify.instance.notify_tab_Mainship.activeSelf || Notify.instance.notify_tab_Tinyship.activeSelf);
    }
}
