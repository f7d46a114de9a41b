/*
 * Drives purchases in the ship screens through HostRun and checks the saved prefs: buying main
 * ship 2 with gold, crafting main ship 3 from cards, and an in-app purchase the store leaves
 * unpaid. Each test starts from a save with onboarding done plus the currency under test, runs the
 * taps, then parses run.Prefs.
 */
using Newtonsoft.Json.Linq;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The buy button on ship 2's locked panel, shared by the gold and in-app tests.
    /// </summary>
    const string OpenBuyDialogOfShip2 = "call MainShipUI/tr_shipContain/child2/LockShipContain/bt_buy:Button.onClick";

    // Main ship 2 costs 50000 gold; the starter wallet adds 20000 to what the prefs hold.
    [Theory]
    [InlineData(40000, 10000, 1)]
    [InlineData(20000, 40000, 0)]
    public void BuyingAShipWithGoldTakesThePriceAndUnlocksItOnlyWhenTheGoldIsThere(int gold, int goldAfter, int shipStatus)
    {
        // With 40000 saved the wallet holds 60000, and paying 50000 leaves 10000 with the ship
        // unlocked; with 20000 it holds 40000, too little, so nothing is taken.
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"gold\": " + gold + "}"))
        {
            run.Run("wait 3", "call MainShipUI.SelectShipClickEvent 2", OpenBuyDialogOfShip2,
                "call MainShipUI/tr_DialogBuyShip/bt_buyShipUsingGold:Button.onClick");
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(goldAfter, (int)prefs["gold"]);
            // The status key can be absent when the ship was never unlocked, which counts as 0.
            Assert.Equal(shipStatus, (int?)prefs["StatusUpgradeMainShip2"] ?? 0);
        }
    }

    // Main ship 3 is crafted from 45 cards.
    [Theory]
    [InlineData(44, 44, 0)]
    [InlineData(50, 5, 1)]
    public void AShipIsCraftedOnlyFromEnoughCardsWhichItTakes(int cards, int cardsAfter, int shipStatus)
    {
        // With 50 cards crafting takes 45 and leaves 5; with 44 the craft is refused and all 44
        // stay.
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"changeKeyCardMainship\": 1, \"cardmainship3\": " + cards + "}"))
        {
            run.Run("wait 3", "call ProfileManager.ShowPopupCraftShip 3", "call PopupCraftShip/child1/child8:Button.onClick");
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(cardsAfter, (int)prefs["cardmainship3"]);
            Assert.Equal(shipStatus, (int?)prefs["StatusUpgradeMainShip3"] ?? 0);
        }
    }

    [Fact]
    public void AShipPurchaseTheStoreAnswersUnpaidLeavesWalletAndShipsAsTheyWere()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1}"))
        {
            // The wait lets the store's answer arrive before the prefs are read.
            string output = run.Run("wait 3", "call MainShipUI.SelectShipClickEvent 2", OpenBuyDialogOfShip2,
                "call MainShipUI/tr_DialogBuyShip/bt_buyShipUsingIAP:Button.onClick", "wait 1");
            Assert.Contains("purchase of mainship_2 failed", output);
            JObject prefs = JObject.Parse(run.Prefs);
            // The starter wallet of 20000 gold and 200 gems is untouched, and the ship's status
            // key is never written at all.
            Assert.Equal(20000, (int)prefs["gold"]);
            Assert.Equal(200, (int)prefs["gem"]);
            Assert.Null(prefs["StatusUpgradeMainShip2"]);
        }
    }
}
