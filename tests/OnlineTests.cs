using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using PhotonRelay;
using Xunit;

/// <summary>
/// Online play: two starts (HostSession) on this machine find each other through the Photon relay
/// (stubs/PhotonRelay, run here), load together, play a level each and settle the stake, each by
/// its own code (host/OnlineScenes.cs). A player's Home connects to Photon when a device id is
/// saved; the PvP and arena panels react only while open. The match results go to the REST server
/// (stubs/RestServer, run here on the game's VELDANIA_API_URL).
/// A ship left alone stays at the bottom of the screen and fires; one held at (540, 1248) sits
/// where every enemy path crosses and is shot down.
/// </summary>
public class OnlineTests
{
    /// <summary>The first normal bet button's stake, in gold.</summary>
    const int Stake = 500;

    /// <summary>A player's save: a device id and a name, and how far main ship 0 is upgraded (81: rank S).</summary>
    static string Save(string id, string name, int upgrade = 1)
    {
        return new JObject { ["OnboardingComplete"] = 1, ["key_prefs_device_id"] = id, ["key_dev_display_name"] = name, ["StatusUpgradeMainShip0"] = upgrade }.ToString();
    }

    static int Gold(HostSession host)
    {
        return (int)JObject.Parse(host.Prefs)["gold"];
    }

    /// <summary>The number a label of the last show printed, e.g. GoldPlayerTx  "35".</summary>
    static int Number(string shown, string label)
    {
        Match m = Regex.Match(shown, label + "  \"(-?\\d+)%?\"");
        Assert.True(m.Success, "no " + label + " in\n" + shown);
        return int.Parse(m.Groups[1].Value);
    }

    /// <summary>The scene the start is in.</summary>
    static string Scene(HostSession host)
    {
        MatchCollection scenes = Regex.Matches(host.Output, "\nscene (\\S+)");
        return scenes[scenes.Count - 1].Groups[1].Value;
    }

    /// <summary>Home, connected to Photon and in its lobby.</summary>
    static void Online(HostSession host, params HostSession[] others)
    {
        host.Until("Connected to Server Arena", 20, others);
        // The lobby is joined right after; its answer is handled in the next frames.
        Thread.Sleep(200);
        host.Send("wait 0.5");
    }

    static void FindPvP(HostSession host)
    {
        host.Send("call ClickEvents.PlayModeClickEvent pvp");
        host.Send("call PVPManager/containButtonNormalBet/child0:Button.onClick");
        host.Send("call PVPManager/btnFindMatch:Button.onClick");
    }

    /// <summary>The relay, the REST server and what the starts need to reach them.</summary>
    sealed class Servers : IDisposable
    {
        public readonly RelayServer Relay = new RelayServer();
        public readonly string Data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veldania-test-" + Guid.NewGuid().ToString("N"))).FullName;
        public readonly RestServer.TopPlayerServer Rest;
        public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

        public Servers()
        {
            Relay.Start(0);
            Environment["VELDANIA_PHOTON"] = "127.0.0.1:" + Relay.Port;
            // The REST server on a free loopback port, which the starts' remote config serves.
            int port = TestSetup.FreePort();
            Environment["VELDANIA_API_URL"] = "http://127.0.0.1:" + port;
            Rest = new RestServer.TopPlayerServer(Path.Combine(Data, "players.json"));
            Rest.Start(port);
        }

        /// <summary>A player's record as the REST server saved it.</summary>
        public JObject Player(string id)
        {
            return (JObject)JArray.Parse(File.ReadAllText(Path.Combine(Data, "players.json"))).First(p => (string)p["player"]["player_id"] == id);
        }

        public void Dispose()
        {
            Relay.Stop();
            Rest.Stop();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }

