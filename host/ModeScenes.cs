// The host's scenes for the other single-player modes: endless, the weekly boss event, the ship trial.
// Each is the level scene of LevelScenes.cs (BuildLevelScene) with what the mode's code asks of it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The wave ids AllLevel/LevelEndless uses.</summary>
    const int EndlessWaves = 10;

    /// <summary>The map types of the endless segments: 0-4, and 5 and 6 for the event bosses' maps.</summary>
    const int EndlessMapTypes = 7;

    /// <summary>
    /// levelEndless (Home's play button on the endless tab): LevelManager shuffles LevelEndless's
    /// waves into segments, each on the background of its map type and ending with a boss from
    /// GeneralData.BossPrefabs; EndlessMissionsInGame counts the endless missions, shown in rows
    /// in the pause menu and in the summary.
    /// </summary>
    static bool BuildEndless()
    {
        LevelManager levels = BuildLevelScene(EndlessWaves);
        List<GameObject> backgrounds = new List<GameObject>();
        for (int i = 0; i < EndlessMapTypes; i++) backgrounds.Add(Panel(levels.transform, "BackGround" + i, false));
        Put(levels, "ListBackGround", backgrounds);
        // The cloud that covers a change of background and the bonus shown when a boss dies wait hidden.
        levels.CloudChangeBackground.SetActive(false);
        levels.bonustarAnimator.SetActive(false);
        // Each boss type is one of the bosses (BossScenes.cs), as child 0 of its prefab for the spawn
        // to turn on; in endless it takes its health from the time played, not from a level (the
        // first two keep the ratios between their parts' healths, built here with level 1's).
        int enemyLayer = LayerMask.NameToLayer("enemy");
        UnityEngine.Object.FindObjectOfType<GeneralData>().BossPrefabs = EndlessBosses.Select((boss, i) => BossPrefab("BossEndless" + i, boss(LevelBaseHealth(1), enemyLayer))).ToList();

        Make<GameMissions.EndlessMissionsInGame>("EndlessMissionsInGame");
        EndGameManager endGame = UnityEngine.Object.FindObjectOfType<EndGameManager>();
        int missions = Enum.GetValues(typeof(GameMissions.MissionTitle)).Length;
        Rows(endGame.MenuPause.transform.GetChild(1).GetChild(3).GetChild(1), missions);
        Rows(endGame.DialogEndGame.transform.GetChild(6).GetChild(2), missions);
        return true;
    }

    /// <summary>
    /// levelBossEvent (EvBossData.BeginFightingBoss): no waves (LevelManager starts none in this
    /// mode), only the event's boss: the weekend's, BossScorpion, on a Saturday or Sunday (the
    /// days the event popup shows BossOfEvent_Weekend) or when the test popup's boss choice is the
    /// weekend's (EvBossData.SetBossTest 2, read while isTest is set); else the weekdays',
    /// Boss_Fighting_1.
    /// </summary>
    static bool BuildBossEvent()
    {
        BuildLevelScene(0);
        TrialResults();
        int choice = EventBossFighting.EvBossData.isTest ? EventBossFighting.EvBossData.boss_value : 0;
        bool weekend = DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday;
        if (choice == 2 || (choice == 0 && weekend)) Scorpion(LayerMask.NameToLayer("enemy"));
        else BossFighting(LayerMask.NameToLayer("enemy"));
        return true;
    }

    /// <summary>
    /// leveltrial1 (a ship's trial button): AllLevel/Leveltrial1's waves, then its boss,
    /// BossSmallRobot, built with level 10's enemy health.
    /// </summary>
    static bool BuildTrial()
    {
        LevelManager levels = BuildLevelScene(WaveCount);
        TrialResults();
        Put(levels, "BOSSGameobject", SmallRobot(LevelBaseHealth(10), LayerMask.NameToLayer("enemy")));
        return true;
    }

    /// <summary>
    /// The trial's (and boss event's) summary titles, under SumaryTrial's child 0: won, lost, time
    /// out, each hidden until the end of the game shows one.
    /// </summary>
    static void TrialResults()
    {
        Transform results = UnityEngine.Object.FindObjectOfType<EndGameManager>().SumaryTrial.transform.GetChild(0);
        foreach (string result in new[] { "won", "lost", "timeout" }) Panel(results, result, false);
    }

    // ---- the event's boss ----

    /// <summary>
    /// Boss_Fighting_1, coming down from above the screen to roam its top: two of each gun
    /// (bullets, flames, homing missiles), a body gun with three bullet patterns and a turning
    /// laser, and a head with two lasers. Its health is the remote config's times the saved
    /// event health, in five bars.
    /// </summary>
    static void BossFighting(int enemyLayer)
    {
        GameObject boss = new GameObject("Boss_Fighting_1");
        boss.transform.position = new Vector3(0f, 8f, 0f);
        boss.tag = Tags.enemy;
        boss.layer = enemyLayer;
        boss.AddComponent<SpriteRenderer>();
        boss.AddComponent<CircleCollider2D>().radius = 1.2f;
        boss.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Boss_Fighting_1 controller = boss.AddComponent<Boss_Fighting_1>();
        controller.Appear.wps = new List<Vector3> { boss.transform.position, new Vector3(0f, 2.5f, 0f) };
        controller.Appear.duration = 2f;
        controller._curveIdle = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        Put(controller, "ExplosionBoss", Explosion("ExplosionBoss", 1.5f));

        GameObject bullet = EnemyBullet("BF_1_BulletGun1", 0.15f);
        bullet.AddComponent<BF_1_BulletGun1>().m_eplosion.SetActive(false);
        GameObject missile = HomingMissile();
        controller.Gun1 = new BF_1_Gun1[2];
        controller.Gun2 = new BF_1_Gun2[2];
        controller.Gun3 = new BF_1_Gun3[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1f : 1f;
            // Bullets drift against their up axis, missiles fly along it.
            controller.Gun1[i] = Child(boss.transform, "Gun1_" + i, new Vector3(0.5f * side, -0.8f, 0f)).AddComponent<BF_1_Gun1>();
            controller.Gun1[i].gameObject.AddComponent<AudioSource>();
            Put(controller.Gun1[i], "prefab_bullet", bullet);
            controller.Gun2[i] = Child(boss.transform, "Gun2_" + i, new Vector3(0.9f * side, -0.5f, 0f)).AddComponent<BF_1_Gun2>();
            controller.Gun2[i].gameObject.AddComponent<AudioSource>();
            controller.Gun3[i] = Child(boss.transform, "Gun3_" + i, new Vector3(1.2f * side, 0f, 0f)).AddComponent<BF_1_Gun3>();
            controller.Gun3[i].gameObject.AddComponent<AudioSource>();
            controller.Gun3[i].FirePoint.localRotation = Quaternion.Euler(0f, 0f, 180f);
            Put(controller.Gun3[i], "prefab_missile", missile);
        }

        BF_1_BodyGun body = Child(boss.transform, "BodyGun", new Vector3(0f, -0.3f, 0f)).AddComponent<BF_1_BodyGun>();
        foreach (string gun in new[] { "prefab_bullet_1", "prefab_bullet_2", "prefab_bullet_3" }) Put(body, gun, bullet);
        Put(body, "LaserBeam", BossLaser(body.LaserContainer, "LaserBeam"));
        body.Orients.SetActive(false);
        controller.BodyGun = body;

        GameObject head = Child(boss.transform, "HeadGun", new Vector3(0f, -0.9f, 0f));
        head.AddComponent<AudioSource>();
        BF_1_HeadGunLaser headGun = head.AddComponent<BF_1_HeadGunLaser>();
        headGun.Sparks = new[] { Child(head.transform, "spark0", Vector3.zero).AddComponent<ParticleSystem>(), Child(head.transform, "spark1", Vector3.zero).AddComponent<ParticleSystem>() };
        headGun.Lasers = new[] { BossLaser(head.transform, "laser0").transform, BossLaser(head.transform, "laser1").transform };
        headGun.Orients = new[] { Panel(head.transform, "orient0", false), Panel(head.transform, "orient1", false) };
        controller.HeadGun = headGun;
    }

    /// <summary>A laser beam down from its holder, off until fired, with the spark it shows where it hits (child 0).</summary>
    static GameObject BossLaser(Transform holder, string name)
    {
        GameObject beam = Child(holder, name, Vector3.zero);
        beam.SetActive(false);
        Child(beam.transform, "spark", Vector3.zero).SetActive(false);
        BoxCollider2D box = beam.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.4f, 10f);
        box.offset = new Vector2(0f, -5f);
        beam.AddComponent<BF_1_LaserDamageable>();
        return beam;
    }

    /// <summary>The boss's missile: it turns toward the player for two seconds, then flies on.</summary>
    static GameObject HomingMissile()
    {
        GameObject go = Prefab("BF_1_HomingMissile");
        go.tag = Tags.bullet_enemy;
        CapsuleCollider2D body = go.AddComponent<CapsuleCollider2D>();
        body.size = new Vector2(0.2f, 0.5f);
        Rigidbody2D rigid = go.AddComponent<Rigidbody2D>();
        rigid.bodyType = RigidbodyType2D.Kinematic;
        BF_1_HomingMissile missile = go.AddComponent<BF_1_HomingMissile>();
        missile.m_collider = body;
        Put(missile, "m_rigid", rigid);
        missile.m_explosion.SetActive(false);
        return go;
    }
}
