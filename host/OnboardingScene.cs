// The host's part of the first run: the Onboarding scene (the first mission: OnboardingManager's
// timeline, its dialogue boxes and its boss) and the tutorial a campaign level holds (Training).
using Boss4.Manager;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The first mission: the level scene for AllLevel/level_onboarding's three waves, with no
    /// wallet (its StaticFuntion would start Home's guide tour here), the onboarding boss as the
    /// level's boss, and OnboardingManager with its dialogue boxes, the black fade and the
    /// language files.
    /// </summary>
    static bool BuildOnboarding()
    {
        LevelManager levels = BuildLevelScene(3);
        Put(levels, "BOSSGameobject", OnboardingBoss(LayerMask.NameToLayer("enemy")));
        Transform ui = UnityEngine.Object.FindObjectOfType<GraphicRaycaster>().transform;

        OnboardingManager onboarding = Make<OnboardingManager>("OnboardingManager");
        onboarding.textAsset_en = Data("Localization/en");
        onboarding.textAsset_vi = Data("Localization/vi");
        Put(onboarding, "presentText", Panel(ui, "presentText", false));
        Put(onboarding, "BigExplosion", Panel(ui, "BigExplosion", false));
        GameObject box = DialogueBox(ui, "ConversationBox");
        Put(onboarding, "ConversationBox", box);
        Put(onboarding, "ConversationText", Label(box.transform, "ConversationText"));
        Put(onboarding, "characterAnimator", Panel(box.transform, "Character").AddComponent<Animator>());
        GameObject villainBox = DialogueBox(ui, "ConversationBoxOfVillain");
        Put(onboarding, "ConversationBoxOfVillain", villainBox);
        Put(onboarding, "ConversationTextOfVillain", Label(villainBox.transform, "ConversationTextOfVillain"));
        Put(onboarding, "villainAnimator", Panel(villainBox.transform, "Villain").AddComponent<Animator>());
        Put(onboarding, "BlackTransition", DialogueBox(ui, "BlackTransition"));
        return true;
    }

    /// <summary>
    /// A dialogue box, or the black fade, which plays the same states: its hiding clip ends in an
    /// Animation Event that turns it off, so the next line turns it on again.
    /// </summary>
    static GameObject DialogueBox(Transform ui, string name)
    {
        GameObject box = Panel(ui, name, false);
        AnimationEventAtEnd hidden = box.AddComponent<AnimationEventAtEnd>();
        hidden.animator = box.AddComponent<Animator>();
        hidden.state = "ConversationBoxHide";
        hidden.message = "autoDisable";
        hidden.length = 0.5f;
        box.AddComponent<AutoDisable>();
        return box;
    }

    /// <summary>
    /// The onboarding boss (LevelManager.BOSSGameobject, shown after the last wave): a hull that
    /// only flashes when hit, its hovering body (child 0) holding two small guns, the main cannon
    /// with its missiles and laser, and two cannon arms.
    /// </summary>
    static GameObject OnboardingBoss(int enemyLayer)
    {
        GameObject boss = new GameObject("BOSS_Onboarding");
        boss.SetActive(false);
        boss.transform.position = new Vector3(0f, 8f, 0f);
        boss.tag = Tags.enemy;
        boss.layer = enemyLayer;
        Transform body = Child(boss.transform, "body", Vector3.zero).transform;
        boss.AddComponent<CircleCollider2D>().radius = 1f;
        boss.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        BOSS_Onboarding_HealthManager health = boss.AddComponent<BOSS_Onboarding_HealthManager>();
        health._renderer = new[] { body.gameObject.AddComponent<SpriteRenderer>() };
        health.InColor = new Color(1f, 0.4f, 0.4f);
        health.OutColor = Color.white;
        health.healthbar.gameObject.SetActive(false);
        BOSS_Onboarding_Controller controller = boss.AddComponent<BOSS_Onboarding_Controller>();

        GameObject bullet = SmallShot("Bullet_boss5_small");
        controller.SmallGunLeft = SmallGun(body, "SmallGunLeft", -0.6f, bullet);
        controller.SmallGunRight = SmallGun(body, "SmallGunRight", 0.6f, bullet);

        BOSS_Onboarding_MainCannon cannon = Child(body, "MainCannon", new Vector3(0f, -0.9f, 0f)).AddComponent<BOSS_Onboarding_MainCannon>();
        Put(cannon, "prefab_missile", MissileShot("Missile_boss5", 3f));
        // The laser: a beam down the screen under the cannon. (Its animator's exit clip would end in
        // BOSS_LaserDamageable.DisableParrent; nothing waits on it, and the ship is down by then.)
        GameObject laser = CannonLaser(cannon.transform, false);
        Put(cannon, "laserLine", laser);
        Put(cannon, "LaserAnimator", laser.transform.GetChild(0).GetComponent<Animator>());
        controller.MainCannon = cannon;

        GameObject shell = WingShot("Bullet_boss5_CannonWing");
        controller.CannonAirms = new BOSS_Onboarding_CannonAirm[2];
        for (int i = 0; i < 2; i++)
        {
            BOSS_Onboarding_CannonAirm arm = Child(body, "CannonAirm" + i, new Vector3(i == 0 ? -1.2f : 1.2f, -0.3f, 0f)).AddComponent<BOSS_Onboarding_CannonAirm>();
            Put(arm, "prefab_bullet", shell);
            controller.CannonAirms[i] = arm;
        }
        return boss;
    }

    /// <summary>A small gun's mount with its two barrels, each with a muzzle flash, firing down.</summary>
    static BOSS_Onboarding_SmallGun SmallGun(Transform body, string name, float x, GameObject bullet)
    {
        GameObject mount = Child(body, name, new Vector3(x, -0.5f, 0f));
        BOSS_Onboarding_SmallGun gun = mount.AddComponent<BOSS_Onboarding_SmallGun>();
        Put(gun, "prefab_bullet_1", bullet);
        gun._Guns = new Transform[2];
        gun.MuzzleFlashs = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            gun._Guns[i] = Child(mount.transform, "gun" + i, new Vector3(i == 0 ? -0.12f : 0.12f, 0f, 0f)).transform;
            gun.MuzzleFlashs[i] = Child(gun._Guns[i], "muzzle", Vector3.zero).AddComponent<ParticleSystem>();
        }
        return gun;
    }

    /// <summary>A boss shot that hurts the player it touches and goes back to the pool after a while.</summary>
    static GameObject BossShot(string name)
    {
        GameObject go = EnemyBullet(name, 0.15f);
        TriggerBulletenemy damage = go.AddComponent<TriggerBulletenemy>();
        damage.Damage_Normal = 60;
        damage.Damage_Hard = 80;
        damage.Damage_Crazy = 100;
        Put(damage, "explosionPrefab", Explosion("Explosion_" + name, 0.5f));
        Put(damage, "tr_parent", null);
        go.AddComponent<AutoDespawn>().lifeTime = 5f;
        return go;
    }

    /// <summary>
    /// The campaign level's tutorial (Training, which decides itself whether to run): the hand
    /// pointing at the screen, then at the shield and the bomb buttons, over the level's lock canvas,
    /// with the pause button it locks.
    /// </summary>
    static void Tutorial()
    {
        PlayerClient player = UnityEngine.Object.FindObjectsOfType<PlayerClient>(true)[0];
        Training training = Make<Training>("Training");
        Put(training, "pos_Shield", Get<GameObject>(player, "btn_Shield").transform);
        Put(training, "pos_Bomb", Get<GameObject>(player, "btn_Bomb").transform);
        Put(training, "LockCanvas", UnityEngine.Object.FindObjectOfType<UIManager>().LockCanvas);
        Put(training, "bt_pause", Get<GameObject>(player.GetComponent<PlayerTouchControl>(), "bt_pause").GetComponent<Button>());
    }
}