    [Fact]
    public void AQuickLoginFromTheProfileSavesANewPlayerOnTheServerAndGoesOnline()
    {
        using (Servers servers = new Servers())
        using (HostSession host = new HostSession("{\"OnboardingComplete\": 1}", servers.Environment))
        {
            System.Collections.Concurrent.ConcurrentQueue<string> relayLog = new System.Collections.Concurrent.ConcurrentQueue<string>();
            servers.Relay.Log = relayLog.Enqueue;
            host.Send("wait 3");
            host.Send("call ProfileManager.ShowProfile");
            // Google's sign-in answers cancelled: the login panel stays, no player is saved.
            host.Send("call LoginManager/loginPanel/bt_googleLogin:Button.onClick");
            host.Send("show LoginManager");
            Assert.Contains("Google sign-in: Canceled", host.Output);
            Assert.Contains("bt_quickLogin", host.After("show LoginManager"));
            Assert.Null(JObject.Parse(host.Prefs)["key_prefs_device_id"]);
            host.Send("call LoginManager/loginPanel/bt_quickLogin:Button.onClick");
            host.Until("Login status 0", 20);
            host.Send("show LoginManager");
            host.Send("show PopupProfile");

            Assert.DoesNotContain("loginPanel", host.After("show LoginManager"));
            Assert.Contains("VELDANIA_Player", host.After("show PopupProfile"));
            JObject prefs = JObject.Parse(host.Prefs);
            Assert.Equal(0, (int)prefs["LoginType"]);
            string id = (string)prefs["key_prefs_device_id"];
            Assert.Equal("VELDANIA Player", (string)servers.Player(id)["player"]["player_name"]);
            // Home went online before the login; the relay then knows the player by the saved id.
            Func<bool> known = () => relayLog.Any(l => l.Contains(" connected: " + id + " "));
            for (int i = 0; i < 40 && !known(); i++) host.Run(0.5f);
            Assert.True(known(), string.Join("\n", relayLog));

            // A guest may rename: OK is enabled from six characters on.
            host.Send("call ProfileManager.ChangeName");
            host.Send("type PopupUpdateInfo/child1/child3 Ace");
            host.Send("call PopupUpdateInfo/child1/child1:Button.onClick");
            Assert.Contains("tap refused: ProfileManager/PopupUpdateInfo/child1/child1 is disabled", host.Output);
            host.Send("type PopupUpdateInfo/child1/child3 Pilot 7");
            host.Send("call PopupUpdateInfo/child1/child1:Button.onClick");
            // The server's file may be read while it writes it.
            Func<string> name = () => { try { return (string)servers.Player(id)["player"]["player_name"]; } catch (Newtonsoft.Json.JsonException) { return null; } };
            for (int i = 0; i < 50 && name() != "Pilot 7"; i++) host.Run(0.5f);
            Assert.Equal("Pilot 7", name());
        }
    }

    [Fact]
    public void TwoPlayersMeetInAPvPMatchAndTheWinnerTakesTheStake()
    {
        using (Servers servers = new Servers())
        using (HostSession a = new HostSession(Save("devA", "Alice", 81), servers.Environment))
        using (HostSession b = new HostSession(Save("devB", "Bob"), servers.Environment))
        {
            Online(a, b);
            Online(b, a);
            int goldA = Gold(a), goldB = Gold(b);
            // Alice's search opens a room and invites the lobby; Bob's search then finds it.
            FindPvP(a);
            b.Until("HandleGameBroadCastEvent", 10, a);
            FindPvP(b);
            // Matched, counted down, loaded together (each waits for the other's 100 %).
            a.Until("OnJoinedRoom: Bob", 10, b);
            b.Until("OnJoinedRoom: Alice", 10, a);
            a.Until("scene level", 20, b);
            b.Until("scene level", 5, a);
            Assert.Contains("pvpbattle loading done True", a.Output);
            Assert.Contains("pvpbattle loading done True", b.Output);
            // Alice, her ship upgraded to rank S, fights from below the enemies' paths; Bob sits
            // where they cross and is shot down.
            a.Send("touch 540 480");
            b.Send("touch 540 1248");
            b.Until("Send battle finishing...", 120, a);
            a.Until("submit pvp done", 15, b);
            b.Until("submit pvp done", 15, a);
            a.Send("show EndGameUI");
            b.Send("show EndGameUI");
            string endA = a.After("show EndGameUI"), endB = b.After("show EndGameUI");

            foreach (HostSession h in new[] { a, b }) Assert.DoesNotContain("Exception", h.Output);
            Assert.Contains("NickOppResultTx  \"Bob\"", endA);
            Assert.Contains("NickOppResultTx  \"Alice\"", endB);
            // Each saw the other's final score.
            Assert.Equal(Number(endA, "ScorePlayerTx"), Number(endB, "ScoreOppTx"));
            Assert.Equal(Number(endB, "ScorePlayerTx"), Number(endA, "ScoreOppTx"));
            // Both paid the stake; the winner gets it back twice; each keeps the gold picked up.
            Assert.Equal(goldA + Stake + Number(endA, "GoldPlayerTx"), Gold(a));
            Assert.Equal(goldB - Stake + Number(endB, "GoldPlayerTx"), Gold(b));
            Assert.Equal(1, (int)JObject.Parse(a.Prefs)["PVP_win"]);
            Assert.Equal(1, (int)JObject.Parse(b.Prefs)["PVP_lose"]);
            // The results reached the REST server, with the balances after settling.
            Assert.Equal(1, (int)servers.Player("devA")["pvp_win"]);
            Assert.Equal(1, (int)servers.Player("devB")["pvp_lose"]);
            Assert.Equal(Gold(a), (int)servers.Player("devA")["player"]["golds"]);

            // Alice asks for a rematch, Bob accepts: both stake again and load the same new level.
            int goldA2 = Gold(a), goldB2 = Gold(b);
            a.Send("call RealTimePVPManager.EndPVPClickEvent restartPVP");
            b.Until("SendBattleReplay 222222222222", 10, a);
            b.Send("call RealTimePVPManager.AcceptReplay");
            a.Until("scene LoadingPVP", 10, b);
            a.Mark();
            b.Mark();
            a.Until("scene level", 20, b);
            b.Until("scene level", 5, a);
            Assert.Equal(Scene(a), Scene(b));
            Assert.Equal(goldA2 - Stake, Gold(a));
            Assert.Equal(goldB2 - Stake, Gold(b));
        }
    }

