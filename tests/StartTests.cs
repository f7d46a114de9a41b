/*
 * Checks where a start lands and what it saves: an empty save reaches Onboarding with
 * SelectedMainShip 1, while a save with onboarding done goes Home and writes the starter wallet
 * and first ships.
 */
using Newtonsoft.Json.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void AFirstStartGoesFromLoadingToOnboarding()
    {
        // No argument means the run begins with no saved prefs.
        using (HostRun run = new HostRun())
        {
            string output = run.Run("wait 3", "show");
            Assert.Contains("scene Onboarding", output);
            Assert.Equal(1, (int)JObject.Parse(run.Prefs)["SelectedMainShip"]);
        }
    }

    [Fact]
    public void AStartAfterOnboardingGoesHomeWithTheStarterWalletSaved()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1}"))
        {
            // The StaticFuntion dump holds txt_gold, so the shown gold is checked against the
            // saved value.
            string output = run.Run("wait 3", "show StaticFuntion");
            Assert.Contains("scene Home", output);
            Assert.Contains("txt_gold  \"20000\"", output);
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(20000, (int)prefs["gold"]);
            Assert.Equal(200, (int)prefs["gem"]);
            Assert.Equal(1, (int)prefs["StatusUpgradeMainShip0"]);
            Assert.Equal(1, (int)prefs["StatusUpgradeTiniShip0"]);
            Assert.Equal(1, (int)prefs["First_play"]);
        }
    }
}
