/*
 * Runs the game's ApiManager against an in-process RestServer.TopPlayerServer, or with nothing
 * listening, to check that login, score upload and player lookup round-trip and that a missing
 * server yields a network error. A module initializer points VELDANIA_API_URL at a free loopback
 * port before any test runs. Each test calls Fresh to reset the engine and move persistent data to
 * a new temp directory, polls with Until while stepping frames, and calls End in finally to
 * destroy the singleton clients and delete that directory.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;
using VELDANIA.Api.LeaderBoard;
using VELDANIA.Constant.PhotonAPI;
using Xunit;

public class ServerTests
{
    /// <summary>
    /// The game's REST base URL (VELDANIA_API_URL) for this test process and the starts it runs: a
    /// free loopback port, so no test reaches a server a developer runs on the default one.
    /// </summary>
    [ModuleInitializer]
    internal static void PointTheGameAtAFreePort()
    {
        // The serving test starts its server on the port read back through
        // RemoteConfigWrapper.getDomainVeldania, not on a second FreePort call, so client and
        // server agree.
        Environment.SetEnvironmentVariable("VELDANIA_API_URL", "http://127.0.0.1:" + TestSetup.FreePort());
    }

    [Fact]
    public void ALoginAndAScoreUploadReachTheServerAndAreReadBack()
    {
        string data = Fresh();
        // The player store lives in the fresh temp directory, so each test starts with no players.
        RestServer.TopPlayerServer server = new RestServer.TopPlayerServer(Path.Combine(data, "players.json"));
        server.Start(new Uri(RemoteConfigWrapper.getDomainVeldania()).Port);
        try
        {
            // As ProfileManager sends a new name, then EndGameManager the progress.
            int loginStatus = -1;
            ApiManager.Instance.DoLogin("p1", "Ace", 0, "", 3, s => loginStatus = s);
            Until(() => loginStatus != -1);
            // Read back between login and upload, so name and avatar here can only have come from
            // the login.
            PlayerModel afterLogin = GetPlayerInfo("p1");
            bool uploaded = false;
            PlayerUploadModel model = new PlayerUploadModel { player_id = "p1", player_name = "Ace", score_campaign = 1234, star_campaign = 9, endless_score_weekly = 50, avatar_id = 3 };
            ApiManager.Instance.DoSubmitPlayerInfo(model, () => uploaded = true, null);
            Until(() => uploaded);
            PlayerModel afterUpload = GetPlayerInfo("p1");

            // Asserts sit inside try so the server is stopped and the directory deleted even when
            // one fails.
            Assert.Equal(ConstantValue.STATUS_OK, loginStatus);
            Assert.Equal("Ace", afterLogin.player_name);
            Assert.Equal(3, afterLogin.avatar_id);
            Assert.Equal(1234, afterUpload.score_campaign);
            Assert.Equal(9, afterUpload.star_campaign);
            Assert.Equal(50, afterUpload.endless_score_weekly);
        }
        finally
        {
            server.Stop();
            End(data);
        }
    }

    [Fact]
    public void WithoutTheServerPlayerInfoAnswersANetworkErrorAndNoPlayer()
    {
        string data = Fresh();
        try
        {
            int status = -1;
            // Starts non-null so Assert.Null proves the callback itself passed a null player.
            PlayerModel player = new PlayerModel();
            ApiManager.Instance.GetPlayerInfo("p1", (s, p) => { status = s; player = p; });
            Until(() => status != -1);

            Assert.Equal(ConstantValue.STATUS_NETWORK_ERROR, status);
            Assert.Null(player);
        }
        finally
        {
            End(data);
        }
    }

    /// <summary>
    /// Fails the test on any status other than STATUS_OK, so callers only get a player from a
    /// successful lookup.
    /// </summary>
    static PlayerModel GetPlayerInfo(string id)
    {
        int status = -1;
        PlayerModel player = null;
        ApiManager.Instance.GetPlayerInfo(id, (s, p) => { status = s; player = p; });
        Until(() => status != -1);
        Assert.Equal(ConstantValue.STATUS_OK, status);
        return player;
    }

    /// <summary>Runs frames, letting the requests answer, until done (ten seconds at most).</summary>
    static void Until(Func<bool> done)
    {
        // done is checked before each step, so an already finished wait steps no frames;
        // Assert.True below turns a timeout into a failure.
        for (int i = 0; i < 100 && !done(); i++)
        {
            UnityWebRequest.WaitForPending(100);
            Engine.Step(1f / 60f);
        }
        Assert.True(done());
    }

    static string Fresh()
    {
        Engine.Reset();
        // The GUID in "N" form gives each test its own directory name.
        string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veldania-test-" + Guid.NewGuid().ToString("N"))).FullName;
        Application.persistentDataPath = data;
        PlayerPrefs.Reload();
        return data;
    }

    /// <summary>The clients go with their objects, so the next test's world makes its own.</summary>
    static void End(string data)
    {
        // Unity's Destroy takes effect at frame end, so the Step below is needed before the
        // directory is deleted.
        UnityEngine.Object.Destroy(ApiManager.Instance.gameObject);
        UnityEngine.Object.Destroy(RestfulClientTopPlayer.Instance.gameObject);
        Engine.Step(1f / 60f);
        Directory.Delete(data, true);
    }
}
