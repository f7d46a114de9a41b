// The host's part of the bosses: each of the game's bosses as its prefab would hold it (the
// parts its code reads, their health managers, its projectiles), built from the game's own
// components with plain designer values, like the fourth boss in LevelScenes.cs. Which boss a
// scene holds: the campaign's boss levels take the numbered bosses in order and end with the
// multi-boss stage; endless and the arena draw from the bosses whose code has their mode's health.
using System;
using Boss;
using Boss.BossCentipede;
using Boss.Bullet;
using Boss.SmallRobot;
using Boss4.Manager;
using DG.Tweening;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The boss of each boss level (BossLevels order), built with the level's enemy health: Boss1
    /// to Boss6, then the multi-boss stage.
    /// </summary>
    static readonly Func<int, int, GameObject>[] CampaignBosses = { Boss1, Boss2, Boss3, Boss4, Boss5, Boss6, MultiBoss };

    /// <summary>
    /// GeneralData.BossPrefabs by LevelManager's boss type: the eight bosses whose code has an
    /// endless health and reports its death to BossEndLessDied (0-3 shuffled on maps 0-3, 4 on
    /// map 4, 5-7 on the event maps 5 and 6).
    /// </summary>
    static readonly Func<int, int, GameObject>[] EndlessBosses = { Boss1, Boss2, Boss3, Boss4, Boss5, Boss6, Owl, Centipede };

    /// <summary>
    /// RealTimePVPManager.bossArenaPrefabs by Arena.xml's BossID (ArenaConfig.maxBossPrefabsArena):
    /// the four bosses whose code has an arena health, weakest first.
    /// </summary>
    static readonly Func<int, int, GameObject>[] ArenaBossBuilders = { Boss4, Boss5, Centipede, Owl };

    /// <summary>A boss as a spawned prefab holds it: hidden as child 0, for the spawn to turn on.</summary>
    static GameObject BossPrefab(string name, GameObject boss)
    {
        GameObject prefab = Prefab(name);
        boss.transform.SetParent(prefab.transform, true);
        return prefab;
    }

    // ---- building blocks ----

    /// <summary>A boss's root: hidden until shown, above the screen, on the enemy layer.</summary>
    static GameObject BossRoot(string name, int enemyLayer)
    {
        GameObject boss = new GameObject(name);
        boss.SetActive(false);
        boss.transform.position = new Vector3(0f, 8f, 0f);
        boss.tag = Tags.enemy;
        boss.layer = enemyLayer;
        return boss;
    }

    /// <summary>A part bullets hit: a sprite and a trigger of the given radius, on the enemy layer.</summary>
    static GameObject Hittable(Transform parent, string name, Vector3 at, float radius, int enemyLayer, bool hittable = true)
    {
        GameObject part = Child(parent, name, at);
        part.tag = Tags.enemy;
        part.layer = enemyLayer;
        return HitBox(part, radius, hittable);
    }

    /// <summary>Gives an object a sprite and a trigger of the given radius, taking hits or not yet.</summary>
    static GameObject HitBox(GameObject part, float radius, bool hittable = true)
    {
        part.AddComponent<SpriteRenderer>();
        part.AddComponent<CircleCollider2D>().radius = radius;
        part.GetComponent<Collider2D>().enabled = hittable;
        return part;
    }

    /// <summary>The warning a boss shows as it comes: it leaves the boss and goes after two seconds.</summary>
    static GameObject Warning(Transform boss)
    {
        GameObject warning = Child(boss, "WarningBoss", Vector3.zero);
        warning.SetActive(false);
        warning.AddComponent<AutoDespawn>().lifeTime = 2f;
        return warning;
    }

    /// <summary>A shot of the given class, moved by its own script, fired along a fire point's axis.</summary>
    static T Shot<T>(string name, float radius = 0.15f) where T : Component
    {
        return BossProjectile(name, radius).AddComponent<T>();
    }

    /// <summary>A plain enemy bullet flying along its up axis.</summary>
    static GameObject Pellet(string name, float speed)
    {
        BaseBulletEnemy bullet = Shot<BaseBulletEnemy>(name, 0.12f);
        bullet.speed = speed;
        return bullet.gameObject;
    }

    /// <summary>A fire point (a child that fires along its up axis; 180 degrees is down the screen).</summary>
    static Transform Muzzle(Transform gun, string name, Vector3 at, float angle = 180f)
    {
        return Child(gun, name, at, angle).transform;
    }

    /// <summary>A path of world points (a DOTweenPath the boss reads, never plays itself).</summary>
    static void Path(DOTweenPath path, float duration, params Vector3[] points)
    {
        path.wps.Clear();
        path.wps.AddRange(points);
        path.duration = duration;
        path.pathType = PathType.CatmullRom;
    }

    // ---- Boss1 (level 5) ----

    /// <summary>
    /// Boss1Manager: a hull (child 0, hittable once its thirteen guns are gone) with six mini guns,
    /// two wing guns and two wave guns (each firing from its child 2), the head gun (children 1
    /// and 2), and the two arms it grows when both wing guns are down, each a chain of three bones
    /// with its flame on the fourth child. Every part is a GunBossManager named as the code knows
    /// it; the guns open after the entry, the wave guns when it turns.
    /// </summary>
    static GameObject Boss1(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Boss1", enemyLayer);
        Transform tr = boss.transform;
        GunBossManager main = GunPart(Hittable(tr, "Body", Vector3.zero, 0.9f, enemyLayer, false), "BOSS1_Main", 40 * baseHealth);
        GunBossManager[] guns = new GunBossManager[14];
        guns[0] = main;
        Boss1Manager manager = boss.AddComponent<Boss1Manager>();
        for (int i = 0; i < 6; i++)
        {
            float x = (i / 2 + 1) * 0.35f * (i % 2 == 0 ? -1f : 1f);
            manager.ListMiniGun.Add(Gun1(tr, "MiniGun" + (i + 1), new Vector3(x, -0.7f, 0f), enemyLayer, false));
            guns[1 + i] = GunPart(manager.ListMiniGun[i], "BOSS1_MiniGun_" + (i + 1), 8 * baseHealth);
        }
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1f : 1f;
            manager.ListWingGun.Add(Gun1(tr, "WingGun" + (i + 1), new Vector3(1.5f * side, 0f, 0f), enemyLayer, false));
            guns[7 + i] = GunPart(manager.ListWingGun[i], "BOSS1_WingGun_" + (i + 1), 20 * baseHealth);
            manager.ListGunWave.Add(Gun1(tr, "WaveGun" + (i + 1), new Vector3(0.9f * side, -0.3f, 0f), enemyLayer, false));
            guns[9 + i] = GunPart(manager.ListGunWave[i], "BOSS1_WaveGun_" + (i + 1), 15 * baseHealth);
            GameObject hand = Hittable(tr, "HandV2_" + (i + 1), new Vector3(1.2f * side, -0.6f, 0f), 0.45f, enemyLayer);
            hand.SetActive(false);
            Transform bone = hand.transform;
            for (int b = 0; b < 3; b++) bone = Child(bone, "bone" + b, new Vector3(0f, -0.2f, 0f)).transform;
            Child(bone, "fire", new Vector3(0f, -0.2f, 0f), 180f).AddComponent<ParticleSystem>();
            guns[11 + i] = GunPart(hand, "BOSS1_HandGun_" + (i + 1), 15 * baseHealth);
            Put(manager, "HandV2_" + (i + 1), hand);
        }
        GameObject head = Hittable(tr, "GunHead", new Vector3(0f, -1f, 0f), 0.4f, enemyLayer);
        Child(head.transform, "sprite", Vector3.zero);
        Muzzle(head.transform, "firePoint1", new Vector3(-0.15f, -0.3f, 0f));
        Muzzle(head.transform, "firePoint2", new Vector3(0.15f, -0.3f, 0f));
        guns[13] = GunPart(head, "BOSS1_HeadGun", 12 * baseHealth);
        Put(manager, "GunHead", head);
        Put(manager, "allGunOfBoss", guns);
        manager._curveIdle = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        Put(manager, "WarningBoss", Warning(tr));
        Put(manager, "ExplosionBossDie", Explosion("ExplosionBoss1", 1.5f));

        GameObject pellet = Pellet("Boss1_BulletMiniGun", 5f);
        Put(manager, "BulletMiniGunPrefabs", pellet);
        Put(manager, "BulletGunHeadPrefabs", pellet);
        BulletGunWing wing = Shot<BulletGunWing>("Boss1_BulletGunWing");
        Child(wing.transform, "split", Vector3.zero);
        Put(wing, "miniBullet", Pellet("Boss1_BulletGunWingSmall", 3f));
        wing.deltaSpeed = 0.05f;
        Put(manager, "BulletGunWingPrefabs", wing.gameObject);
        BulletWaveSound wave = Shot<BulletWaveSound>("Boss1_BulletWaveSound");
        wave.deltaSpeed = 0.05f;
        wave.gameObject.AddComponent<AutoDespawn>().lifeTime = 5f;
        Put(manager, "BulletWaveSoundPrefabs", wave.gameObject);
        Put(manager, "BulletFireBallPrefabs", Shot<BulletFireBall>("Boss1_BulletFireBall").gameObject);
        BombBoss bomb = Shot<BombBoss>("Boss1_BombBoss", 0.25f);
        bomb.DamageBomb = 100;
        Put(bomb, "ExplosionBombBoss", Explosion("Explosion_BombBoss", 0.6f));
        Put(manager, "BombBossPrefabs", bomb.gameObject);
        return boss;
    }

    // ---- Boss2 (level 10) ----

    /// <summary>
    /// Boss2Manager: a core (child 0, hittable once its six guns are gone), two laser guns that
    /// track the ship (the laser their child 0, the gun hittable from the start), two mini guns
    /// (fire points at children 1 and 2, hittable once it splits) and the two wing ships that turn
    /// into mini bosses when both lasers are down, with the paths they fly. Every part is a
    /// GunBossManager named as the code knows it.
    /// </summary>
    static GameObject Boss2(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Boss2", enemyLayer);
        Transform tr = boss.transform;
        GunBossManager[] guns = new GunBossManager[7];
        guns[0] = GunPart(Hittable(tr, "Core", Vector3.zero, 0.8f, enemyLayer, false), "BOSS2_main", 40 * baseHealth);
        Boss2Manager manager = boss.AddComponent<Boss2Manager>();
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1f : 1f;
            GameObject laserGun = Hittable(tr, "LaserGun" + (i + 1), new Vector3(0.7f * side, -0.6f, 0f), 0.35f, enemyLayer, false);
            BossLaser(laserGun.transform, 3);
            guns[1 + i] = GunPart(laserGun, "BOSS2_Laser_" + (i + 1), 25 * baseHealth);
            manager.ListLaserGun[i] = laserGun.transform;

            GameObject miniGun = Hittable(tr, "MiniGun" + (i + 1), new Vector3(0.35f * side, -0.9f, 0f), 0.3f, enemyLayer, false);
            Child(miniGun.transform, "barrel", Vector3.zero);
            Child(miniGun.transform.GetChild(0), "sprite", Vector3.zero).AddComponent<Animator>();
            Muzzle(miniGun.transform, "firePoint1", new Vector3(-0.08f, -0.3f, 0f));
            Muzzle(miniGun.transform, "firePoint2", new Vector3(0.08f, -0.3f, 0f));
            guns[3 + i] = GunPart(miniGun, "BOSS2_MiniGun_" + (i + 1), 15 * baseHealth);
            manager.ListMiniGun[i] = miniGun.transform;

            GameObject wing = Child(tr, i == 0 ? "WingShipLeft" : "WingShipRight", new Vector3(1.5f * side, 0f, 0f));
            wing.AddComponent<SpriteRenderer>();
            Put(manager, wing.name, wing);
            GameObject miniBoss = Hittable(tr, i == 0 ? "MiniBossLeft" : "MiniBossRight", wing.transform.localPosition, 0.45f, enemyLayer, false);
            miniBoss.SetActive(false);
            Transform hull = Child(miniBoss.transform, "hull", Vector3.zero).transform;
            hull.gameObject.AddComponent<Animator>();
            Child(hull, "sprite", Vector3.zero);
            Muzzle(hull, "firePoint1", new Vector3(-0.15f, -0.3f, 0f));
            Muzzle(hull, "firePoint2", new Vector3(0.15f, -0.3f, 0f));
            guns[5 + i] = GunPart(miniBoss, "BOSS2_MiniBoss_" + (i + 1), 25 * baseHealth);
            Put(manager, miniBoss.name, miniBoss.transform);
        }
        Put(manager, "allGunOfBoss", guns);
        manager._curveIdle = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        Put(manager, "WarningBoss", Warning(tr));
        Put(manager, "ExplosionBossDie", Explosion("ExplosionBoss2", 1.5f));
        manager.EffectExplosionLeft.SetActive(false);
        manager.EffectExplosionRight.SetActive(false);
        Path(manager.Appear, 2.5f, new Vector3(0f, 5f, 0f), new Vector3(0f, 2f, 0f));
        manager.Appear.pathType = PathType.Linear;
        // The turns are offsets from where a mini boss is; the loops and returns are on the screen.
        Path(manager.StartTurnLeft, 2f, new Vector3(-0.5f, 0.6f, 0f), new Vector3(-1.2f, 1f, 0f));
        Path(manager.StartTurnRight, 2f, new Vector3(0.5f, 0.6f, 0f), new Vector3(1.2f, 1f, 0f));
        Path(manager.TurnLeftLoop, 2f, new Vector3(2.2f, 2.5f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(-2.2f, 2.5f, 0f));
        Path(manager.TurnRightLoop, 2f, new Vector3(-2.2f, 2.5f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(2.2f, 2.5f, 0f));
        Path(manager.LeftToIdle, 2f, new Vector3(-2.2f, 2.5f, 0f), new Vector3(-1.5f, 1f, 0f));
        Path(manager.RightToIdle, 2f, new Vector3(2.2f, 2.5f, 0f), new Vector3(1.5f, 1f, 0f));

        Put(manager, "BulletMiniGunPrefab", Pellet("Boss2_BulletMiniGun", 5f));
        Put(manager, "BulletMiniGunPrefab_2", Pellet("Boss2_BulletMiniGunSpin", 3f));
        Put(manager, "BulletMissilePrefab", Shot<BulletFireBall>("Boss2_Missile").gameObject);
        return boss;
    }

    /// <summary>
    /// A boss laser (LaserEnemy, started by its boss) as its holder's child 0: the beam down from it,
    /// its line, and the spark where it hits (child 2); its clip shows the beam's hit box while
    /// the "LaserActive" state plays.
    /// </summary>
    static LaserEnemy BossLaser(Transform holder, int damage)
    {
        GameObject laser = Child(holder, "laser", Vector3.zero);
        Child(laser.transform, "warning", Vector3.zero);
        Child(laser.transform, "beam", Vector3.zero);
        Child(laser.transform, "spark", Vector3.zero).AddComponent<ParticleSystem>();
        laser.AddComponent<LineRenderer>();
        BoxCollider2D box = laser.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.3f, 12f);
        box.offset = new Vector2(0f, -6f);
        box.enabled = false;
        AnimationStateShows clip = laser.AddComponent<AnimationStateShows>();
        clip.animator = laser.AddComponent<Animator>();
        clip.state = "LaserActive";
        clip.hitBox = box;
        LaserEnemy beam = laser.AddComponent<LaserEnemy>();
        beam.laserBoss = true;
        beam.BaseDamageLaser = damage;
        return beam;
    }

    // ---- Boss3 (level 15) ----

    /// <summary>
    /// Boss3Controller on the body, inside the container its idle clip swings from side to side,
    /// under the root it moves: two small guns, then the laser cannon (MainCannon1Boss3), the ring
    /// cannon (MainCannon2Boss3) and two missile pods (ContainerCannon3Boss3, three
    /// ChildCannon3Boss3 each), each a part with its Boss3HealthManager reporting its stage; the
    /// tunnel (ContainerEnemyController) sends smallEnemyBoss3 waves along four flights. The body
    /// (child 0 its hit flash) is hit once the cannons are gone.
    /// </summary>
    static GameObject Boss3(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Boss3", enemyLayer);
        boss.transform.position = new Vector3(0f, 9f, 0f);
        GameObject container = Child(boss.transform, "MainContainer", Vector3.zero);
        ClipSway sway = container.AddComponent<ClipSway>();
        sway.amplitude = 1.5f;
        sway.period = 8f;
        GameObject body = Hittable(container.transform, "Body", Vector3.zero, 1f, enemyLayer, false);
        Child(body.transform, "CollisionSignal", Vector3.zero).SetActive(false);
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Boss3Controller controller = body.AddComponent<Boss3Controller>();
        Put(controller, "tf_parent", boss.transform);
        Put(controller, "tf_mainContainer", container.transform);
        Put(controller, "m_collider", body.GetComponent<Collider2D>());
        controller.healthbar.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++) Child(controller.ExplosionPoints, "point" + i, new Vector3(i - 1f, 0f, 0f));
        Put(controller, "WarningBoss", Warning(boss.transform));
        Put(controller, "ExplosionBossDie", Explosion("ExplosionBoss3", 1.5f));
        Transform tr = body.transform;

        GameObject pellet = Pellet("Boss3_BulletGun1", 4f);
        controller.m_gun1s = new Gun1Boss3Controller[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject part = Boss3Part(controller, Hittable(tr, "Gun" + (i + 1), new Vector3(i == 0 ? -0.6f : 0.6f, -0.8f, 0f), 0.35f, enemyLayer), 1, 15 * baseHealth, true);
            part.AddComponent<AudioSource>();
            Gun1Boss3Controller gun = part.AddComponent<Gun1Boss3Controller>();
            Put(gun, "m_controller", controller);
            Put(gun, "bullet", pellet);
            gun.spawnPoints = new[] { Muzzle(part.transform, "spawn0", new Vector3(-0.1f, -0.3f, 0f)), Muzzle(part.transform, "spawn1", new Vector3(0.1f, -0.3f, 0f)) };
            controller.m_gun1s[i] = gun;
        }

        GameObject cannon1 = Boss3Part(controller, Hittable(tr, "MainCannon1", new Vector3(0f, -1.1f, 0f), 0.4f, enemyLayer, false), 2, 25 * baseHealth, false);
        cannon1.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        MainCannon1Boss3 laserCannon = cannon1.AddComponent<MainCannon1Boss3>();
        laserCannon.enabled = false;
        laserCannon.rotateSpeed = 2f;
        GameObject laser = Child(cannon1.transform, "laser", Vector3.zero);
        laser.SetActive(false);
        BoxCollider2D beam = laser.AddComponent<BoxCollider2D>();
        beam.size = new Vector2(0.5f, 12f);
        beam.offset = new Vector2(0f, -6f);
        laser.AddComponent<LaserCannon1Boss3>();
        Put(laserCannon, "_laser", laser);
        Put(controller, "m_cannon1", laserCannon);

        GameObject cannon2 = Hittable(tr, "MainCannon2", new Vector3(0f, 0.3f, 0f), 0.4f, enemyLayer);
        Child(cannon2.transform, "sprite", Vector3.zero);
        Child(cannon2.transform, "spark", Vector3.zero).AddComponent<ParticleSystem>();
        Boss3Part(controller, cannon2, 3, 25 * baseHealth, true).AddComponent<AudioSource>();
        MainCannon2Boss3 ringCannon = cannon2.AddComponent<MainCannon2Boss3>();
        Put(ringCannon, "prefab_bullet", Boss3Orb("Boss3_BulletCannon2", -3f));
        Put(ringCannon, "prefab_bullet_2", Boss3Orb("Boss3_BulletCannon2Fast", -4.5f));
        Put(controller, "m_cannon2", ringCannon);

        BulletCannon3Boss3 missile = Shot<BulletCannon3Boss3>("Boss3_BulletCannon3");
        Put(missile, "m_renderer", missile.GetComponent<SpriteRenderer>());
        Child(missile.transform, "explosion", Vector3.zero).SetActive(false);
        Child(missile.transform, "trail", Vector3.zero);
        controller.m_cannon3_array = new ContainerCannon3Boss3[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject pod = Boss3Part(controller, Hittable(tr, "Cannon3_" + i, new Vector3(i == 0 ? -1.2f : 1.2f, 0f, 0f), 0.45f, enemyLayer), 4, 15 * baseHealth, true);
            pod.AddComponent<Animator>();
            ContainerCannon3Boss3 pods = pod.AddComponent<ContainerCannon3Boss3>();
            pods.Cannon3sController = new ChildCannon3Boss3[3];
            for (int k = 0; k < 3; k++)
            {
                GameObject tube = Child(pod.transform, "cannon" + k, new Vector3((k - 1) * 0.2f, -0.2f, 0f), (k - 1) * 20f);
                Child(tube.transform, "sprite", Vector3.zero);
                Child(tube.transform, "firePoint", new Vector3(0f, -0.2f, 0f));
                Child(tube.transform, "muzzle", Vector3.zero).AddComponent<ParticleSystem>();
                pods.Cannon3sController[k] = tube.AddComponent<ChildCannon3Boss3>();
                Put(pods.Cannon3sController[k], "_bullet", missile.gameObject);
                pods.Cannon3sController[k].healthbar.gameObject.SetActive(false);
            }
            controller.m_cannon3_array[i] = pods;
        }

        ContainerEnemyController tunnel = Child(tr, "Tunnel", new Vector3(0f, 0.8f, 0f)).AddComponent<ContainerEnemyController>();
        tunnel.spawnPoints = new[] { Child(tunnel.transform, "spawnLeft", new Vector3(-0.8f, 0f, 0f)).transform, Child(tunnel.transform, "spawnRight", new Vector3(0.8f, 0f, 0f)).transform };
        tunnel.spawnSignal.SetActive(false);
        Put(tunnel, "prefab_enemy", Boss3Minion("Boss3_SmallEnemy", enemyLayer));
        Put(tunnel, "prefab_enemy_2", Boss3Minion("Boss3_SmallEnemy2", enemyLayer));
        tunnel.m_orbitdata = new[]
        {
            Flight(tunnel.transform, "flight0", new[] { new Vector3(-2f, 3f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(1f, -2f, 0f), new Vector3(3f, -6f, 0f) }),
            Flight(tunnel.transform, "flight1", new[] { new Vector3(2f, 3f, 0f), new Vector3(1f, 0f, 0f), new Vector3(-1f, -2f, 0f), new Vector3(-3f, -6f, 0f) }),
            Flight(tunnel.transform, "flight2", new[] { new Vector3(-2.5f, 2f, 0f), new Vector3(0f, 0f, 0f), new Vector3(2.5f, -6f, 0f) }),
            Flight(tunnel.transform, "flight3", new[] { new Vector3(2.5f, 2f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-2.5f, -6f, 0f) }),
        };
        Put(controller, "m_containerEnenmy", tunnel);
        return boss;
    }

    /// <summary>A part of the third boss: its Boss3HealthManager, reporting its stage; a gun or pod goes when it breaks.</summary>
    static GameObject Boss3Part(Boss3Controller controller, GameObject part, int stage, int health, bool disable)
    {
        Boss3HealthManager manager = part.AddComponent<Boss3HealthManager>();
        manager.m_controller = controller;
        manager.iCheckState = stage;
        manager.isDisable = disable;
        manager.BaseHealth = health;
        manager.healthbar.gameObject.SetActive(false);
        Get<GameObject>(manager, "CollisionSignal").SetActive(false);
        manager.burnEffect.SetActive(false);
        return part;
    }

    /// <summary>The ring cannon's electric orb: it grows as it flies out.</summary>
    static GameObject Boss3Orb(string name, float speed)
    {
        BulletCannon2Boss3 orb = Shot<BulletCannon2Boss3>(name, 0.2f);
        Put(orb, "m_rigid", orb.GetComponent<Rigidbody2D>());
        Put(orb, "m_collider", orb.GetComponent<Collider2D>());
        Put(orb, "m_renderer", orb.GetComponent<SpriteRenderer>());
        Get<GameObject>(orb, "m_explosion").SetActive(false);
        Put(orb, "scaleSpeed", 2f);
        Put(orb, "speed", speed);
        Put(orb, "f_lifeTime", 4f);
        return orb.gameObject;
    }

    /// <summary>The tunnel's small enemy: hard to hurt at first, then firing aimed or homing shots.</summary>
    static GameObject Boss3Minion(string name, int enemyLayer)
    {
        GameObject go = Enemy(name, enemyLayer, false, 1f, 150);
        go.AddComponent<AudioSource>();
        smallEnemyBoss3 minion = go.AddComponent<smallEnemyBoss3>();
        minion.m_enemy = go.GetComponent<Enemy>();
        BaseBulletDetectTarget aimed = Shot<BaseBulletDetectTarget>(name + "_Bullet", 0.12f);
        aimed.speed = 3f;
        aimed.life_time = 4f;
        aimed.BaseDamage = 30;
        aimed.m_explosion.SetActive(false);
        Put(minion, "m_bullet", aimed.gameObject);
        BulletSupperSmallEnemy3 homing = Shot<BulletSupperSmallEnemy3>(name + "_BulletSupper", 0.15f);
        Child(homing.transform, "explosion", Vector3.zero).SetActive(false);
        Child(homing.transform, "trail", Vector3.zero);
        Child(homing.transform, "renderer", Vector3.zero);
        Put(minion, "bullet_supper", homing.gameObject);
        return go;
    }

    // ---- Boss5 (level 28) ----

    /// <summary>
    /// Boss5_Controller with its body's Boss5_HealthManager (hit once the nine weapon losses have
    /// run their course), hovering on its container: the main cannon (missiles, then the laser),
    /// two small gun mounts of three barrels, two cannon arms (the left one a flamethrower) and two
    /// wing cannons, each a Boss5_HealthManager part that tilts the boss when it breaks; the arms
    /// and wings start switched off until the boss moves to their side.
    /// </summary>
    static GameObject Boss5(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Boss5", enemyLayer);
        HitBox(boss, 0.9f, false);
        Boss5_HealthManager body = Boss5Health(boss, boss.transform, 40 * baseHealth);
        // Hidden in the inspector but saved with the prefab: the body takes hits once its collider
        // turns on (the weapons turn theirs on as they fire).
        body.isHurt = true;
        Boss5_Controller controller = boss.AddComponent<Boss5_Controller>();
        Transform tr = controller.tf_container;
        Put(controller, "WarningBoss", Warning(tr));
        Put(controller, "ExplosionBoss", Explosion("ExplosionBoss5", 1.5f));
        controller.smallLasers = new[] { Child(tr, "smallLaser0", Vector3.zero), Child(tr, "smallLaser1", Vector3.zero) };
        foreach (GameObject laser in controller.smallLasers) laser.SetActive(false);
        controller.finalLaserSpark.SetActive(false);

        GameObject main = Hittable(tr, "MainCannon", new Vector3(0f, -0.9f, 0f), 0.4f, enemyLayer, false);
        Boss5Health(main, boss.transform, 20 * baseHealth);
        Boss5_MainCannon cannon = main.AddComponent<Boss5_MainCannon>();
        Put(cannon, "prefab_missile", MissileShot("Boss5_Missile", 3f));
        GameObject beam = CannonLaser(main.transform, true);
        Put(cannon, "laserLine", beam);
        Put(cannon, "LaserAnimator", beam.transform.GetChild(0).GetComponent<Animator>());
        controller.mainCannon = cannon;

        controller.smallGuns = new Boss5_SmallGunLeft[2];
        controller.airmCannon = new Boss5_CannonAirm[2];
        controller.wingCannon = new Boss5_CannonWing[2];
        GameObject small = SmallShot("Boss5_BulletSmall");
        GameObject shell = WingShot("Boss5_BulletCannonWing");
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1f : 1f;
            GameObject mount = Hittable(tr, "SmallGun" + i, new Vector3(0.7f * side, -0.5f, 0f), 0.35f, enemyLayer, false);
            Boss5Health(mount, boss.transform, 15 * baseHealth).bSpawnHealth = i == 1;
            Boss5_SmallGunLeft gun = mount.AddComponent<Boss5_SmallGunLeft>();
            gun.isRight = i == 1;
            Put(gun, "m_controller", controller);
            gun._Guns = new Transform[3];
            for (int k = 0; k < 3; k++) gun._Guns[k] = Child(mount.transform, "barrel" + k, new Vector3((k - 1) * 0.12f, -0.2f, 0f)).transform;
            foreach (string shot in new[] { "prefab_bullet_1", "prefab_bullet_right", "prefab_bullet_left" }) Put(gun, shot, small);
            controller.smallGuns[i] = gun;

            GameObject arm = Hittable(tr, "CannonAirm" + i, new Vector3(1.3f * side, -0.2f, 0f), 0.4f, enemyLayer, false);
            Boss5Health(arm, boss.transform, 15 * baseHealth);
            Boss5_CannonAirm cannonArm = arm.AddComponent<Boss5_CannonAirm>();
            cannonArm.enabled = false;
            cannonArm.isRight = i == 1;
            cannonArm.FirePoints = new[] { Child(arm.transform, "firePoint0", new Vector3(-0.1f, -0.4f, 0f)).transform, Child(arm.transform, "firePoint1", new Vector3(0.1f, -0.4f, 0f)).transform };
            Put(cannonArm, "prefab_bullet_right", small);
            Put(cannonArm, "prefab_blame", MissileShot("Boss5_Flame", 4f));
            cannonArm.GunLeft.transform.localPosition = new Vector3(0f, -0.4f, 0f);
            controller.airmCannon[i] = cannonArm;

            GameObject wing = Hittable(tr, "CannonWing" + i, new Vector3(1.9f * side, 0.2f, 0f), 0.4f, enemyLayer, false);
            Boss5Health(wing, boss.transform, 15 * baseHealth);
            Boss5_CannonWing wingCannon = wing.AddComponent<Boss5_CannonWing>();
            wingCannon.enabled = false;
            wingCannon.isRight = i == 1;
            Put(wingCannon, "prefab_bullet_right", shell);
            Put(wingCannon, "prefab_bullet_left", shell);
            controller.wingCannon[i] = wingCannon;
        }
        return boss;
    }

    /// <summary>A Boss5_HealthManager: the boss it tilts when it breaks, its sprite that flashes when hit.</summary>
    static Boss5_HealthManager Boss5Health(GameObject part, Transform boss, int health)
    {
        Boss5_HealthManager manager = part.AddComponent<Boss5_HealthManager>();
        manager.BaseHealth = health;
        Put(manager, "mainBossTransform", boss);
        manager._renderer = new[] { part.GetComponent<SpriteRenderer>() };
        manager.healthbar.gameObject.SetActive(false);
        manager._burnEffect.SetActive(false);
        return manager;
    }

    /// <summary>The fifth boss's small shot: thrown out, then turned on the ship.</summary>
    static GameObject SmallShot(string name)
    {
        Bullet_boss5_small small = Shot<Bullet_boss5_small>(name, 0.12f);
        small.forcePower = 5f;
        small.linearDrag = 1f;
        small.lifeTime = 1.5f;
        return small.gameObject;
    }

    /// <summary>The fifth boss's missile, flying down its fire point's axis.</summary>
    static GameObject MissileShot(string name, float speed)
    {
        GameObject missile = BossShot(name);
        Missile_boss5 flight = missile.AddComponent<Missile_boss5>();
        Put(flight, "_rigid", missile.GetComponent<Rigidbody2D>());
        Put(flight, "_collider", missile.GetComponent<Collider2D>());
        flight.speed = speed;
        return missile;
    }

    /// <summary>The wing cannon's shell, bouncing off the screen's edges.</summary>
    static GameObject WingShot(string name)
    {
        GameObject shell = BossShot(name);
        shell.AddComponent<Bullet_boss5_CannonWing>();
        return shell;
    }

    /// <summary>
    /// A main cannon's laser line (off until fired) with its beam (child 0, its animator): a hit
    /// box down the screen. Ended, its clip's last Animation Event turns the line off again.
    /// </summary>
    static GameObject CannonLaser(Transform cannon, bool ends)
    {
        GameObject laser = Child(cannon, "laserLine", Vector3.zero);
        laser.SetActive(false);
        GameObject beam = Child(laser.transform, "beam", Vector3.zero);
        BoxCollider2D hit = beam.AddComponent<BoxCollider2D>();
        hit.size = new Vector2(0.8f, 14f);
        hit.offset = new Vector2(0f, -7f);
        beam.AddComponent<BOSS_LaserDamageable>();
        Animator animator = beam.AddComponent<Animator>();
        if (ends)
        {
            AnimationEventAtEnd ended = beam.AddComponent<AnimationEventAtEnd>();
            ended.animator = animator;
            ended.message = "DisableParrent";
            ended.length = 1.3f;
        }
        return laser;
    }

    // ---- Boss6 (level 38) ----

    /// <summary>
    /// Boss6_Controller with its body's Boss6_HealthManager (hit in its final state), flying four
    /// legs across the screen nose first: the main cannon and the two hood cannons (three barrels
    /// on pivots) take hits from the start; when they are down it turns tail down and weaves,
    /// bringing the main cannon back with the tail cannon and the two side cannons (decoy missiles
    /// that leave aimed ones behind), while its two small gun rows fire. Each weapon but the small
    /// guns is a Boss6_HealthManager part.
    /// </summary>
    static GameObject Boss6(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Boss6", enemyLayer);
        Transform tr = boss.transform;
        HitBox(boss, 0.9f, false);
        Boss6Health(boss, 40 * baseHealth);
        Boss6_Controller controller = boss.AddComponent<Boss6_Controller>();
        Put(controller, "WarningBoss", Warning(tr));
        Put(controller, "ExplosionBoss", Explosion("ExplosionBoss6", 1.5f));
        Vector3[][] legs =
        {
            new[] { new Vector3(-4f, 7f, 0f), new Vector3(-1.5f, 3.5f, 0f), new Vector3(1.5f, 3f, 0f), new Vector3(4f, 6.5f, 0f) },
            new[] { new Vector3(4f, 7f, 0f), new Vector3(1.5f, 3.5f, 0f), new Vector3(-1.5f, 3f, 0f), new Vector3(-4f, 6.5f, 0f) },
            new[] { new Vector3(-4.5f, 3f, 0f), new Vector3(0f, 2.5f, 0f), new Vector3(4.5f, 3f, 0f) },
            new[] { new Vector3(4.5f, 3.5f, 0f), new Vector3(0f, 2.5f, 0f), new Vector3(-4.5f, 3f, 0f) },
        };
        controller.pathsMove = new DOTweenPath[legs.Length];
        for (int i = 0; i < legs.Length; i++)
        {
            controller.pathsMove[i] = Child(tr, "path" + i, Vector3.zero).AddComponent<DOTweenPath>();
            Path(controller.pathsMove[i], 1f, legs[i]);
        }

        GameObject bullet = Boss4Shot("Boss6_Bullet", 4f, 4f);
        GameObject main = Boss6Part(tr, "MainCannon", new Vector3(0f, -0.9f, 0f), 15 * baseHealth, enemyLayer, true);
        Boss6_MainCannon cannon = main.AddComponent<Boss6_MainCannon>();
        cannon.FirePoints = new[] { Child(main.transform, "firePoint0", new Vector3(-0.12f, -0.3f, 0f)).transform, Child(main.transform, "firePoint1", new Vector3(0.12f, -0.3f, 0f)).transform };
        cannon.Muzzles = new[] { Child(cannon.FirePoints[0], "muzzle", Vector3.zero).AddComponent<ParticleSystem>(), Child(cannon.FirePoints[1], "muzzle", Vector3.zero).AddComponent<ParticleSystem>() };
        Put(cannon, "prefab_missile_1", Boss4Shot("Boss6_Missile", 5f, 3f));
        Put(cannon, "prefab_bullet_2", bullet);
        cannon.objOrientWarningLine.SetActive(false);
        controller.mainCannon = cannon;

        controller.hoodCannonAbove = HoodCannon(tr, "HoodCannonAbove", new Vector3(0f, -0.3f, 0f), 12 * baseHealth, enemyLayer, bullet);
        controller.hoodCannonBelow = HoodCannon(tr, "HoodCannonBelow", new Vector3(0f, 0.4f, 0f), 12 * baseHealth, enemyLayer, bullet);

        GameObject tail = Boss6Part(tr, "TailCannon", new Vector3(0f, 1.1f, 0f), 15 * baseHealth, enemyLayer, false);
        Boss6_TailCannon tailCannon = tail.AddComponent<Boss6_TailCannon>();
        tailCannon.FirePoints = new[] { Child(tail.transform, "firePoint0", new Vector3(-0.1f, -0.3f, 0f)).transform, Child(tail.transform, "firePoint1", new Vector3(0.1f, -0.3f, 0f)).transform };
        tailCannon.Muzzles = new[] { Child(tailCannon.FirePoints[0], "muzzle", Vector3.zero).AddComponent<ParticleSystem>(), Child(tailCannon.FirePoints[1], "muzzle", Vector3.zero).AddComponent<ParticleSystem>() };
        Put(tailCannon, "prefab_bullet", bullet);
        controller.tailCannon = tailCannon;

        // The side cannons' decoys swerve, then leave a marker at the screen's edge that fires an aimed missile.
        Boss6_OrientLine marker = Prefab("Boss6_OrientLine").AddComponent<Boss6_OrientLine>();
        Put(marker, "prafab_missile", Boss4Shot("Boss6_AimedMissile", 4f, 4f));
        Boss6_RepresentMissile decoy = Projectile("Boss6_RepresentMissile", Tags.bullet_enemy, 0.1f).AddComponent<Boss6_RepresentMissile>();
        decoy.decay = 0.3f;
        Put(decoy, "orientLine", marker.gameObject);
        foreach (bool left in new[] { true, false })
        {
            GameObject side = Boss6Part(tr, left ? "LeftCannon" : "RightCannon", new Vector3(left ? -0.7f : 0.7f, 0.3f, 0f), 12 * baseHealth, enemyLayer, false);
            Boss6_SideCannon sideCannon = side.AddComponent<Boss6_SideCannon>();
            Put(sideCannon, "prefab_represent_missile", decoy.gameObject);
            if (left) controller.leftCannon = sideCannon;
            else controller.rightCannon = sideCannon;

            Boss6_SmallGuns guns = Child(tr, left ? "SmallGunLeft" : "SmallGunRight", new Vector3(left ? -0.4f : 0.4f, 0.6f, 0f)).AddComponent<Boss6_SmallGuns>();
            guns.FirePoints = new Transform[4];
            // They fire out of the tail, toward the ship once the boss turns tail down.
            for (int k = 0; k < 4; k++) guns.FirePoints[k] = Muzzle(guns.transform, "firePoint" + k, new Vector3((k - 1.5f) * 0.1f, 0.2f, 0f));
            Put(guns, "prefab_bullet_1", bullet);
            Put(guns, "prefab_bullet_2", bullet);
            if (left) controller.smallGunLeft = guns;
            else controller.smallGunRight = guns;
        }
        return boss;
    }

    /// <summary>A part of the sixth boss: a hittable trigger with its Boss6_HealthManager.</summary>
    static GameObject Boss6Part(Transform boss, string name, Vector3 at, int health, int enemyLayer, bool hittable)
    {
        GameObject part = Hittable(boss, name, at, 0.35f, enemyLayer, hittable);
        part.AddComponent<AudioSource>();
        Boss6Health(part, health);
        return part;
    }

    static void Boss6Health(GameObject part, int health)
    {
        Boss6_HealthManager manager = part.AddComponent<Boss6_HealthManager>();
        manager.BaseHealth = health;
        manager._renderer = new[] { part.GetComponent<SpriteRenderer>() };
        manager.InColor = new Color(1f, 0.4f, 0.4f);
        manager.OutColor = Color.white;
        manager.healthbar.gameObject.SetActive(false);
        manager._burnEffect.SetActive(false);
    }

    /// <summary>A hood cannon: three barrels, each on its own pivot that turns toward the ship, with its muzzle flash.</summary>
    static Boss6_HoodCannon HoodCannon(Transform boss, string name, Vector3 at, int health, int enemyLayer, GameObject bullet)
    {
        GameObject hood = Boss6Part(boss, name, at, health, enemyLayer, true);
        Boss6_HoodCannon cannon = hood.AddComponent<Boss6_HoodCannon>();
        cannon.FirePoints = new Transform[3];
        cannon.MuzzleFlashs = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            Transform pivot = Child(hood.transform, "pivot" + i, new Vector3((i - 1) * 0.15f, 0f, 0f)).transform;
            cannon.FirePoints[i] = Child(pivot, "firePoint", new Vector3(0f, -0.3f, 0f)).transform;
            cannon.MuzzleFlashs[i] = Child(cannon.FirePoints[i], "muzzle", Vector3.zero).AddComponent<ParticleSystem>();
        }
        Put(cannon, "prefab_bullet", bullet);
        return cannon;
    }

    // ---- the multi-boss stage (level 52): the centipede, then the owl ----

    /// <summary>
    /// MultilBossManager with its bosses: the centipede, and the owl waiting hidden until the
    /// centipede has nine body guns left; each reports its death and the last one ends the level.
    /// </summary>
    static GameObject MultiBoss(int baseHealth, int enemyLayer)
    {
        GameObject stage = new GameObject("BOSS_MultiBoss");
        stage.SetActive(false);
        GameObject centipede = Centipede(baseHealth, enemyLayer);
        GameObject owl = Owl(baseHealth, enemyLayer);
        foreach (GameObject boss in new[] { centipede, owl }) boss.transform.SetParent(stage.transform, true);
        centipede.SetActive(true);
        stage.AddComponent<MultilBossManager>().AllBoss = new[] { centipede, owl };
        return stage;
    }

    /// <summary>
    /// BossOwl: a body with its health, entering along its path, its two hands (throwing suns,
    /// then sweeping their guns from a muzzle on the second bone), the body's big sun, and two eye
    /// lasers. The suns (BulletBigSun) fly to their target and burst into small ones.
    /// </summary>
    static GameObject Owl(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BossOwl", enemyLayer);
        Transform tr = boss.transform;
        HitBox(boss, 1f);
        BossOwl owl = boss.AddComponent<BossOwl>();
        owl.baseHealth = 40 * baseHealth;
        owl.healthbar.gameObject.SetActive(false);
        Put(owl, "WarningBoss", Warning(tr));
        Put(owl, "explosionBoss", Explosion("ExplosionBossOwl", 1.5f));
        Path(owl.orbitAppear, 2f, new Vector3(0f, 5f, 0f), new Vector3(0f, 2.5f, 0f));
        owl.orbitAppear.isSpeedBased = true;

        GameObject smallSun = BulletDirectShot("BossOwl_SmallSun", 0.15f);
        owl.firepointBody.localPosition = new Vector3(0f, -0.6f, 0f);
        owl.firepointBody.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Put(owl, "bulletBigSunPrefab", Sun("BossOwl_BigSun", smallSun, 8));
        Put(owl, "bulletSunPrefab", Sun("BossOwl_Sun", smallSun, 4));
        Put(owl, "bulletGunHandPrefab", BulletDirectShot("BossOwl_BulletGunHand", 4f));
        foreach (bool left in new[] { true, false })
        {
            string side = left ? "Left" : "Right";
            Transform hand = Child(tr, "Hand" + side, new Vector3(left ? -1.2f : 1.2f, -0.3f, 0f)).transform;
            Put(owl, "firePointHand" + side, Child(hand, "firePoint", new Vector3(0f, -0.4f, 0f), 180f).transform);
            Transform bone = Child(hand, "bone2", new Vector3(0f, -0.2f, 0f)).transform;
            Child(bone, "muzzle", new Vector3(0f, -0.3f, 0f)).AddComponent<ParticleSystem>();
            Put(owl, "bone2_Hand" + side, bone);
            Put(owl, "firePointGunHand" + side, Muzzle(bone, "firePoint", new Vector3(0f, -0.3f, 0f)));
            LaserEnemy eye = BossLaser(Child(tr, "Eye" + side, new Vector3(left ? -0.3f : 0.3f, 0.3f, 0f)).transform, 3);
            eye.gameObject.SetActive(false);
            Put(owl, "trEye" + side, eye.transform);
            Put(owl, "animatorEye" + side, eye.GetComponent<Animator>());
        }
        return boss;
    }

    /// <summary>A sun: it flies to its target (3 units along its axis) and bursts into small suns from its fire points.</summary>
    static GameObject Sun(string name, GameObject smallSun, int burst)
    {
        GameObject go = Prefab(name);
        BulletBigSun sun = go.AddComponent<BulletBigSun>();
        Put(sun, "smallSunPrefab", smallSun);
        sun.targetPoint.localPosition = new Vector3(0f, 3f, 0f);
        sun.speedMove = 2f;
        sun.curveMove = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        sun.maxSpawnSmallBullet = burst;
        sun.firePointDirect = new Transform[4];
        for (int k = 0; k < 4; k++) sun.firePointDirect[k] = Fan(go.transform, "direct" + (k + 1), k + 1);
        Put(sun, "firepoints", Fan(go.transform, "firepoints", 8));
        return go;
    }

    /// <summary>A ring of fire points, evenly turned.</summary>
    static Transform Fan(Transform parent, string name, int count)
    {
        Transform fan = Child(parent, name, Vector3.zero).transform;
        for (int i = 0; i < count; i++) Child(fan, "point" + i, Vector3.zero, 360f * i / count);
        return fan;
    }

    static GameObject BulletDirectShot(string name, float speed)
    {
        BulletDirect bullet = Shot<BulletDirect>(name, 0.15f);
        bullet.speed = speed;
        bullet.lifeTime = 5f;
        bullet.Damage_Normal = 40;
        bullet.Damage_Hard = 60;
        bullet.Damage_Crazy = 80;
        return bullet.gameObject;
    }

    /// <summary>
    /// BossCentipede: a head (its gun hit once every body gun is down, its four flames), ten body
    /// segments each with a GunChildBossCentipede on either side (bullets, and a laser on its
    /// animator), and a tail, all following one of its paths across the screen; a gun takes hits
    /// only while inside the screen.
    /// </summary>
    static GameObject Centipede(int baseHealth, int enemyLayer)
    {
        GameObject boss = BossRoot("BossCentipede", enemyLayer);
        Transform tr = boss.transform;
        GameObject head = Hittable(tr, "Head", Vector3.zero, 0.45f, enemyLayer, false);
        Transform flames = Child(head.transform, "flames", Vector3.zero).transform;
        Transform body = Child(tr, "Body", Vector3.zero).transform;
        GameObject bullet = BulletDirectShot("BossCentipede_Bullet", 3f);
        for (int i = 0; i < 10; i++)
        {
            Transform segment = Child(body, "segment" + i, new Vector3(0f, 0.6f * (i + 1), 0f)).transform;
            segment.gameObject.AddComponent<SpriteRenderer>();
            foreach (bool left in new[] { true, false }) CentipedeGun(Hittable(segment, left ? "gunLeft" : "gunRight", new Vector3(left ? -0.35f : 0.35f, 0f, 0f), 0.25f, enemyLayer), left ? 90f : -90f, 0.03f);
        }
        Child(tr, "Tail", new Vector3(0f, 6.6f, 0f)).AddComponent<SpriteRenderer>();
        BossCentipede centipede = boss.AddComponent<BossCentipede>();
        Put(centipede, "tr_head", head.transform);
        Put(centipede, "tr_body", body);
        Put(centipede, "tr_tail", tr.Find("Tail"));
        CentipedeGun(head, 0f, 0.2f);
        centipede.fireHead = new ParticleSystem[4];
        for (int i = 0; i < 4; i++) centipede.fireHead[i] = Child(flames, "fire" + i, Vector3.zero, 135f + 30f * i).AddComponent<ParticleSystem>();
        centipede.baseHealthBoss = 40 * baseHealth;
        Put(centipede, "bulletBodyPrefab", bullet);
        Put(centipede, "warningBoss", Warning(tr));
        Vector3[][] paths =
        {
            new[] { new Vector3(-4f, 7f, 0f), new Vector3(-1f, 3.5f, 0f), new Vector3(2f, 2f, 0f), new Vector3(-2f, 0.5f, 0f), new Vector3(-5f, 3f, 0f) },
            new[] { new Vector3(4f, 7f, 0f), new Vector3(1f, 3.5f, 0f), new Vector3(-2f, 2f, 0f), new Vector3(2f, 0.5f, 0f), new Vector3(5f, 3f, 0f) },
            new[] { new Vector3(-5f, 4f, 0f), new Vector3(0f, 1.5f, 0f), new Vector3(5f, 4f, 0f) },
        };
        centipede.orbit = new DOTweenPath[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            centipede.orbit[i] = Child(tr, "orbit" + i, Vector3.zero).AddComponent<DOTweenPath>();
            Path(centipede.orbit[i], 2.7f, paths[i]);
        }
        return boss;
    }

    /// <summary>
    /// A GunChildBossCentipede: its share of the boss's health, a fire point turned outward, and
    /// its laser (child 0) shown while its animator plays the laser's states.
    /// </summary>
    static void CentipedeGun(GameObject part, float outward, float share)
    {
        LaserEnemy laser = BossLaser(part.transform, 3);
        laser.transform.localRotation = Quaternion.Euler(0f, 0f, -outward);
        laser.gameObject.SetActive(false);
        GunChildBossCentipede gun = part.AddComponent<GunChildBossCentipede>();
        gun.percentBaseHealth = share;
        gun.firePoint.localRotation = Quaternion.Euler(0f, 0f, outward);
        gun.laserGunAnimator = laser.GetComponent<Animator>();
        gun.effectBreakGun.SetActive(false);
        gun.healthbar.gameObject.SetActive(false);
    }

    // ---- the trial's robot and the event's scorpion ----

    /// <summary>
    /// BossSmallRobot, the trial's boss (it ends its level with DoneLevel, keeps no level, endless
    /// or arena health, and comes out of a door in a scrolling map): the map (a BackGroundLoop
    /// layer that scrolls down and that the robot stops, with its door's animator), the robot's
    /// body (child 0, shown as it leaves the door) turning its three guns, its wave gun and its
    /// flames toward the ship.
    /// </summary>
    static GameObject SmallRobot(int baseHealth, int enemyLayer)
    {
        BackGroundLoop map = Make<BackGroundLoop>("BackGround");
        map.DefaultScale = 1f;
        map.DefaultAspectRatio = UnityEngine.Camera.main.aspect;
        Transform layer = Child(map.transform, "MapLevel", new Vector3(0f, 12f, 0f)).transform;
        DOTweenPath scroll = layer.gameObject.AddComponent<DOTweenPath>();
        Path(scroll, 1f, new Vector3(0f, -12f, 0f));
        map.ListLayer.Add(new BackGroundLoop.LayerMapData { layerTransform = layer, layerOrbit = scroll });
        Animator door = Child(layer, "Door", new Vector3(0f, 3f, 0f)).AddComponent<Animator>();

        GameObject boss = BossRoot("BOSS_SmallRobot", enemyLayer);
        boss.transform.position = new Vector3(0f, 1f, 0f);
        Child(boss.transform, "sprite", Vector3.zero).SetActive(false);
        boss.AddComponent<UnityEngine.Rendering.SortingGroup>();
        HitBox(boss, 0.6f, false);
        BossSmallRobot robot = boss.AddComponent<BossSmallRobot>();
        robot.baseHealth = 60 * baseHealth;
        robot.healthbar.gameObject.SetActive(false);
        robot.engineEffect.SetActive(false);
        foreach (string curve in new[] { "_curveFly", "_curveFlyOut", "_curveFlyLand", "_curveRotateAttack", "_curveStopMap" }) Put(robot, curve, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        Put(robot, "mapLevel", layer);
        Put(robot, "doorAnimator", door);
        robot.posYSlowMap = 0f;
        robot.posYStopMap = -2f;
        robot.speedMap = 1f;
        Path(robot.orbitApear, 2f, new Vector3(0f, 2f, 0f), new Vector3(0f, 3f, 0f));
        Put(robot, "warningBoss", Warning(boss.transform));
        Put(robot, "explosionBoss", Explosion("ExplosionSmallRobot", 1.5f));
        Transform body = robot.bodyTransform;
        Put(robot, "tr_body", body);
        robot.firePointGun1 = new Transform[3];
        robot.muzzleGun1 = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            robot.firePointGun1[i] = Child(body, "gun1_" + i, new Vector3((i - 1) * 0.25f, -0.4f, 0f)).transform;
            robot.muzzleGun1[i] = Child(robot.firePointGun1[i], "muzzle", Vector3.zero).AddComponent<ParticleSystem>();
        }
        Put(robot, "firePointGun2", Muzzle(body, "gun2", new Vector3(0f, -0.5f, 0f)));
        Put(robot, "bulletGun1Prefab", Boss4Shot("SmallRobot_BulletGun1", 4f, 4f));

        // The wave gun's shot: it flies out, and while its clip plays, its wave hurts.
        GameObject wave = BossProjectile("SmallRobot_BulletGun2", 0.4f);
        wave.AddComponent<AudioSource>();
        bulletGun2Robot1 shot = wave.AddComponent<bulletGun2Robot1>();
        shot.effects = new[] { Child(wave.transform, "effect", Vector3.zero).transform };
        Put(shot, "sprite", Child(wave.transform, "wave", Vector3.zero).transform);
        shot._curveMove = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        shot.Damage_Normal = 5;
        shot.Damage_Hard = 8;
        shot.Damage_Crazy = 10;
        AnimationStateShows clip = wave.AddComponent<AnimationStateShows>();
        clip.animator = shot._animator;
        clip.hitBox = wave.GetComponent<Collider2D>();
        wave.AddComponent<AutoDespawn>().lifeTime = 6f;
        Put(robot, "bulletGun2Prefab", wave);
        return boss;
    }

    /// <summary>
    /// BossScorpion, the boss event's other boss (it reads the event's health and ends the fight
    /// with the event's summary): its body (child 0) with six legs, the laser tail (Tail_1) and the
    /// poison tail (Tail_2), the main gun, two claw guns firing split shots, two big claws, and
    /// the seven paths it walks; its health bar shows five bars.
    /// </summary>
    static void Scorpion(int enemyLayer)
    {
        GameObject boss = BossRoot("BOSS_Scorpion", enemyLayer);
        Transform body = Child(boss.transform, "Body", Vector3.zero).transform;
        HitBox(boss, 1.2f);
        Transform legs = Child(body, "AllLeg", Vector3.zero).transform;
        for (int i = 0; i < 6; i++) Child(legs, "leg" + i, new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.4f * (i / 2) - 0.4f, 0f)).AddComponent<Animator>();
        Transform laserTail = ScorpionLimb(body, "Tail_1", new Vector3(-0.3f, 1f, 0f));
        Transform charge = Child(laserTail, "charge", Vector3.zero).transform;
        charge.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++) Child(charge, "particle" + i, Vector3.zero).AddComponent<ParticleSystem>();
        LaserEnemy laser = BossLaser(laserTail, 3);
        laser.transform.SetSiblingIndex(1);
        laser.GetComponent<Collider2D>().enabled = true;
        UnityEngine.Object.DestroyImmediate(laser.GetComponent<AnimationStateShows>());
        laser.gameObject.SetActive(false);
        // Its end clip's last Animation Event turns it off.
        laser.gameObject.AddComponent<AutoDisable>();
        AnimationEventAtEnd ended = laser.gameObject.AddComponent<AnimationEventAtEnd>();
        ended.animator = laser.GetComponent<Animator>();
        ended.state = "LaserEnd";
        ended.message = "autoDisable";
        ended.length = 0.4f;
        Transform poisonTail = ScorpionLimb(body, "Tail_2", new Vector3(0.3f, 1f, 0f));
        Child(poisonTail, "sprite", Vector3.zero);
        Muzzle(poisonTail, "firePoint", new Vector3(0f, -0.3f, 0f));
        Transform gun1 = Child(body, "Gun1", new Vector3(0f, -0.9f, 0f)).transform;
        gun1.gameObject.AddComponent<Animator>();
        Muzzle(gun1, "firePoint", new Vector3(0f, -0.2f, 0f));
        BossScorpion scorpion = boss.AddComponent<BossScorpion>();
        Put(scorpion, "AllLeg", legs);
        Put(scorpion, "Tail_1", laserTail.parent.parent);
        Put(scorpion, "Tail_2", poisonTail.parent.parent);
        Put(scorpion, "Gun1", gun1);
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1f : 1f;
            Transform claw = ScorpionLimb(body, "Gun2_" + i, new Vector3(0.6f * side, -0.6f, 0f));
            Muzzle(claw, "firePoint", new Vector3(0f, -0.3f, 0f));
            scorpion.Gun2[i] = claw.parent.parent;
            scorpion.BigClaw[i] = Child(body, "BigClaw" + i, new Vector3(1f * side, -0.8f, 0f)).transform;
            scorpion.BigClaw[i].gameObject.AddComponent<Animator>();
        }
        scorpion.healthbar.gameObject.SetActive(false);
        Put(scorpion, "ExplosionBossDie", Explosion("ExplosionScorpion", 1.5f));
        Path(scorpion.path_InTop, 3f, new Vector3(0f, 8f, 0f), new Vector3(0f, 3f, 0f));
        Path(scorpion.path_TurnLeft, 3f, new Vector3(-1.5f, 3.5f, 0f), new Vector3(-4f, 5f, 0f), new Vector3(-6f, 5.5f, 0f));
        Path(scorpion.path_TurnRight, 3f, new Vector3(1.5f, 3.5f, 0f), new Vector3(4f, 5f, 0f), new Vector3(6f, 5.5f, 0f));
        Path(scorpion.path_InLeft, 3f, new Vector3(-6f, 3f, 0f), new Vector3(-2f, 3f, 0f), new Vector3(0f, 3f, 0f));
        Path(scorpion.path_InRight, 3f, new Vector3(6f, 3f, 0f), new Vector3(2f, 3f, 0f), new Vector3(0f, 3f, 0f));
        Path(scorpion.path_OutLeft, 3f, new Vector3(0f, 3f, 0f), new Vector3(-6f, 3f, 0f));
        Path(scorpion.path_OutRight, 3f, new Vector3(0f, 3f, 0f), new Vector3(6f, 3f, 0f));

        Put(scorpion, "BulletGun1Prefab", BulletDirectShot("Scorpion_BulletGun1", 4f));
        GameObject clawShot = BulletDirectShot("Scorpion_BulletGun2", 5f);
        Put(scorpion, "BulletGun2Prefab", clawShot);
        BulletSplit split = Prefab("Scorpion_BulletSplit").AddComponent<BulletSplit>();
        Put(split, "BulletSplitPrefab", clawShot);
        split.timeSplit = 0.4f;
        split.totalSplit = 2;
        Put(scorpion, "BulletSplitPrefab", split.gameObject);
        GameObject poison = Projectile("Scorpion_BulletPoison", Tags.bullet_enemy, 0.3f);
        poison.AddComponent<Animator>();
        Transform drop = Child(poison.transform, "Bullet_Poison", Vector3.zero).transform;
        Child(drop, "sprite", Vector3.zero).AddComponent<SpriteRenderer>();
        GameObject puddle = Child(poison.transform, "Solution_Poison", Vector3.zero);
        puddle.AddComponent<SpriteRenderer>();
        BulletPoison acid = poison.AddComponent<BulletPoison>();
        acid.speed = 6f;
        acid.DamagePoison = 2;
        acid.timeActicePoison = 3f;
        Put(acid, "Bullet_Poison", drop);
        Put(acid, "Solution_Poison", puddle.transform);
        Put(acid, "bubblePrefabs", Prefab("Scorpion_Bubble"));
        Put(scorpion, "BulletPoisonPrefabs", poison);
        boss.SetActive(true);
    }

    /// <summary>A limb of two bones under its root, its last bone animated; returns the last bone.</summary>
    static Transform ScorpionLimb(Transform body, string name, Vector3 at)
    {
        Transform root = Child(body, name, at).transform;
        root.gameObject.AddComponent<Animator>();
        Transform bone = Child(Child(root, "bone1", Vector3.zero).transform, "bone2", new Vector3(0f, -0.3f, 0f)).transform;
        bone.gameObject.AddComponent<Animator>();
        return bone;
    }

    /// <summary>A gun of the first two bosses: sprite (child 0), muzzle (child 1), fire point (child 2), with its animator.</summary>
    static GameObject Gun1(Transform boss, string name, Vector3 at, int enemyLayer, bool hittable)
    {
        GameObject gun = Hittable(boss, name, at, 0.3f, enemyLayer, hittable);
        Child(gun.transform, "sprite", Vector3.zero);
        Child(gun.transform, "muzzle", new Vector3(0f, -0.3f, 0f)).AddComponent<ParticleSystem>();
        Muzzle(gun.transform, "firePoint", new Vector3(0f, -0.35f, 0f));
        gun.AddComponent<Animator>();
        return gun;
    }

    /// <summary>A part's GunBossManager: its name tells the boss which part broke.</summary>
    static GunBossManager GunPart(GameObject part, string gunName, int health)
    {
        GunBossManager gun = part.AddComponent<GunBossManager>();
        gun.GunName = gunName;
        gun.BaseHealthGun = health;
        gun.healthbar.gameObject.SetActive(false);
        return gun;
    }
}

/// <summary>
/// Stands in for a clip's curve that turns a hit box on: while the animator plays the named state
/// (a laser's active state), the hit box is on, as the clip would turn it on.
/// </summary>
public class AnimationStateShows : MonoBehaviour
{
    public Animator animator;
    public string state;
    public Behaviour hitBox;

    void Update()
    {
        // With no state named, the clip is the one the animator plays while it is on.
        hitBox.enabled = state == null ? animator.enabled : animator.GetCurrentAnimatorStateInfo(0).IsName(state);
    }
}

/// <summary>
/// Stands in for a boss's idle clip that swings a part from side to side: its local x follows a
/// sine of the given amplitude and period.
/// </summary>
public class ClipSway : MonoBehaviour
{
    public float amplitude;
    public float period;
    float played;

    void Update()
    {
        played += Time.deltaTime;
        Vector3 p = transform.localPosition;
        p.x = amplitude * Mathf.Sin(played * 2f * Mathf.PI / period);
        transform.localPosition = p;
    }
}
