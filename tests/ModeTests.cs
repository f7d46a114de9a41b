using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The other single-player modes, each started from Home by the game's own buttons and played in
/// the scene the host builds for it (host/ModeScenes.cs): endless, the boss event, a ship's trial.
/// A finger at (540, 480) keeps the ship in the line of fire, one at (540, 1248) puts it in the
/// enemies' way (see LevelTests).
/// </summary>
public class ModeTests
{
    static int Label(string shown, string name)
    {
        Match m = Regex.Match(shown, name + "  \"(\\d+)\"");
        Assert.True(m.Success, "no label " + name);
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void EndlessPlaysItsShuffledSegmentsAndKeepsTheKillsForTheMissionsAndTheScoreForTheWeek()
    {
        // A returning player (no starter pack) whose first ship is at level 40, strong enough to
        // kill endless enemies and weak enough to die in their way; an earlier run left 7 kills
        // on both kill missions.
        XmlDocument earlier = new XmlDocument();
        earlier.LoadXml(((UnityEngine.TextAsset)UnityEngine.Resources.Load("Achievement/endless_missions", typeof(UnityEngine.TextAsset))).text);
        foreach (XmlNode conquest in earlier.SelectNodes("//Conquest[@id='0' or @id='2']/progress")) conquest.InnerText = "7";
        JObject save = new JObject { ["OnboardingComplete"] = 1, ["traindone"] = 1, ["First_play"] = 1, ["StatusUpgradeMainShip0"] = 40, ["endless_missions_xml"] = earlier.OuterXml };
        using (HostRun run = new HostRun(save.ToString()))
        {
            string output = run.Run("wait 3", "call ClickEvents.PlayModeClickEvent endless", "call SelectedLevelManager.StartBattle",
                "touch 540 480", "wait 6", "touch 540 1248", "wait 20", "show MenuRevive",
                "call MenuRevive/Panel/bt_cancel:Button.onClick", "wait 2", "show DialogEndGame");
            Assert.DoesNotContain("\nError: ", output);
            // LevelEndless's waves make four segments, each ending with its boss: two on maps 0-2,
            // one on map 3 and map 4's with boss 4.
            Assert.Equal(4, Regex.Matches(output, "(?m)^bosstype [0-4]$").Count);
            Assert.Contains("\nbosstype 4\n", output);
            Assert.Contains("bt_cancel", HostRun.After(output, "show MenuRevive"));

            string summary = HostRun.After(output, "show DialogEndGame");
            Assert.Contains("scene levelEndless", summary);
            Assert.Contains("\"Endless\"", summary);
            int kills = Label(summary, "txtSumaryDestroyEnemies");
            int score = Label(summary, "txtSumaryScore");
            Assert.True(kills > 0);
            Assert.Contains("\"" + (7 + kills) + " / 200\"", summary);

            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(score, (int)prefs["SCORE_ENDLESS"]);
            XmlDocument missions = new XmlDocument();
            missions.LoadXml((string)prefs["endless_missions_xml"]);
            int[] progress = missions.SelectNodes("//Conquest/progress").Cast<XmlNode>().Select(n => int.Parse(n.InnerText)).ToArray();
            // Destroy enemies, destroy bosses, destroy more enemies: this run's kills on the earlier ones.
            Assert.Equal(new[] { 7 + kills, 0, 7 + kills }, progress);
        }
    }

    /// <summary>
    /// A time zone where the device's clock reads about 3 a.m., hours from the boss event's
    /// windows (10:30, 15:30, 20:30), so Home treats the fight's result as one to claim.
    /// </summary>
    static string ZoneAtThreeInTheMorning()
    {
        int offset = ((3 - DateTime.UtcNow.Hour) % 24 + 24) % 24;
        if (offset > 14) offset -= 24;
        // The Etc zones count the other way: Etc/GMT-5 is five hours ahead of UTC.
        return "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset);
    }

    [Fact]
    public void TheBossEventFightCarriesTheBossHealthOnAndItsRatingPaysTheWeekdayPrize()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", ZoneAtThreeInTheMorning());
        // The boss left at 30 % by an earlier fight on a weekday, its prize not yet claimed.
        try
        {
            using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1, \"key_dev_display_name\": \"Pilot\", \"health_boss_event\": 0.3, \"tag_rewards_days\": \"weekdays\"}"))
            {
                // The event's test button opens the fight outside the event's hours, on the weekdays' boss.
                string output = run.Run("wait 3", "call EvBossData.ShowPopUpTestBoss", "call EvBossData.SetBossTest 1", "call btnFight:Button.onClick",
                    "touch 540 1248", "wait 30", "show MenuRevive", "call MenuRevive/Panel/bt_cancel:Button.onClick", "wait 1",
                    "show SumaryTrial", "prefs", "wait 5", "call btnBossFight:Button.onClick", "wait 1", "show EvBossData",
                    "call btnClaim:Button.onClick", "wait 5");
                Assert.DoesNotContain("\nError: ", output);
                Assert.Contains("scene levelBossEvent", HostRun.After(output, "show MenuRevive"));
                Assert.Contains("bt_cancel", HostRun.After(output, "show MenuRevive"));
                Assert.Contains("lost", HostRun.After(output, "show SumaryTrial"));

                // The fight began at the saved 30 % and took some off; the rest is saved for Home.
                string saved = HostRun.After(output, "prefs");
                JObject before = JObject.Parse(saved.Substring(saved.IndexOf('{')));
                Assert.InRange((double)before["health_boss_event"], 0.2, 0.2999);

                // Above 20 % left is a silver rating: on a weekday 10 Saber cards, 100 gold, 2 bombs, 2 shields.
                string popup = HostRun.After(output, "show EvBossData");
                Assert.Contains("scene Home", popup);
                Assert.Contains("\"SILVER PRIZE\"", popup);
                Assert.Equal(100, Label(popup, "amoundGold"));
                JObject after = JObject.Parse(run.Prefs);
                Assert.Equal((int)before["gold"] + 100, (int)after["gold"]);
                Assert.Equal((int)before["bomb"] + 2, (int)after["bomb"]);
                Assert.Equal((int)before["shield"] + 2, (int)after["shield"]);
                Assert.Equal(10, (int)after["cardmainship7"]);
                // Claimed: the next fight starts the boss afresh.
                Assert.Equal(1.0, (double)after["health_boss_event"]);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
        }
    }

    [Fact]
    public void LeavingTheBossEventFightFromThePauseMenuSavesTheBossHealth()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", ZoneAtThreeInTheMorning());
        try
        {
            using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1, \"key_dev_display_name\": \"Pilot\", \"health_boss_event\": 0.3}"))
            {
                string output = run.Run("wait 3", "call EvBossData.ShowPopUpTestBoss", "call EvBossData.SetBossTest 1", "call btnFight:Button.onClick",
                    "touch 540 1248", "wait 12", "call bt_pause:Button.onClick", "wait 1", "call MenuPause/bt_home:Button.onClick", "wait 3");
                Assert.DoesNotContain("\nError: ", output);
                Assert.InRange((double)JObject.Parse(run.Prefs)["health_boss_event"], 0.2, 0.2999);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
        }
    }

    [Fact]
    public void ATrialFliesTheLockedShipAndReturnsHomeWithoutUnlockingIt()
    {
        // The trial ends won or lost, its summary shown for three seconds, then Home.
        string[] summaries = Enumerable.Range(0, 25).SelectMany(i => new[] { "wait 2", "show SumaryTrial" }).ToArray();
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1}"))
        {
            string output = run.Run(new[] { "wait 3", "call MainShipUI.SelectShipClickEvent 2",
                "call MainShipUI/tr_shipContain/child2/LockShipContain/bt_trial:Button.onClick", "touch 540 480", "wait 6", "show ContentMainShip" }
                .Concat(summaries).Concat(new[] { "show Canvas", "show tr_shipContain" }).ToArray());
            Assert.DoesNotContain("\nError: ", output);
            string ships = HostRun.After(output, "show ContentMainShip");
            Assert.Contains("scene leveltrial1", ships);
            Assert.Contains("MainShip2", ships);
            Assert.DoesNotContain("MainShip0", ships);
            Assert.Matches("\n    (won|lost)\n", output);
            Assert.Contains("scene Home", HostRun.After(output, "show Canvas"));
            // The main ship screen opens on the ship tried, to buy it.
            Assert.Contains("tr_shipContain\n  child2\n", HostRun.After(output, "show tr_shipContain"));
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Null(prefs["StatusUpgradeMainShip2"]);
            Assert.Equal(0, (int?)prefs["SelectedMainShip"] ?? 0);
        }
        // A tiny ship's trial is the same trial, with its summary.
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1}"))
        {
            string output = run.Run(new[] { "wait 3", "call ContentAllTiniShip/child2/child1/child1/child3:Button.onClick", "touch 540 480" }
                .Concat(summaries).ToArray());
            Assert.Matches("\n    (won|lost)\n", output);
        }
    }
}
