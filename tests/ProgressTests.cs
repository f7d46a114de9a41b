using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GameMissions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    const string Home = "{\"OnboardingComplete\": 1}";

    [Fact]
    public void ADifficultyChosenForALevelIsTheOneTheNextStartShows()
    {
        using (HostRun run = new HostRun(Home))
        {
            run.Run("wait 3", "call ClickEvents.ChooseDifficultly hard");
            string output = run.Run("wait 3", "show MissionBar");
            // Level 1's hard rewards; normal ones are 200, 300, 400.
            Assert.Contains("child4  \"600\"", output);
            Assert.Contains("child4  \"800\"", output);
        }
    }

    [Theory]
    [InlineData(4, false)]
    [InlineData(5, true)]
    public void TinyShipUpgradesCountTowardTheirAchievementTierInALaterRun(int upgrades, bool tierClaimed)
    {
        using (HostRun run = new HostRun(Home))
        {
            string upgrade = "call TinyShipUI/tr_shipContain/child0/UpgradeContain/bt_upgradeUsingGold:Button.onClick";
            run.Run(new[] { "wait 3" }.Concat(Enumerable.Repeat(upgrade, upgrades)).ToArray());
            run.Run("wait 3", "call AchievementManager.Claim 5");

            XElement conquest = XDocument.Parse((string)JObject.Parse(run.Prefs)["achievementxml"]).Descendants("Conquest")
                .Single(c => (string)c.Attribute("t_key") == "achievement_upgradetinyship");
            Assert.Equal(upgrades, (int)conquest.Element("progress"));
            // The first tier needs 5.
            Assert.Equal(tierClaimed, (bool)conquest.Descendants("LevelConquest").First().Element("complete"));
        }
    }

    [Fact]
    public void AnEndlessRunsKillsAddToBothKillMissionsAcrossRuns()
    {
        Engine.Reset();
        string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veldania-test-" + Guid.NewGuid().ToString("N"))).FullName;
        Application.persistentDataPath = data;
        PlayerPrefs.Reload();
        try
        {
            EndEndlessRun(7);
            PlayerPrefs.Reload();
            EndlessMissionCollection missions = EndEndlessRun(5);

            Assert.Equal(new[] { 12, 0, 12 }, missions.Conquests.Select(c => c.progress));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>An endless run's end as EndGameManager.EndlessFailed counts it, then the scene goes.</summary>
    static EndlessMissionCollection EndEndlessRun(int kills)
    {
        GameObject scene = new GameObject("EndlessMissionsInGame", typeof(EndlessMissionsInGame));
        EndlessMissionsInGame.instance.SetConquest(MissionTitle.DESTROY_ENEMYS_EASIER, kills);
        EndlessMissionsInGame.instance.SetConquest(MissionTitle.DESTROY_ENEMYS_HARDER, kills);
        EndlessMissionCollection missions = EndlessMissionsInGame.instance.container;
        UnityEngine.Object.Destroy(scene);
        Engine.Step(1f / 60f);
        return missions;
    }
}
