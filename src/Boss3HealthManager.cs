/*
 * Gives each destructible weapon part of the boss its own health, health bar and death handling.
 * Damage counts only while isHurt is set. When health runs out, the part drops gold and possibly
 * an item, jolts the boss through AddForceEffect and reports iCheckState to CheckAllGun so the
 * boss can change phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss3HealthManager : HealthManager
{    
    public int BaseHealth;
    private float StartHealth;
    private Transform healthBar_tranform;
    [SerializeField]
    private Animator CollisionSignalAnimator;
    [SerializeField]
    private GameObject CollisionSignal;
    private int hashCollision;
    public GameObject burnEffect;
    public Boss3Controller m_controller;
    private Collider2D m_collider;
    [HideInInspector]
    public bool isHurt = false;
    /// <summary>
    /// Code passed to Boss3Controller.CheckAllGun on death. It selects which weapon counter and
    /// phase change apply.
    /// </summary>
    public int iCheckState;
    /// <summary>
    /// When set, the part is deactivated on death. Otherwise only its collider goes off, and the
    /// object must carry a MainCannon1Boss3 so its firing can be stopped.
    /// </summary>
    public bool isDisable;

    const string GUN_NAME = "Gun2";
    const string CANNON_2_NAME = "MainCannon2";
    const string CANNON_NAME = "MainCannon1";

    public float ratioHealth = 1f;

    private void Awake()
    {
        m_collider = GetComponent<Collider2D>();
        healthBar_tranform = healthbar.GetChild(0).GetChild(0);
        if (CollisionSignal == null)
        {
            CollisionSignalAnimator = GetComponent<Animator>();
            CollisionSignal = transform.GetChild(0).gameObject;
        }
        hashCollision = Animator.StringToHash("Collision");

        // Same scaling as the boss core: BossUtil first, then ×1.5 or ×2.2 for difficulty 1 or 2.
        BaseHealth = BossUtil.adjustHealthGun(BaseHealth, StaticVariable.Selected_Level, StaticVariable.Choose_difficultly);

        switch (StaticVariable.Choose_difficultly) {
            case 1:
                BaseHealth = (int)(BaseHealth * 1.5f);
                break;
            case 2:
                BaseHealth = (int)(BaseHealth * 2.2f);
                break;
        }

        if (StaticVariable.playmode == PlayMode.ENDLESS) {
            BaseHealth = Mathf.RoundToInt(18000f);
            // Endless mode replaces the base with 18000, grown 3% per elapsed second and scaled by
            // ratioHealth. With ratioHealth 1 and 50 s elapsed, that is 18000 × 2.5 = 45000.
            BaseHealth = Mathf.RoundToInt(BaseHealth*(1+0.03f*(Time.time - LevelManager.instance.timestartLevel))*ratioHealth);
        }

        health = BaseHealth;
        // Kept as a float so the health-bar ratio below is computed in floating point.
        StartHealth = BaseHealth;
    }

    private void Start()
    {
        healthBar_tranform.localScale = Vector3.one;
    }

    public override void DecreaHealth(int bullet_damage)
    {
        // The base handler runs before the isHurt check, so it sees every hit.
        base.DecreaHealth(bullet_damage);

        if (!isHurt)
            return;

        if (!healthbar.gameObject.activeSelf)
            healthbar.gameObject.SetActive(true);
        if (!CollisionSignal.activeSelf)
            CollisionSignalAnimator.Play(hashCollision, 0, 0);
        health -= bullet_damage;

        // Bar width is the remaining fraction of starting health: 9000 of 18000 gives 0.5.
        healthBar_tranform.localScale = new Vector3(health / StartHealth, 1f, 1f);

        if (health <= 0) {
            // Clearing isHurt stops later hits from repeating the death handling.
            isHurt = false;
            healthbar.gameObject.SetActive(false);

            if (burnEffect != null) {
                burnEffect.SetActive(true);
            }

            CameraShake.instance.Shake();
            GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position);

            switch (StaticVariable.Choose_difficultly) {
                case 0:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 6, 10);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 3, 6);
                    break;
                case 1:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
                    break;
                case 2:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
                    GeneralData.instance.SpawnGolds(transform.position, 2, 4, 8);
                    break;
            }
            
            // The exact object name chooses the drop: Gun2 or MainCannon2 leave a health item, and
            // MainCannon1 leaves a shield.
            if (gameObject.name.CompareTo(GUN_NAME) == 0 || gameObject.name.CompareTo(CANNON_2_NAME) == 0) {
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
            }

            if (gameObject.name.CompareTo(CANNON_NAME) == 0) {
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.shield);
            }

            EndGameManager.instance.AddScore(50);
            m_controller.AddForceEffect();
            // Reported after the force effect, and this call can advance the boss to its next
            // phase.
            m_controller.CheckAllGun(iCheckState);

            LevelManager.instance.listEnemy.Remove(this.transform);

            if (isDisable) {
                this.gameObject.SetActive(false);
            } else {
                m_collider.enabled = false;
                GetComponent<MainCannon1Boss3>().StopFire();

            }
        }
    }
}
