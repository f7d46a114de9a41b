/*
 * Tracks health for one destructible boss part, scales that health at Awake by difficulty and
 * level outside endless mode, and shrinks a health bar as DecreaHealth takes hits. When health
 * reaches zero, PreDisable spawns explosions, gold and sometimes an upgrade item. It then passes
 * the break to Boss1Manager or Boss2Manager by the part's GunName, or, with no boss manager,
 * scores the part as a plain enemy. The is_break flag set on each of those paths limits the payout
 * to one kill. Touching the player or the support ship deals 300 damage to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Destructible boss part; its destruction is reported to whichever boss manager exists, or it
/// counts as a plain enemy.
/// </summary>
public class GunBossManager : HealthManager
{
    /// <summary>
    /// Fill transform of the health bar, two children below healthbar. Awake finds it, and
    /// DecreaHealth scales it on x.
    /// </summary>
    Transform healthBar_tranform;
    /// <summary>
    /// Full-health reference for the bar ratio. ResetHealthGun sets it, then adjustBossHealth sets
    /// it again. In endless mode neither runs, so it keeps whatever value it already has.
    /// </summary>
    [HideInInspector]
    public float StartHealth;
    /// <summary>
    /// Restarted from time 0 on layer 0 at every damaging hit, so rapid hits replay the animation
    /// from its start.
    /// </summary>
    public Animator _animatorCollision;
    /// <summary>
    /// Input to ResetHealthGun's difficulty scaling. It has no effect in endless mode or on
    /// difficulties other than 0 to 2.
    /// </summary>
    public int BaseHealthGun;
    /// <summary>
    /// Chooses the case in CheckGunBreak or CheckGunBreakBoss2. A name that matches no case still
    /// breaks the part but sets no boss flag.
    /// </summary>
    public string GunName;
    /// <summary>
    /// Set on all three break paths in PreDisable.
    /// </summary>
    private bool is_break;
    /// <summary>
    /// Parent and position for the death explosion and gold.
    /// </summary>
    public Transform ExplosionPoint;

    private void Awake()
    {
        healthBar_tranform = healthbar.GetChild(0).GetChild(0);
        ///Reset Heath by Mode/////
        if (StaticVariable.playmode != PlayMode.ENDLESS)
        {
            ResetHealthGun();
            // Runs after ResetHealthGun so the level adjustment builds on the difficulty scaled
            // value.
            adjustBossHealth();
        }

    }
    void adjustBossHealth()
    {
        // The adjusted value also becomes StartHealth, so the bar begins full at the new maximum.
        health = BossUtil.adjustHealthGun(health, StaticVariable.Selected_Level, StaticVariable.Choose_difficultly);
        StartHealth = health;
    }
    override public void DecreaHealth(int damageBullet)
    {
        // A shielded boss ignores all damage, including the hit animation.
        if(Boss1Manager._instance != null && Boss1Manager._instance.TurnOnShieldBoss)
        {
            return;
        }
        if (Boss2Manager._instance != null && Boss2Manager._instance.TurnOnShieldBoss)
        {
            return;
        }
        health -= damageBullet;
        // Plays even on the killing hit, before death is checked.
        _animatorCollision.Play("CollisionBullet", 0, 0);
        if (!HideHealthBar)
        {
            if(!healthbar.gameObject.activeSelf)
                healthbar.gameObject.SetActive(true);

            // Death is detected here while the health bar is shown; with HideHealthBar set, it is
            // detected below.
            if (health <= 0)
            {
                healthbar.gameObject.SetActive(false);
                PreDisable();
                return;
            }
            // StartHealth must not be zero here, since the bar scale divides by it.
            healthBar_tranform.localScale = new Vector3(health / StartHealth,1,1);
        }
        else if (health <= 0)
        {
            PreDisable();
        }

    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            // Applies on every trigger entry, so leaving and touching again deals the damage
            // again.
            PlayerClient.instance.DecreaHealth(300);
        }
        // Contact with layer 17 adds this part to the level's enemy list.
        if (_other.gameObject.layer == 17)
        {
            LevelManager.instance.listEnemy.Add(transform);
        }
        if(_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(300);
        }
    }

    void PreDisable()
    {
        // Stops a second kill from paying out again when more hits land the same frame.
        if (is_break)
            return;
        // Parented to ExplosionPoint at zero local offset, so the pooled explosion follows the
        // part as it moves.
        GameObject _explosion = SimplePool.Spawn(GeneralData.instance.ExplosionPrefabs[5], transform.position, Quaternion.identity);
        _explosion.transform.parent = ExplosionPoint;
        _explosion.transform.localPosition = Vector3.zero;
        GeneralData.instance.SpawnExplosion("Explosion_Medium",ExplosionPoint.position);
        LevelManager.instance.SpawnGold(ExplosionPoint.position, 0, 3, 7);
        LevelManager.instance.SpawnGold(ExplosionPoint.position, 1, 1, 4);
        // Three gold calls with different arguments run on every kill, before the boss check.
        LevelManager.instance.SpawnGold(ExplosionPoint.position, 2, 1, 3);
        // Random.Range with ints excludes 100, so this is 1 in 95 and only on difficulty 0.
        if (StaticVariable.Choose_difficultly == 0 && Random.Range(5,100) <= 5)
        {
            GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.upgrade);
        }
        
        // Boss1Manager is checked first, so if both managers exist the Boss2 path is never taken.
        if (Boss1Manager._instance != null)
        {
            CheckGunBreak(GunName);
        }
        else if (Boss2Manager._instance != null)
        {
            CheckGunBreakBoss2(GunName);
        }
        else
        {
            // With no boss manager the part is a plain enemy: it is disabled, removed from the
            // enemy list and worth 50 points. Neither boss path scores the part or removes it from
            // listEnemy.
            is_break = true;
            GetComponent<Collider2D>().enabled = false;
            LevelManager.instance.listEnemy.Remove(transform);
            EndGameManager.instance.AddScore(50);
        }
    }
    void Update()
    {

        // Resets the bar's world rotation every frame, keeping it level while the part rotates.
        healthbar.rotation = Quaternion.Euler(0, 0, 0);
    }

    void ResetHealthGun()
    {
        // Example: base 100 gives 70, 150 or 250 health; another difficulty keeps the inspector
        // health.
        switch(StaticVariable.Choose_difficultly)
        {
            case 0:
                // RoundToInt rounds halves to even, so a base of 15 on difficulty 1 gives 22.5 and
                // then 22, not 23.
                StartHealth = health = Mathf.RoundToInt(BaseHealthGun * 0.7f);
                break;
            case 1:
                StartHealth = health = Mathf.RoundToInt(BaseHealthGun * 1.5f);
                break;
            case 2:
                StartHealth = health = Mathf.RoundToInt(BaseHealthGun * 2.5f);
                break;
        }
    }
    void CheckGunBreak(string GunName)
    {
        // Set before the switch, so even an unknown name blocks later payouts.
        is_break = true;
        // The collider is turned off so the broken part takes no more hits or collisions.
        GetComponent<Collider2D>().enabled = false;
        // The bar is hidden even when HideHealthBar was false and the bar was showing.
        healthbar.gameObject.SetActive(false);
        switch (GunName)
        {
            case "BOSS1_MiniGun_1":
                // Each MiniGun name sets its own index in MiniGunBroken, from 0 to 5, and uses the
                // same explosion settings.
                Boss1Manager._instance.MiniGunBroken[0] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_MiniGun_2":
                Boss1Manager._instance.MiniGunBroken[1] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_MiniGun_3":
                Boss1Manager._instance.MiniGunBroken[2] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_MiniGun_4":
                Boss1Manager._instance.MiniGunBroken[3] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_MiniGun_5":
                Boss1Manager._instance.MiniGunBroken[4] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_MiniGun_6":
                Boss1Manager._instance.MiniGunBroken[5] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 7f, .5f);
                break;
            case "BOSS1_WingGun_1":
                Boss1Manager._instance.WingGunBroken[0] = true;
                // Wing breaks also make the manager re-check the wing guns. Only the second wing
                // gun drops a health item.
                Boss1Manager._instance.CheckGunWingAvailable();
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 10f, .9f);
                break;
            case "BOSS1_WingGun_2":
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
                Boss1Manager._instance.WingGunBroken[1] = true;
                Boss1Manager._instance.CheckGunWingAvailable();
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 10f, .9f);
                break;
            case "BOSS1_HandGun_1":
                Boss1Manager._instance.HandGunBroken[0] = true;
                // Hand breaks stop the matching idle and hide that index's fire particle. As with
                // the wings, only the second one drops health.
                Boss1Manager._instance.StopHandV2Idle(0);
                Boss1Manager._instance.FireHandParticle[0].gameObject.SetActive(false);
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 10f, .9f);
                break;
            case "BOSS1_HandGun_2":
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
                Boss1Manager._instance.HandGunBroken[1] = true;
                Boss1Manager._instance.StopHandV2Idle(1);
                Boss1Manager._instance.FireHandParticle[1].gameObject.SetActive(false);
                Boss1Manager._instance.RotateEffectExplosion(transform.position, 10f, .9f);
                break;
            case "BOSS1_WaveGun_1":
                Boss1Manager._instance.WaveGunBroken[0] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position,8f, .8f);
                break;
            case "BOSS1_WaveGun_2":
                Boss1Manager._instance.WaveGunBroken[1] = true;
                Boss1Manager._instance.RotateEffectExplosion(transform.position,8f, .8f);
                break;
            case "BOSS1_HeadGun":
                // The head gun sets only its flag and plays no rotating explosion.
                Boss1Manager._instance.GunHeadBroken = true;
                break;
            case "BOSS1_Main":
                // BossDied runs before ReportGunBroken, which still follows for the main body.
                Boss1Manager._instance.BossDied();
                break;
        }
        // Called for every part, including the main body and unknown names.
        Boss1Manager._instance.ReportGunBroken();
    }

    void CheckGunBreakBoss2(string GunName)
    {
        is_break = true;
        // Shakes the camera on every Boss2 part break, including unknown names.
        CameraShake.instance.ShakeOnce();
        GetComponent<Collider2D>().enabled = false;
        healthbar.gameObject.SetActive(false);
        switch (GunName)
        {
            case "BOSS2_MiniGun_1":
                Boss2Manager._instance.ReportMiniGunBreak(0);
                Boss2Manager._instance.ReportGunBreak();
                break;
            case "BOSS2_MiniGun_2":
                Boss2Manager._instance.ReportMiniGunBreak(1);
                Boss2Manager._instance.ReportGunBreak();
                break;
            case "BOSS2_Laser_1":
                Boss2Manager._instance.ReportLaserGunBreak(0);
                Boss2Manager._instance.ReportGunBreak();
                break;
            case "BOSS2_Laser_2":
                // Of the Boss2 parts, only Laser_2 and MiniBoss_1 drop a health item.
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
                Boss2Manager._instance.ReportLaserGunBreak(1);
                Boss2Manager._instance.ReportGunBreak();
                break;
            case "BOSS2_MiniBoss_1":
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
                // Mini-bosses report a death rather than a gun break by index, then the shared
                // break report follows.
                Boss2Manager._instance.ReportMiniBossDie(0);
                Boss2Manager._instance.ReportGunBreak();
                break;
            case "BOSS2_MiniBoss_2":
                Boss2Manager._instance.ReportMiniBossDie(1);
                Boss2Manager._instance.ReportGunBreak();
                break;
            // Lowercase "main" must match the GunName set for this part exactly.
            case "BOSS2_main":
                // Unlike the other Boss2 parts, the main body does not call ReportGunBreak.
                Boss2Manager._instance.BossDied();
                break;
        }
    }
}