    static void FindArena(HostSession host)
    {
        host.Send("call ClickEvents.PlayModeClickEvent arena");
        host.Send("call screenLevelArena/child0/ContainLevel/child0/icon:Button.onClick");
        host.Send("call bt_find:Button.onClick");
    }

    [Fact]
    public void TwoPlayersMeetInTheArenaAndPlayTheRoundToTheEnd()
    {
        using (Servers servers = new Servers())
        using (HostSession a = new HostSession(Save("devA", "Alice"), servers.Environment))
        using (HostSession b = new HostSession(Save("devB", "Bob"), servers.Environment))
        {
            Online(a, b);
            Online(b, a);
            int goldA = Gold(a), goldB = Gold(b);
            FindArena(a);
            b.Until("HandleGameBroadCastEvent", 10, a);
            FindArena(b);
            a.Until("scene Arena0_Level", 30, b);
            b.Until("scene Arena0_Level", 5, a);
            a.Send("touch 540 480");
            b.Send("touch 540 1248");
            a.Until("submit arena done", 120, b);
            b.Until("submit arena done", 15, a);
            a.Send("show myresult");
            b.Send("show myresult");
            a.Send("show oppresult");
            string mineA = a.After("show myresult"), mineB = b.After("show myresult"), theirsA = a.After("show oppresult");

            foreach (HostSession h in new[] { a, b }) Assert.DoesNotContain("Exception", h.Output);
            // Both played the round's scene the room's creator drew.
            Assert.StartsWith("Arena0_Level", Scene(a));
            Assert.Equal(Scene(a), Scene(b));
            Assert.Contains("txt_name  \"Bob\"", theirsA);
            Assert.Equal(Number(mineB, "txt_score"), Number(theirsA, "txt_score"));
            // Both paid the 1000-gold stake; the winner gets it back and 95 % of it on top, and a
            // win for the round's progress.
            Assert.Contains("txt_bets  \"+950\"", mineA);
            Assert.Contains("txt_bets  \"-1000\"", mineB);
            Assert.Equal(goldA + 950 + Number(mineA, "txt_gold"), Gold(a));
            Assert.Equal(goldB - 1000 + Number(mineB, "txt_gold"), Gold(b));
            Assert.Contains("<Process>1</Process>", (string)JObject.Parse(a.Prefs)["pref_arena_xml"]);
            Assert.Equal(1, (int)servers.Player("devA")["arena_win"]);
            Assert.Equal(1, (int)servers.Player("devB")["arena_lose"]);
        }
    }

