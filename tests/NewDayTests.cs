/*
 * Checks that a start whose saved date is an earlier day clears the online reward timer, the
 * general daily quest count and a claimed quest's progress and completion, while a start on the
 * same day keeps all of them; either way the saved date ends up as today.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class NewDayTests
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ANewDayResetsTheOnlineTimerTheDailyQuestsAndTheBoxMeterTheSameDayKeepsThem(bool newDay)
    {
        JObject before = new JObject
        {
            ["OnboardingComplete"] = 1,
            ["LastDateTime"] = newDay ? "2020-01-01" : DateTime.Now.ToString("yyyy-MM-dd"),
            ["onlinerewardtimer"] = 500,
            ["general_daily_quest"] = 3,
            // The first daily quest claimed; the rest of the list comes from the game's data.
            ["dailyquestxml"] = "<DailyQuestCollection><Conquests><Conquest id=\"1\" detail=\"Destroy 1000 enemies\" t_key=\"quest_destroy1000enemies\">"
                + "<complete>true</complete><require>1000</require><progress>1000</progress><reward>1000</reward><reward_plus>0</reward_plus>"
                + "</Conquest></Conquests></DailyQuestCollection>",
        };
        using (HostRun run = new HostRun(before.ToString()))
        {
            // Three seconds let Home start before the saved prefs are read.
            run.Run("wait 3");
            JObject prefs = JObject.Parse(run.Prefs);
            // The first Conquest is the claimed quest seeded above.
            XElement quest = XDocument.Parse((string)prefs["dailyquestxml"]).Descendants("Conquest").First();

            Assert.Equal(newDay ? 0 : 500, (int)prefs["onlinerewardtimer"]);
            Assert.Equal(newDay ? 0 : 3, (int)prefs["general_daily_quest"]);
            Assert.Equal(newDay ? 0 : 1000, (int)quest.Element("progress"));
            Assert.Equal(!newDay, (bool)quest.Element("complete"));
            Assert.Equal(DateTime.Now.Date, DateTime.Parse((string)prefs["LastDateTime"]).Date);
        }
    }
}
