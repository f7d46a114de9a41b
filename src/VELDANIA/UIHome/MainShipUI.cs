using UnityEngine;
using UnityEngine.UI;
using VELDANIA.Common.Utils;
using VELDANIA.Constant;
using VELDANIA.Ship;

namespace VELDANIA.UIHome
{
    /// <summary>
    /// The main ship tab. The level under "StatusUpgradeMainShip" + index is 0 for a locked ship,
    /// then 1 to 100: rank C up to 40, B up to 60, A up to 80, S above (as BaseMainShip reads it).
    /// At 40, 60 and 80 the next step is an up rank, which also takes the ship's cards.
    /// </summary>
    public class MainShipUI : BaseShipUI
    {
        public static MainShipUI instance;

        private void Awake()
        {
            instance = this;
            maxShip = DataXMl.MainShipData.dataloaded.Length;
            key_pref_upgrade = "StatusUpgradeMainShip";
            key_pref_select_ship = "SelectedMainShip";
            // Back from a trial, the flown ship is the selected one again, and the ship screen
            // opens on the ship tried, to buy or upgrade it.
            int shipTried = StaticVariable.TestMainShip;
            StaticVariable.TestMainShip = -1;
            LoadUIData();
            if (StaticVariable.showUpgradeHome && shipTried >= 0)
                SelectShipClickEvent(shipTried);
            StaticVariable.showUpgradeHome = false;
        }

        protected override void LoadShipData(int indexShip)
        {
            dataShips[indexShip] = DataXMl.XMLManager.GetInstance().LoadDataMainShip(indexShip);
            if (dataShips[indexShip].shipPrice.priceGold == 0 && dataShips[indexShip].shipPrice.priceGem == 0)
            {
                UnlockFreeShip(indexShip);
            }
        }