    [Fact]
    public void APlayerWhoLeavesMidMatchLosesAndTheOtherWins()
    {
        using (Servers servers = new Servers())
        using (HostSession a = new HostSession(Save("devA", "Alice"), servers.Environment))
        using (HostSession b = new HostSession(Save("devB", "Bob"), servers.Environment))
        {
            Online(a, b);
            Online(b, a);
            int goldA = Gold(a), goldB = Gold(b);
            // Alice's search invites the lobby; Bob takes the invitation.
            FindPvP(a);
            b.Until("HandleGameBroadCastEvent", 10, a);
            b.Send("call PVPManager/btnAcceptInvitation:Button.onClick");
            a.Until("scene level", 30, b);
            b.Until("scene level", 5, a);
            a.Send("touch 540 480");
            b.Send("touch 540 480");
            a.Run(3, b);
            // Bob closes the game: the relay tells Alice he left.
            b.Quit();
            a.Until("submit pvp done", 10);
            a.Send("show EndGameUI");
            string endA = a.After("show EndGameUI");

            Assert.DoesNotContain("Exception", a.Output);
            Assert.Contains("NickOppResultTx  \"Bob\"", endA);
            Assert.Equal(goldA + Stake + Number(endA, "GoldPlayerTx"), Gold(a));
            Assert.Equal(1, (int)JObject.Parse(a.Prefs)["PVP_win"]);
            Assert.Equal(1, (int)servers.Player("devA")["pvp_win"]);
            // Bob's stake was taken when the match started and stays lost.
            Assert.Equal(goldB - Stake, Gold(b));
        }
    }

    [Fact]
    public void LiveNumbersAreSentAndShownAndALateUpdateIsDropped()
    {
        using (Servers servers = new Servers())
        using (HostSession a = new HostSession(Save("devA", "Alice"), servers.Environment))
        using (ScriptedOpponent bot = new ScriptedOpponent(servers.Environment["VELDANIA_PHOTON"], 20))
        {
            Online(a);
            for (int i = 0; i < 1000 && !Photon.Pun.PhotonNetwork.InRoom; i++) bot.Step();
            Assert.True(Photon.Pun.PhotonNetwork.InRoom);
            // Alice's search finds the bot's room and plays its level.
            FindPvP(a);
            a.Until("OnJoinedRoom: Bot", 10, bot.Step);
            a.Until("scene level20", 20, bot.Step);
            a.Send("touch 540 480");

            // Sequence number 3 arrives after 5: it is stale and dropped (the booster bars it would
            // light stay dark); 6 is taken.
            bot.SendNumbers(5, 500, 1);
            bot.SendNumbers(3, 300, 4);
            bot.SendNumbers(6, 600, 2);
            a.Until("UIScoreOpptxt  \"600\"", 10, () => a.Send("show UIScoreOpptxt"));
            a.Send("show UIBoosterBarOpp");
            string bars = a.After("show UIBoosterBarOpp");
            Assert.Contains("bar1", bars);
            Assert.DoesNotContain("bar2", bars);

            // Alice flies into the enemies: her health reaches the bot as it drops, numbered in order.
            a.Send("touch 540 1248");
            for (int i = 0; i < 60 && !bot.Received.Any(n => n.Health < 100); i++)
            {
                a.Run(0.5f);
                bot.Step();
            }
            Assert.Contains(bot.Received, n => n.Health < 100);
            for (int i = 1; i < bot.Received.Count; i++) Assert.True(bot.Received[i].Sequence > bot.Received[i - 1].Sequence);
            Assert.DoesNotContain("Exception", a.Output);
        }
    }

    /// <summary>
    /// An opponent scripted in this process on the Photon client stand-in (PhotonNetwork): it
    /// opens a room for a 500-gold bet on the given level as the game's search would, answers the
    /// loading with 100 %, sends the live numbers it is given, and keeps those it receives.
    /// </summary>
    sealed class ScriptedOpponent : Photon.Realtime.IConnectionCallbacks, Photon.Realtime.ILobbyCallbacks, IDisposable
    {
        public struct Numbers
        {
            public int Sequence, Health;
        }

        public readonly List<Numbers> Received = new List<Numbers>();
        readonly int level;
        bool loadingAnswered;

