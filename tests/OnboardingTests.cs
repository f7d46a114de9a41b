using System;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The first run: the onboarding mission (host/OnboardingScene.cs) that a fresh data folder starts
/// with, and the tutorial of the first normal-difficulty level (Training). A held finger at
/// (540, 480) keeps the ship at (0, -2).
/// </summary>
public class OnboardingTests
{
    [Fact]
    public void AFirstRunPlaysTheOnboardingMissionUntilItsBossLasersTheShipThenGoesHome()
    {
        using (HostRun run = new HostRun())
        {
            string output = run.Run("wait 3", "touch 540 480", "wait 60", "show BOSS_Onboarding", "wait 120", "show");
            Assert.DoesNotContain("\nError: ", output);
            string boss = HostRun.After(output, "show BOSS_Onboarding");
            Assert.Contains("scene Onboarding", boss);
            Assert.Contains("MainCannon", boss);
            Assert.Contains("scene home", HostRun.After(output, "show"));
            Assert.Equal(1, (int)JObject.Parse(run.Prefs)["OnboardingComplete"]);
        }
    }

    [Fact]
    public void TheFirstNormalLevelTeachesMovingThenAFreeShieldThenAFreeBomb()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1}"))
        {
            string output = run.Run("wait 3", "call level1/unlock:Button.onClick", "call ClickEvents.ChooseDifficultly normal", "call SelectedLevelManager.StartBattle",
                "touch 540 480", "wait 6", "show LockCanvas", "release", "touch 540 480", "wait 6", "show btn_Shield",
                "call btn_Shield:Button.onClick", "wait 6", "show btn_Bomb", "call btn_Bomb:Button.onClick", "wait 4", "show Canvas");
            Assert.DoesNotContain("\nError: ", output);
            // The hand shows the move with the touch locked; the tap frees a shield, the shield a bomb.
            Assert.Contains("\nLockCanvas", HostRun.After(output, "show LockCanvas"));
            Assert.Contains("txt_count  \"1\"", HostRun.After(output, "show btn_Shield"));
            Assert.Contains("txt_count  \"1\"", HostRun.After(output, "show btn_Bomb"));
            Assert.DoesNotContain("LockCanvas", HostRun.After(output, "show Canvas"));
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(1, (int)prefs["traindone"]);
            // The tutorial's shield and bomb are free: the saved stock is untouched.
            Assert.Equal(1, (int)prefs["shield"]);
            Assert.Equal(1, (int)prefs["bomb"]);
        }
    }
}
