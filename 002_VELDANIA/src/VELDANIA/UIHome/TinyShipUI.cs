using UnityEngine;

namespace VELDANIA.UIHome
{
    /// <summary>
    /// The tiny ship tab. The level under "StatusUpgradeTiniShip" + index is 0 for a locked ship,
    /// then 1 to 40 in tiers of 10 (as TiniShipManager and BaseTinyShip read it). Buying and each
    /// step out of a full tier with gold need the stars of the ship's RequireStar list; gems skip
    /// that check, as in TiniShipManager.
    /// </summary>
    public class TinyShipUI : BaseShipUI
    {
        public static TinyShipUI instance;

        private void Awake()
        {
            instance = this;
            maxShip = DataXMl.TinyShipData.dataloaded.Length;
            key_pref_upgrade = "StatusUpgradeTiniShip";
            key_pref_select_ship = "SelectedTinyShip";
            // Back from a trial, the flown ship is the selected one again, and the ship screen
            // opens on the ship tried, to buy or upgrade it.
            int shipTried = StaticVariable.TestTinyShip;
            StaticVariable.TestTinyShip = -1;
            LoadUIData();
            if (StaticVariable.showUpgradeHome && shipTried >= 0)
                SelectShipClickEvent(shipTried);
        }

        protected override void LoadShipData(int indexShip)
        {
            dataShips[indexShip] = DataXMl.XMLManager.GetInstance().LoadDataTinyShip(indexShip);
            if (dataShips[indexShip].shipPrice.priceGold == 0 && dataShips[indexShip].shipPrice.priceGem == 0)
            {
                UnlockFreeShip(indexShip);
            }
        }

        /// <summary>
        /// The trial level flies the tapped ship beside the selected main ship.
        /// </summary>
        protected override void trialShipClickEvent(int indexship)
        {
            StaticVariable.TestTinyShip = indexship;
            base.trialShipClickEvent(indexship);
        }

        protected override void buyShipClickEvent(int indexship)
        {
            dialogBuyShip.txt_priceGold.SetString(dataShips[selectedShip].shipPrice.priceGold.ToString());
            dialogBuyShip.txt_priceGem.SetString(dataShips[selectedShip].shipPrice.priceGem.ToString());
            base.buyShipClickEvent(indexship);
        }

        protected override void buyShipUsingGoldClickEvent()
        {
            int requireStar = GetRequireStar(selectedShip, 0);
            if (StaticFuntion.GetStar() < requireStar)
            {
                ClickEvents._instance.ShowRequireStar(requireStar);
                return;
            }
            base.buyShipUsingGoldClickEvent();
        }

        protected override void upgradeShipUsingGoldClickEvent(int indexship)
        {
            int status = PlayerPrefs.GetInt(key_pref_upgrade + indexship.ToString());
            if (!CanUpgrade(indexship, status))
                return;
            int requireStar = GetRequireStar(indexship, status);
            int price = dataShips[indexship].upgrades[status].PriceUpgradeGold;
            if (StaticFuntion.GetStar() < requireStar)
            {
                ClickEvents._instance.ShowRequireStar(requireStar);
                return;
            }
            if (StaticFuntion.GetGold() < price)
            {
                ClickEvents._instance.ShowDialogGotoTabGold();
                return;
            }
            StaticFuntion.SetGold(-price);
            UpgradeShip(indexship, status);
        }

        protected override void upgradeShipUsingGemClickEvent(int indexship)
        {
            int status = PlayerPrefs.GetInt(key_pref_upgrade + indexship.ToString());
            if (!CanUpgrade(indexship, status))
                return;
            int price = dataShips[indexship].upgrades[status].PriceUpgradeGem;
            if (StaticFuntion.GetGem() < price)
            {
                ClickEvents._instance.ShowDialogGotoTabGem();
                return;
            }
            StaticFuntion.SetGem(-price);
            UpgradeShip(indexship, status);
        }

        void UpgradeShip(int index, int status)
        {
            PlayerPrefs.SetInt(key_pref_upgrade + index.ToString(), status + 1);
            ResetUIComponentShip(index);
            AudioManager.instance.PlaySound(AudioConfig.UpgradeEffect);
            // The quest and achievement screens count the upgrade only if they have woken.
            if (DailyQuestManager.instance != null)
            {
                DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip3, 1);
                DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeTinyShip5, 1);
            }
            if (AchievementManager.instance != null)
            {
                AchievementManager.instance.SetConquest(AchievementKey.UpgradeTinyShip, 1);
            }
        }

        /// <summary>
        /// The last entry of the upgrade table is the top level (40).
        /// </summary>
        int GetMaxUpgrade(int index)
        {
            return dataShips[index].upgrades.Length - 1;
        }

        bool CanUpgrade(int index, int status)
        {
            return status > 0 && status < GetMaxUpgrade(index);
        }

        /// <summary>
        /// Stars needed to buy (status 0) or to leave a full tier (10, 20, 30): RequireStar entry
        /// status / 10. Any other step needs none.
        /// </summary>
        int GetRequireStar(int index, int status)
        {
            if (status % 10 == 0 && status < GetMaxUpgrade(index))
                return ((DataXMl.TinyShipData)dataShips[index]).requireStar[status / 10];
            return 0;
        }

        protected override void ResetUIComponentShip(int index)
        {
            int status = PlayerPrefs.GetInt(key_pref_upgrade + index.ToString());
            bool owned = status > 0;
            // A locked ship shows what it would have once bought.
            int shownLevel = Mathf.Max(status, 1);

            shipsUI[index].lockShipContain.SetActive(!owned);
            shipsUI[index].SelectContain.SetActive(owned);
            shipsUI[index].upgradeContain.SetActive(CanUpgrade(index, status));
            shipsUI[index].uprankContain.SetActive(false);
            shipsUI[index].maxUpgradeContain.SetActive(status >= GetMaxUpgrade(index));

            shipsUI[index].txt_name.SetString(dataShips[index].shipInfo.Name);
            shipsUI[index].txt_currentUpgrade.SetString(shownLevel.ToString());
            shipsUI[index].txt_currentDamage.SetString(dataShips[index].upgrades[shownLevel].Damage.ToString());
            shipsScrollView[index].txt_currentUpgrade.SetString(shownLevel.ToString());
            if (CanUpgrade(index, status))
            {
                shipsUI[index].txt_priceGoldUpgrade.SetString(dataShips[index].upgrades[status].PriceUpgradeGold.ToString());
                shipsUI[index].txt_priceGemUpgrade.SetString(dataShips[index].upgrades[status].PriceUpgradeGem.ToString());
            }

            if (owned)
                UnlockShipInScrollview(index);
            else
                LockShipInScrollview(index);
        }
    }
}
