/*
 * Drives the game through HostRun command scripts to check that campaign, arena and achievement
 * progress are kept: a chosen difficulty carries into the next Run call, the level map refuses a
 * locked level or a crazy start without enough stars, a fully won arena pays one box, and
 * tiny-ship upgrades count toward their achievement. Each test either starts from the Home save or
 * builds one by editing the game's own XML resources and storing the XML as a string inside a JSON
 * prefs object. It then runs commands and reads back either the printed dump or run.Prefs.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// A save with only onboarding done, for tests that need no other saved state.
    /// </summary>
    const string Home = "{\"OnboardingComplete\": 1}";

    [Fact]
    public void ADifficultyChosenForALevelIsTheOneTheNextStartShows()
    {
        using (HostRun run = new HostRun(Home))
        {
            // The difficulty is chosen in one Run call and read in the next, so the asserts see
            // only what was kept between them.
            run.Run("wait 3", "call ClickEvents.ChooseDifficultly hard");
            string output = run.Run("wait 3", "show MissionBar");
            // Level 1's hard rewards; normal ones are 200, 300, 400.
            Assert.Contains("child4  \"600\"", output);
            Assert.Contains("child4  \"800\"", output);
        }
    }

    [Fact]
    public void TheMapRefusesALockedLevelCrazyBeforeTheHardStarAndALevelWithoutItsStars()
    {
        // Levels 1 to 11 open, 3 stars: level 11 asks for 15.
        XmlDocument map = new XmlDocument();
        // Starts from the shipped level map, so the save differs from a real one only in the
        // unlock flags set below.
        map.LoadXml(((TextAsset)Resources.Load("AllLevel/LevelMap", typeof(TextAsset))).text);
        // XPath positions are 1-based, so this opens the first eleven level nodes and leaves level
        // 12 as shipped.
        foreach (XmlNode level in map.SelectNodes("/AllLevel/level[position() <= 11]")) level.SelectSingleNode("unlock").InnerText = "1";
        // The edited map goes into the prefs as one XML string under leveldata.
        JObject save = new JObject { ["OnboardingComplete"] = 1, ["traindone"] = 1, ["star"] = 3, ["leveldata"] = map.OuterXml };
        using (HostRun run = new HostRun(save.ToString()))
        {
            // Level 12 is tapped first to check the refusal, then level 11 is chosen with crazy
            // and started, which with 3 of 15 stars should raise the star dialog instead of a
            // battle.
            string output = run.Run("wait 3", "call level12/unlock:Button.onClick", "call level11/unlock:Button.onClick",
                "call ClickEvents.ChooseDifficultly crazy", "call SelectedLevelManager.StartBattle", "wait 3", "show DialogRequireStarUnlock");
            Assert.Contains("tap refused: SelectedLevelManager/ContentAllLevel/level12/unlock is hidden", output);
            // HostRun.After keeps only the output after the dialog's show command, so the asserts
            // below cannot match text from earlier commands.
            string dialog = HostRun.After(output, "show DialogRequireStarUnlock");
            Assert.Contains("scene Home", dialog);
            Assert.Contains("child2  \"3\"", dialog);
            Assert.Contains("child4  \"15\"", dialog);
            XmlDocument levels = new XmlDocument();
            levels.LoadXml((string)JObject.Parse(run.Prefs)["leveldata"]);
            // Crazy was not taken for level 11.
            Assert.Equal("0", levels.SelectSingleNode("/AllLevel/level[11]/LastDifficultly").InnerText);
        }
    }

    [Fact]
    public void AnArenaWonToItsLastRoundPaysOneRewardBoxOnce()
    {
        // Every round of the first arena won.
        XmlDocument arenas = new XmlDocument();
        arenas.LoadXml(((TextAsset)Resources.Load("Arena/Arena", typeof(TextAsset))).text);
        // Setting each level's Process to its RequireWin marks every round of the first arena as
        // won.
        foreach (XmlNode level in arenas.SelectNodes("/Gladiator/Arena[1]/Level")) level["Process"].InnerText = level["RequireWin"].InnerText;
        JObject save = new JObject { ["OnboardingComplete"] = 1, ["traindone"] = 1, ["pref_arena_xml"] = arenas.OuterXml };
        using (HostRun run = new HostRun(save.ToString()))
        {
            // The box is tapped twice with a wait between, so a second payout would show up as a
            // second ship key.
            run.Run("wait 3", "call ClickEvents.PlayModeClickEvent arena", "wait 1", "call screenLevelArena/child0/bt_collect:Button.onClick",
                "call screenLevelArena/child0/Reward/child1/img_box:Button.onClick", "wait 1", "call screenLevelArena/child0/Reward/child1/img_box:Button.onClick", "wait 1");
            // The box gives one of ships 5 to 9, and the second tap on it nothing more.
            Assert.Single(JObject.Parse(run.Prefs).Properties(), p => Enumerable.Range(5, 5).Any(ship => p.Name == "StatusUpgradeMainShip" + ship));
        }
    }

    /// <summary>
    /// The two cases fall one short of and exactly on the first tier, so an off-by-one in counting
    /// flips one of them.
    /// </summary>
    [Theory]
    [InlineData(4, false)]
    [InlineData(5, true)]
    public void TinyShipUpgradesCountTowardTheirAchievementTierInALaterRun(int upgrades, bool tierClaimed)
    {
        using (HostRun run = new HostRun(Home))
        {
            // The upgrade button of the first tiny ship in the list.
            string upgrade = "call ContentAllTiniShip/child0/child1/child1/child1:Button.onClick";
            // Builds "wait 3" followed by the upgrade command repeated; with upgrades = 4 that is
            // five commands.
            run.Run(new[] { "wait 3" }.Concat(Enumerable.Repeat(upgrade, upgrades)).ToArray());
            // A claimable achievement's panel moves to the top, its claim button shown.
            run.Run("wait 3", "call AchievementManager/_containPanels/Panel (1)/child5:Button.onClick");

            // Single throws if the achievement XML holds no Conquest with this key or more than
            // one.
            XElement conquest = XDocument.Parse((string)JObject.Parse(run.Prefs)["achievementxml"]).Descendants("Conquest")
                .Single(c => (string)c.Attribute("t_key") == "achievement_upgradetinyship");
            // Progress must equal the number of upgrade taps, e.g. 4 for the first case.
            Assert.Equal(upgrades, (int)conquest.Element("progress"));
            // The first tier needs 5.
            Assert.Equal(tierClaimed, (bool)conquest.Descendants("LevelConquest").First().Element("complete"));
        }
    }
}