        protected override void LoadShipUI()
        {
            base.LoadShipUI();
            for (int i = 0; i < maxShip; i++)
            {
                shipsUI[i].CardContain = TransformUtils.GetTransformRecursive(tr_shipContain.GetChild(i), "CardContain").gameObject;
                shipsUI[i].cardshipUI = new CardContainUI();
                shipsUI[i].cardshipUI.tr_cardprocess = TransformUtils.GetTransformRecursive(shipsUI[i].CardContain.transform, "cardprocess");
                shipsUI[i].cardshipUI.txt_cardprocess = TransformUtils.GetTransformRecursive(shipsUI[i].CardContain.transform, "txt_cardprocess").GetComponent<Text>();
            }

            //init dialog up rank
            dialogUpRank.bt_upRankUsingGold = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "bt_upRankUsingGold").GetComponent<Button>();
            dialogUpRank.bt_upRankUsingGem = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "bt_upRankUsingGem").GetComponent<Button>();
            dialogUpRank.txt_priceGold = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "txt_priceGold").GetComponent<Text>();
            dialogUpRank.txt_priceGem = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "txt_priceGem").GetComponent<Text>();
            dialogUpRank.txt_warning = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "txt_warning").GetComponent<Text>();
            dialogUpRank.tr_cardProcess = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "cardProcess");
            dialogUpRank.txt_card = TransformUtils.GetTransformRecursive(tr_DialogUpRank, "txt_card").GetComponent<Text>();

            dialogUpRank.bt_upRankUsingGold.onClick.AddListener(delegate () { this.upRankUsingGoldClickEvent(); });
            dialogUpRank.bt_upRankUsingGem.onClick.AddListener(delegate () { this.upRankUsingGemClickEvent(); });
        }

        /// <summary>
        /// The trial level flies the tapped ship.
        /// </summary>
        protected override void trialShipClickEvent(int indexship)
        {
            StaticVariable.TestMainShip = indexship;
            base.trialShipClickEvent(indexship);
        }

        protected override void buyShipClickEvent(int indexship)
        {
            dialogBuyShip.txt_priceGold.SetString(dataShips[selectedShip].shipPrice.priceGold.ToString());
            dialogBuyShip.txt_priceGem.SetString(dataShips[selectedShip].shipPrice.priceGem.ToString());
            base.buyShipClickEvent(indexship);
        }

        protected override void upgradeShipUsingGoldClickEvent(int indexship)
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + indexship.ToString());
            if (!CanUpgrade(level))
                return;
            if (!Pay(GetPriceUpgrade(indexship, level, true), true))
                return;
            UpgradeShip(indexship, level);
        }

        protected override void upgradeShipUsingGemClickEvent(int indexship)
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + indexship.ToString());
            if (!CanUpgrade(level))
                return;
            if (!Pay(GetPriceUpgrade(indexship, level, false), false))
                return;
            UpgradeShip(indexship, level);
        }

        /// <summary>
        /// Spends the price in gold or gems; short of it, nothing is spent and the shop opens on
        /// that tab.
        /// </summary>
        bool Pay(int price, bool gold)
        {
            if ((gold ? StaticFuntion.GetGold() : StaticFuntion.GetGem()) < price)
            {
                if (gold) ClickEvents._instance.ShowDialogGotoTabGold();
                else ClickEvents._instance.ShowDialogGotoTabGem();
                return false;
            }
            if (gold) StaticFuntion.SetGold(-price);
            else StaticFuntion.SetGem(-price);
            return true;
        }

        void UpgradeShip(int index, int level)
        {
            PlayerPrefs.SetInt(key_pref_upgrade + index.ToString(), level + 1);
            ResetUIComponentShip(index);
            AudioManager.instance.PlaySound(AudioConfig.UpgradeEffect);
            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeMainShip3, 1);
            DailyQuestManager.instance.SetConquest(DailyQuestKey.UpgradeMainShip5, 1);
        }

        /// <summary>
        /// Opens the up rank dialog with its prices, the cards held against the cards needed, and
        /// a warning while the cards or the arena level required are missing.
        /// </summary>
        protected override void upRankClickEvent(int indexship)
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + indexship.ToString());
            if (!IsRankMax(level))
                return;
            DataXMl.ShipData.RequireUprank require = dataShips[indexship].conditionUprank[(int)GetRank(level)];
            int cards = CardShipManager.GetCardMainShip(indexship);

            dialogUpRank.txt_priceGold.SetString(GetPriceUpgrade(indexship, level, true).ToString());
            dialogUpRank.txt_priceGem.SetString(GetPriceUpgrade(indexship, level, false).ToString());
            dialogUpRank.txt_card.SetString(string.Format("{0}/{1}", cards, require.requireCards));
            dialogUpRank.tr_cardProcess.localScale = new Vector3(Mathf.Clamp01((float)cards / require.requireCards), 1f, 1f);
            dialogUpRank.txt_warning.SetString(string.Format(LocalizeString.GetLocalizeStringByKey("home_uprank_require", "Need {0} cards and {1} level {2}"), require.requireCards,
                DataXMl.GladiatorData.GetData().arenas[require.arena_index].name, require.levelArena_index + 1));
            dialogUpRank.txt_warning.gameObject.SetActive(!CanUpRank(indexship, require));
            tr_DialogUpRank.gameObject.SetActive(true);
        }

        /// <summary>
        /// The up rank dialog acts on selectedShip, the ship whose panel is open.
        /// </summary>
        protected override void upRankUsingGoldClickEvent()
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + selectedShip.ToString());
            if (!IsRankMax(level))
                return;
            DataXMl.ShipData.RequireUprank require = dataShips[selectedShip].conditionUprank[(int)GetRank(level)];
            if (!CanUpRank(selectedShip, require))
            {
                dialogUpRank.txt_warning.gameObject.SetActive(true);
                return;
            }
            if (!Pay(GetPriceUpgrade(selectedShip, level, true), true))
                return;
            UpRankShip(selectedShip, level, require);
        }

        protected override void upRankUsingGemClickEvent()
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + selectedShip.ToString());
            if (!IsRankMax(level))
                return;
            DataXMl.ShipData.RequireUprank require = dataShips[selectedShip].conditionUprank[(int)GetRank(level)];
            if (!CanUpRank(selectedShip, require))
            {
                dialogUpRank.txt_warning.gameObject.SetActive(true);
                return;
            }
            if (!Pay(GetPriceUpgrade(selectedShip, level, false), false))
                return;
            UpRankShip(selectedShip, level, require);
        }

        void UpRankShip(int index, int level, DataXMl.ShipData.RequireUprank require)
        {
            tr_DialogUpRank.gameObject.SetActive(false);
            PlayerPrefs.SetInt(key_pref_upgrade + index.ToString(), level + 1);
            CardShipManager.SetCardMainShip(index, -require.requireCards);
            ResetUIComponentShip(index);
            AudioManager.instance.PlaySound(AudioConfig.UpgradeEffect);
        }

        /// <summary>
        /// Up rank needs the ship's cards and the arena level named by the rank condition to be
        /// unlocked.
        /// </summary>
        bool CanUpRank(int index, DataXMl.ShipData.RequireUprank require)
        {
            return CardShipManager.GetCardMainShip(index) >= require.requireCards
                && DataXMl.GladiatorData.GetData().arenas[require.arena_index].levels[require.levelArena_index].unlock;
        }

        protected override void ResetUIComponentShip(int index)
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + index.ToString());
            bool owned = level > 0;
            // A locked ship shows what it would have once bought.
            int shownLevel = Mathf.Max(level, 1);

            shipsUI[index].lockShipContain.SetActive(!owned);
            shipsUI[index].SelectContain.SetActive(owned);
            shipsUI[index].upgradeContain.SetActive(CanUpgrade(level));
            shipsUI[index].uprankContain.SetActive(IsRankMax(level));
            shipsUI[index].maxUpgradeContain.SetActive(level >= SuperShipConfig.MAX_UPGRADE_MAINSHIP);

            shipsUI[index].txt_name.SetString(dataShips[index].shipInfo.Name);
            shipsUI[index].txt_rank.SetString(GetRank(shownLevel).ToString());
            shipsUI[index].txt_currentUpgrade.SetString(shownLevel.ToString());
            shipsUI[index].txt_currentDamage.SetString(GetDamage(index, shownLevel).ToString());
            shipsScrollView[index].txt_currentUpgrade.SetString(shownLevel.ToString());
            if (CanUpgrade(level))
            {
                shipsUI[index].txt_priceGoldUpgrade.SetString(GetPriceUpgrade(index, level, true).ToString());
                shipsUI[index].txt_priceGemUpgrade.SetString(GetPriceUpgrade(index, level, false).ToString());
            }

            if (owned)
                UnlockShipInScrollview(index);
            else
                LockShipInScrollview(index);

            SetDataCardShip2UI(index);
        }

        /// <summary>
        /// Cards held against the cards the next step needs: crafting for a locked ship, the next
        /// up rank for an owned one; at rank S only the count is shown.
        /// </summary>
        public void SetDataCardShip2UI(int index)
        {
            int level = PlayerPrefs.GetInt(key_pref_upgrade + index.ToString());
            int cards = CardShipManager.GetCardMainShip(index);
            int require = 0;
            if (level == 0)
                require = dataShips[index].shipPrice.requireCardCraft;
            else if (GetRank(level) != RankShip.S)
                require = dataShips[index].conditionUprank[(int)GetRank(level)].requireCards;

            CardContainUI cardUI = shipsUI[index].cardshipUI;
            if (require > 0)
            {
                cardUI.txt_cardprocess.SetString(string.Format("{0}/{1}", cards, require));
                cardUI.tr_cardprocess.localScale = new Vector3(Mathf.Clamp01((float)cards / require), 1f, 1f);
            }
            else
            {
                cardUI.txt_cardprocess.SetString(cards.ToString());
                cardUI.tr_cardprocess.localScale = Vector3.one;
            }
        }

        public static RankShip GetRank(int level)
        {
            if (level <= SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_C)
                return RankShip.C;
            if (level <= SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_B)
                return RankShip.B;
            if (level <= SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_A)
                return RankShip.A;
            return RankShip.S;
        }

        /// <summary>
        /// The last level of ranks C, B and A, where only an up rank goes further.
        /// </summary>
        public static bool IsRankMax(int level)
        {
            return level == SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_C
                || level == SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_B
                || level == SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_A;
        }

        /// <summary>
        /// An owned ship below 100 that is not at the top of its rank.
        /// </summary>
        public static bool CanUpgrade(int level)
        {
            return level > 0 && level < SuperShipConfig.MAX_UPGRADE_MAINSHIP && !IsRankMax(level);
        }

        /// <summary>
        /// Price of the step from level to level + 1: the ship's own table in rank C, the unit
        /// price of ranks B, A and S above it (an up rank pays the unit price of the new rank).
        /// </summary>
        public static int GetPriceUpgrade(int index, int level, bool usingGold)
        {
            switch (GetRank(level + 1))
            {
                case RankShip.C:
                    DataXMl.MainShipData data = DataXMl.XMLManager.GetInstance().LoadDataMainShip(index);
                    return usingGold ? data.upgrades[level].PriceUpgradeGold : data.upgrades[level].PriceUpgradeGem;
                case RankShip.B:
                    return usingGold ? SuperShipConfig.UPGRADE_UNIT_RANK_B_GOLDS : SuperShipConfig.UPGRADE_UNIT_RANK_B_GEMS;
                case RankShip.A:
                    return usingGold ? SuperShipConfig.UPGRADE_UNIT_RANK_A_GOLDS : SuperShipConfig.UPGRADE_UNIT_RANK_A_GEMS;
                default:
                    return usingGold ? SuperShipConfig.UPGRADE_UNIT_RANK_S_GOLDS : SuperShipConfig.UPGRADE_UNIT_RANK_S_GEMS;
            }
        }

        /// <summary>
        /// The damage BaseMainShip flies with at this level.
        /// </summary>
        int GetDamage(int index, int level)
        {
            int[] baseDamageSuperShip = { SuperShipConfig.BASE_DAMAGE_SS_6, SuperShipConfig.BASE_DAMAGE_SS_7, SuperShipConfig.BASE_DAMAGE_SS_8, SuperShipConfig.BASE_DAMAGE_SS_9, SuperShipConfig.BASE_DAMAGE_SS_10 };
            int damageUpgradetoB = index < 5 ? dataShips[index].upgrades[SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_C].Damage : baseDamageSuperShip[index - 5];
            switch (GetRank(level))
            {
                case RankShip.C:
                    return dataShips[index].upgrades[level].Damage;
                case RankShip.B:
                    return damageUpgradetoB + (level - SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_C) * SuperShipConfig.DAMAGE_UNIT_RANK_B;
                case RankShip.A:
                    return damageUpgradetoB + SuperShipConfig.AMOUNT_UPGRADE_RANK_B * SuperShipConfig.DAMAGE_UNIT_RANK_B
                        + (level - SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_B) * SuperShipConfig.DAMAGE_UNIT_RANK_A;
                default:
                    return damageUpgradetoB + SuperShipConfig.AMOUNT_UPGRADE_RANK_B * SuperShipConfig.DAMAGE_UNIT_RANK_B
                        + SuperShipConfig.AMOUNT_UPGRADE_RANK_A * SuperShipConfig.DAMAGE_UNIT_RANK_A
                        + (level - SuperShipConfig.COUNT_UPGRADE_TO_MAX_RANK_A) * SuperShipConfig.DAMAGE_UNIT_RANK_S;
            }
        }
    }
}
