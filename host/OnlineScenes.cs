// The host's part of the online scenes. A PvP match plays the campaign's level{N} scene; an arena
// match plays Arena{i}_Level{j}, a level scene whose waves LevelManager reads from
// ArenaLevels/Arena{i}_Level{j} and whose boss, when the round drew one, is an arena boss. Both
// level scenes hold the battle screens GeneralData spawns when a match starts (PVPPrefab,
// ARENAPrefab): RealTimePVPManager with the opponent's live numbers, the player's own bars, the
// result screen and the rematch dialogs.
using System.Linq;
using UnityEngine;
using VELDANIA.PVP;

public static partial class Scenes
{
    /// <summary>The opponent's booster bars and the player's upgrade bar: a light per weapon level.</summary>
    const int BoosterBars = 5;

    /// <summary>The arena bosses' health, in multiples of the arena enemies' base health (GeneralData's 8500).</summary>
    const int ArenaBossBaseHealth = 8500;

    static bool BuildArenaLevel(string name)
    {
        if (Data("ArenaLevels/" + name) == null) return false;
        BuildLevelScene(WaveCount);
        return true;
    }

    /// <summary>
    /// Home's PvP and arena dialogs closed as the scene opens: an invitation is shown only while
    /// its dialog is closed, and a request's failure opens its message.
    /// </summary>
    static void HomeOnlineDialogsClosed()
    {
        VELDANIA.App.PvP.PVPManager pvp = Object.FindObjectOfType<VELDANIA.App.PvP.PVPManager>();
        VELDANIA.UIHome.ArenaManager arena = Object.FindObjectOfType<VELDANIA.UIHome.ArenaManager>();
        foreach (GameObject dialog in new[] { pvp.DialogInvitation, pvp.m_dialog_overlap_request, arena.DialogInviteArena, arena.dialogMessagePopup }) dialog.SetActive(false);
    }

    /// <summary>GeneralData's battle screens for a PvP match and an arena match.</summary>
    static void OnlinePrefabs(GeneralData general)
    {
        Put(general, "PVPPrefab", BattleScreen("PVP"));
        GameObject arena = BattleScreen("ARENA");
        arena.GetComponent<RealTimePVPManager>().bossArenaPrefabs = ArenaBosses(LayerMask.NameToLayer("enemy"));
        Put(general, "ARENAPrefab", arena);
    }

    /// <summary>
    /// RealTimePVPManager's screen: the opponent's health, gold, score and booster bars, the
    /// player's own bars (newUIPlayer, which PlayerClient and the manager take over), and the
    /// result screen with both players' numbers, all but the bars hidden until the match ends. Its
    /// buttons are the manager's methods (EndPVPClickEvent home / restartPVP, AcceptReplay,
    /// DeclineReplay); the arena result's ad button the code wires itself.
    /// </summary>
    static GameObject BattleScreen(string name)
    {
        GameObject go = Prefab(name);
        RealTimePVPManager pvp = go.AddComponent<RealTimePVPManager>();
        for (int i = 0; i < BoosterBars; i++) Panel(pvp.UIBoosterBarOpp, "bar" + i, false);
        Label(pvp.newUIPlayer, "totalgold");
        Label(pvp.newUIPlayer, "totalscore");
        Transform upgrades = Panel(pvp.newUIPlayer, "UpgradeBar").transform;
        for (int i = 0; i < BoosterBars; i++) Panel(upgrades, "slot" + i, false);
        Panel(pvp.newUIPlayer, "CurrentHealthPlayer");

        Transform result = pvp.EndGameUI.transform;
        foreach (string label in new[] { "NickPlayerResultTx", "DestroyPlayerTx", "GoldPlayerTx", "ScorePlayerTx", "NickOppResultTx", "DestroyOppTx", "GoldOppTx", "ScoreOppTx" })
            Put(pvp, label, Label(result, label));
        foreach (GameObject panel in new[] { pvp.EndGameUI, pvp.dialogReplay, pvp.dialogInvite, pvp.dialogToast, pvp.loadingWaitResponse }) panel.SetActive(false);
        return go;
    }

    /// <summary>
    /// The arena bosses by the ids Arena.xml's arenas list (BossID, below
    /// ArenaConfig.maxBossPrefabsArena): each one of the bosses (BossScenes.cs), hidden as child 0
    /// of its prefab for LevelManager to show after the last wave of a round that drew one.
    /// </summary>
    static GameObject[] ArenaBosses(int enemyLayer)
    {
        return ArenaBossBuilders.Select((boss, i) => BossPrefab("BossArena" + i, boss(ArenaBossBaseHealth, enemyLayer))).ToArray();
    }
}