        public ScriptedOpponent(string relay, int level)
        {
            this.level = level;
            System.Environment.SetEnvironmentVariable("VELDANIA_PHOTON", relay);
            UnityEngine.Engine.Reset();
            Photon.Pun.PhotonNetwork.AuthValues.UserId = "bot";
            Photon.Pun.PhotonNetwork.NetworkingClient.UserId = "bot";
            Photon.Pun.PhotonNetwork.NetworkingClient.NickName = "Bot";
            Photon.Pun.PhotonNetwork.NetworkingClient.AddCallbackTarget(this);
            Photon.Pun.PhotonNetwork.NetworkingClient.EventReceived += OnEvent;
            Photon.Pun.PhotonNetwork.NetworkingClient.Connect();
        }

        /// <summary>A few frames of this process, in which what the network brought is handled.</summary>
        public void Step()
        {
            Thread.Sleep(5);
            for (int i = 0; i < 3; i++) UnityEngine.Engine.Step(1f / 60f);
        }

        /// <summary>An update of the live numbers (event 111): its sequence number, the score and the weapon level.</summary>
        public void SendNumbers(int sequence, int score, int booster)
        {
            ExitGames.Client.Photon.Hashtable data = new ExitGames.Client.Photon.Hashtable
            {
                [(byte)6] = 100, [(byte)7] = booster, [(byte)8] = score, [(byte)9] = 0, [(byte)10] = 0, [(byte)25] = sequence,
            };
            Photon.Pun.PhotonNetwork.RaiseEvent(111, data, new Photon.Realtime.RaiseEventOptions(), new ExitGames.Client.Photon.SendOptions());
        }

        void OnEvent(ExitGames.Client.Photon.EventData e)
        {
            ExitGames.Client.Photon.Hashtable data = e.Parameters[245] as ExitGames.Client.Photon.Hashtable;
            if (e.Code == 120 && !loadingAnswered)
            {
                loadingAnswered = true;
                Photon.Pun.PhotonNetwork.RaiseEvent(120, new ExitGames.Client.Photon.Hashtable { [(byte)16] = 100 }, new Photon.Realtime.RaiseEventOptions(), new ExitGames.Client.Photon.SendOptions { Reliability = true });
            }
            if (e.Code == 111) Received.Add(new Numbers { Sequence = (int)data[(byte)25], Health = (int)data[(byte)6] });
        }

        public void OnConnectedToMaster()
        {
            Photon.Pun.PhotonNetwork.JoinLobby();
        }

        public void OnJoinedLobby()
        {
            Photon.Pun.PhotonNetwork.LocalPlayer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable
            {
                ["nick"] = "Bot", ["avatar_id"] = 0, ["avatar_url"] = "", ["main_ship"] = 0, ["tiny_ship"] = 0, ["level"] = level, ["level_dif"] = 0, ["boss_id"] = -1,
            });
            Photon.Realtime.RoomOptions options = new Photon.Realtime.RoomOptions { MaxPlayers = 2, PublishUserId = true };
            options.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { ["game"] = 100, ["golds"] = Stake, ["gems"] = 0, ["arena_index"] = 0, ["arena_level"] = 0, ["play"] = 0 };
            options.CustomRoomPropertiesForLobby = new[] { "game", "golds", "gems", "play", "arena_index", "arena_level" };
            Photon.Pun.PhotonNetwork.CreateRoom(null, options, Photon.Realtime.TypedLobby.Default);
        }

        public void OnConnected() { }
        public void OnDisconnected(Photon.Realtime.DisconnectCause cause) { }
        public void OnRegionListReceived(Photon.Realtime.RegionHandler regionHandler) { }
        public void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
        public void OnCustomAuthenticationFailed(string debugMessage) { }
        public void OnLeftLobby() { }
        public void OnRoomListUpdate(List<Photon.Realtime.RoomInfo> roomList) { }
        public void OnLobbyStatisticsUpdate(List<Photon.Realtime.TypedLobbyInfo> lobbyStatistics) { }

        public void Dispose()
        {
            Photon.Pun.PhotonNetwork.NetworkingClient.EventReceived -= OnEvent;
            Photon.Pun.PhotonNetwork.Disconnect();
            for (int i = 0; i < 50 && Photon.Pun.PhotonNetwork.NetworkingClient.IsConnected; i++) Step();
            System.Environment.SetEnvironmentVariable("VELDANIA_PHOTON", null);
        }
    }
}
