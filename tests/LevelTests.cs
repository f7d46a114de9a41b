using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A campaign level played from Home: the level's planet, the difficulty and the play button load
/// Loading, then level{N} (host/LevelScenes.cs). The ship fires by itself; a held finger steers it.
/// Every enemy path crosses (0, 2): a finger at (540, 480) keeps the ship below that point, in
/// the line of fire, and one at (540, 1248) puts it on that point, in the enemies' way.
/// </summary>
public class LevelTests
{
    static string[] Play(int levelIndex, params string[] then)
    {
        return new[] { "wait 3", "call level" + (levelIndex + 1) + "/unlock:Button.onClick", "call ClickEvents.ChooseDifficultly normal", "call SelectedLevelManager.StartBattle" }.Concat(then).ToArray();
    }

    static XmlDocument LevelProgress(JObject prefs)
    {
        XmlDocument levels = new XmlDocument();
        levels.LoadXml((string)prefs["leveldata"]);
        return levels;
    }

    [Fact]
    public void LevelOneIsWonAndItsStarsGoldAndUnlockAreSavedForHome()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1}"))
        {
            string output = run.Run(Play(0, "touch 540 480", "wait 40", "show DialogEndGame", "call DialogEndGame/bt_home:Button.onClick", "wait 4", "show Canvas"));
            Assert.DoesNotContain("\nError: ", output);
            string summary = HostRun.After(output, "show DialogEndGame");
            Assert.Contains("scene level1", summary);
            Assert.Contains("btnNextLevel", summary);
            Assert.Contains("scene Home", HostRun.After(output, "show Canvas"));
            // Every enemy shot down and no hit taken: all three stars, which pay 200, 300 and 400
            // gold on top of the coins picked up.
            Assert.Contains("txtSumaryDestroyEnemies  \"100%\"", summary);
            int coins = int.Parse(Regex.Match(summary, "txtSumaryGold  \"(\\d+)\"").Groups[1].Value);
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(3, (int)prefs["star"]);
            Assert.Equal(20000 + coins + 900, (int)prefs["gold"]);
            XmlDocument levels = LevelProgress(prefs);
            Assert.Equal("1", levels.SelectSingleNode("/AllLevel/level[1]/Normal/Star3").InnerText);
            Assert.Equal("1", levels.SelectSingleNode("/AllLevel/level[2]/unlock").InnerText);
            // A campaign play counts toward "Play games".
            XmlDocument achievements = new XmlDocument();
            achievements.LoadXml((string)prefs["achievementxml"]);
            Assert.Equal("1", achievements.SelectSingleNode("//Conquest[@t_key='achievement_totalplayedtimes']/progress").InnerText);
        }
    }

    [Fact]
    public void ALevelIsLostWhenTheShipDiesAndNoReviveIsTaken()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1}"))
        {
            string output = run.Run(Play(0, "touch 540 1248", "wait 25", "show MenuRevive",
                "call bt_reviveVideo:Button.onClick", "wait 1", "call MenuRevive/Panel/bt_cancel:Button.onClick", "wait 2", "show Canvas"));
            Assert.DoesNotContain("\nError: ", output);
            Assert.Contains("bt_reviveGold", HostRun.After(output, "show MenuRevive"));
            Assert.Contains("no rewarded video", HostRun.After(output, "call bt_reviveVideo:Button.onClick"));
            string screen = HostRun.After(output, "show Canvas");
            Assert.Contains("DialogEndGame", screen);
            Assert.Contains("ArrowUpgrade", screen);
            Assert.DoesNotContain("MenuRevive", screen);
            Assert.DoesNotContain("btnNextLevel", screen);
            JObject prefs = JObject.Parse(run.Prefs);
            Assert.Equal(1, (int)prefs["count_failed_level_1"]);
            Assert.Equal(0, (int)prefs["star"]);
            XmlDocument levels = LevelProgress(prefs);
            Assert.Equal("0", levels.SelectSingleNode("/AllLevel/level[1]/Normal/Star1").InnerText);
            Assert.Equal("0", levels.SelectSingleNode("/AllLevel/level[2]/unlock").InnerText);
        }
    }

    [Fact]
    public void NextLevelStartsTheFollowingLevelAndRestartTheSameLevelAgain()
    {
        using (HostRun run = new HostRun("{\"OnboardingComplete\": 1, \"traindone\": 1}"))
        {
            // Level 1 won, then level 2 lost; each end screen's button goes through Home.
            string output = run.Run(Play(0, "touch 540 480", "wait 40", "call btnNextLevel:Button.onClick", "wait 6", "show Canvas",
                "touch 540 1248", "wait 25", "call MenuRevive/Panel/bt_cancel:Button.onClick", "wait 2", "call btnRestart:Button.onClick", "wait 6", "show DialogEndGame"));
            Assert.DoesNotContain("\nError: ", output);
            Assert.Contains("scene level2", HostRun.After(output, "show Canvas"));
            // Level 2 afresh, its end screen closed.
            string again = HostRun.After(output, "show DialogEndGame");
            Assert.Contains("scene level2", again);
            Assert.DoesNotContain("\nDialogEndGame", again);
        }
    }

    [Fact]
    public void TheFifthLevelEndsWithTheFirstBossFoughtToVictory()
    {
        // A save with levels 1 to 4 passed on normal, so level 5 is open.
        XmlDocument map = new XmlDocument();
        map.LoadXml(((TextAsset)Resources.Load("AllLevel/LevelMap", typeof(TextAsset))).text);
        XmlNodeList levels = map.SelectNodes("/AllLevel/level");
        for (int i = 0; i < 5; i++)
        {
            levels[i].SelectSingleNode("unlock").InnerText = "1";
            if (i < 4) levels[i].SelectSingleNode("Normal/Star1").InnerText = "1";
        }
        JObject save = new JObject { ["OnboardingComplete"] = 1, ["traindone"] = 1, ["leveldata"] = map.OuterXml };
        using (HostRun run = new HostRun(save.ToString()))
        {
            string output = run.Run(Play(4, "touch 540 480", "wait 8", "show BOSS_Boss1", "wait 25", "show BOSS_Boss1", "wait 90", "show DialogEndGame"));
            Assert.DoesNotContain("\nError: ", output);
            // Hidden during the waves, then shown with its guns and head gun.
            string waves = HostRun.After(output, "show BOSS_Boss1");
            Assert.Contains("scene level5", waves);
            Assert.DoesNotContain("\nBOSS_Boss1", waves);
            string boss = output.Substring(output.LastIndexOf("> show BOSS_Boss1", StringComparison.Ordinal));
            Assert.Contains("\nBOSS_Boss1", boss);
            Assert.Contains("MiniGun1", boss);
            Assert.Contains("WingGun2", boss);
            Assert.Contains("GunHead", boss);
            // Its guns, arms and hull broken, the level is won and the next one opens.
            Assert.Contains("btnNextLevel", HostRun.After(output, "show DialogEndGame"));
            XmlDocument progress = LevelProgress(JObject.Parse(run.Prefs));
            Assert.Equal("1", progress.SelectSingleNode("/AllLevel/level[5]/Normal/Star1").InnerText);
            Assert.Equal("1", progress.SelectSingleNode("/AllLevel/level[6]/unlock").InnerText);
        }
    }
}
