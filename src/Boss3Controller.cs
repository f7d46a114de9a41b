/*
 * Runs a multi-phase boss. Once enabled, it shows a warning, slides its parent into place and
 * starts phase one, which fires the small guns and spawns minions on a timer. Each destroyed
 * weapon part reports back through CheckAllGun. That method counts the losses, sets iState and
 * calls CheckState, which dispatches to State1 through State5. Along the way the boss descends,
 * brings in the main cannons and finally exposes its core. Only in that last phase does the core
 * take damage, and its death plays explosions, drops gold, adds score and ends the level or the
 * endless round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3Controller : HealthManager
{
    private Rigidbody2D m_rigid;
    private Quaternion defaultAngle;
    private bool bForce = false;
    /// <summary>
    /// Current phase index from 0 to 4, read by CheckState. Phase 4 is the only one in which
    /// DecreaHealth lets damage through.
    /// </summary>
    [HideInInspector]
    public int iState;

    [Header("Controller State")]
    public ContainerEnemyController m_containerEnenmy;
    public Gun1Boss3Controller[] m_gun1s;
    public MainCannon1Boss3 m_cannon1;
    public MainCannon2Boss3 m_cannon2;
    /// <summary>
    /// Index 0 fires when the main container swings past the right threshold and index 1 when it
    /// swings past the left one (see ienumCannon3Fire).
    /// </summary>
    public ContainerCannon3Boss3[] m_cannon3_array;

    public Transform tf_parent;
    public Transform tf_mainContainer;
    public Collider2D m_collider;

    private Coroutine coroutineAddForce;
    private Transform m_transform;

    private Animator CollisionSignalAnimator;
    private GameObject CollisionSignal;
    private int hashCollision;

    public Transform ExplosionPoints;

    public GameObject ExplosionBossDie;
    public GameObject WarningBoss;

    Coroutine ienumSpawnEnemy;
    Coroutine ienumActiveCannon2;
    /// <summary>
    /// Set only in State5 and cleared on death, so the core is damageable solely in the final
    /// phase, until its health runs out.
    /// </summary>
    bool isHurt = false;
    /// <summary>
    /// Parts reporting code 1 count this down, and reaching zero moves to phase 1 (State2).
    /// </summary>
    int WeaponCountState1 = 2;
    /// <summary>
    /// Shared by parts reporting codes 2, 3 and 4. Whichever part brings it to zero, in any order,
    /// sends the boss to phase 4.
    /// </summary>
    int WeaponCountState2 = 4;

    #region setup

    private void Awake()
    {
        m_transform = transform;

        CollisionSignalAnimator = GetComponent<Animator>();
        CollisionSignal = transform.GetChild(0).gameObject;
        hashCollision = Animator.StringToHash("Collision");

        m_rigid = m_transform.GetComponent<Rigidbody2D>();

        // The base value is passed through BossUtil for level and difficulty, and Start then
        // applies a further difficulty multiplier, so both steps stack.
        health = 35000;
        health = BossUtil.adjustHealthGun(health, StaticVariable.Selected_Level, StaticVariable.Choose_difficultly);

    }

    void OnEnable()
    {
        // iState is not reset here, so the CheckState call at the end of Appear runs whatever
        // phase is current (phase 0 on the first enable).
        StartCoroutine(Appear());
    }

    void Start()
    {
        defaultAngle = transform.rotation;

        // Difficulty 1 multiplies by 1.5 and difficulty 2 by 2.2, truncating the result: 10000
        // becomes 15000 or 22000. Any other value leaves health unchanged.
        switch (StaticVariable.Choose_difficultly) {
            case 1:
                health = (int)(health * 1.5f);
                break;
            case 2:
                health = (int)(health * 2.2f);
                break;
        }

        // Endless mode discards the values above. It starts from 36000, grows 3% per second since
        // the level began, then scales by 0.3. After 100 s that is 36000 × 4 × 0.3 = 43200.
        if (StaticVariable.playmode == PlayMode.ENDLESS) {
            health = Mathf.RoundToInt(36000f);
            health = Mathf.RoundToInt(health*(1+0.03f*(Time.time - LevelManager.instance.timestartLevel))*0.3f);
        }
    }

    IEnumerator Appear()
    {
        WarningBoss.SetActive(true);
        yield return new WaitForSeconds(2f);
        Vector3 _t = new Vector3(0f,5f,0f);
        // Moves at 1 unit per second and stops within 0.1 units of (0,5,0) before the first phase
        // starts.
        while(Vector3.Distance(tf_parent.position, _t) > 0.1f) {
            tf_parent.position = Vector3.MoveTowards(tf_parent.position, _t, 1f*Time.deltaTime);
            yield return null;
        }
        CheckState();
    }

    #endregion

    public void AddForceEffect()
    {
        int value = 1;
        // The torque sign depends on which side of x = 0 the main container is on: -1 when it is
        // left of it, +1 otherwise.
        if (tf_mainContainer.position.x < 0) {
            value = -1;
        } else {
            value = 1;
        }

        m_rigid.AddTorque(25f * (value),ForceMode2D.Force);
        
        // Restarting the coroutine means the rotation only starts easing back one second after the
        // most recent jolt.
        if(coroutineAddForce != null) StopCoroutine(coroutineAddForce);
        coroutineAddForce = StartCoroutine(ReturnDefaultState());
        
    }

    IEnumerator ReturnDefaultState()
    {
        yield return new WaitForSeconds(1f);
        if(!bForce) bForce = true;
        // Eases back by at most 0.15 degrees per frame while the z angle is more than 0.01 degrees
        // above the default.
        while((m_transform.eulerAngles.z - defaultAngle.eulerAngles.z) > 0.01f) {
            m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, defaultAngle, 0.15f);
            yield return null;
        }
        bForce = false;
    }

    public void CheckAllGun(int value)
    {
        // value is the reporting part's iCheckState. Suppose parts with codes 2, 3, 2 and 4 are
        // destroyed in that order. WeaponCountState2 goes 3, 2, 1, 0, and iState becomes 2, 3, 2
        // and finally 4.
        switch (value) {
            case 1:
                WeaponCountState1--;
                // 2 súng nhỏ đã bị bắn
                if (WeaponCountState1 == 0) {

                    iState = 1;
                    CheckState();
                }
                break;
            case 2:
                WeaponCountState2--;
                if (WeaponCountState2 == 0) {

                    iState = 4;
                    CheckState();
                } else {

                    iState = 2;
                    CheckState();
                }
                break;
            case 3:
                WeaponCountState2--;
                if (WeaponCountState2 == 0) {

                    iState = 4;
                    CheckState();
                } else {
                    iState = 3;
                    CheckState();
                }
                break;
            // Code 4 never changes phase by itself; it only counts toward the shared total.
            case 4:
                WeaponCountState2--;
                if (WeaponCountState2 == 0) {
                    iState = 4;
                    CheckState();
                }
                break;

        }
    }

    private void CheckState()
    {
        // Any value outside 0 to 4 falls back to phase one's setup.
        switch (iState) {
            case 0:
                State1();
                break;
            case 1:
                State2();
                break;
            case 2:
                State3();
                break;
            case 3:
                State4();
                break;

            case 4:
                State5();
                break;
            default:
                State1();
                break;
        }
    }

    #region  Logic Think

    /// <summary>
    /// Spawns immediately, then every 20 seconds until State2 stops this coroutine.
    /// </summary>
    IEnumerator SpawnSmallEnemy()
    {
        WaitForSeconds delay = new WaitForSeconds(20f);
        while (true) {
            m_containerEnenmy.SpawnEnemy();
            yield return delay;
        }
    }

    private void State1()
    {
        // The handle is kept so that State2 can stop this loop.
        ienumSpawnEnemy = StartCoroutine(SpawnSmallEnemy());
        if (m_gun1s[0].gameObject.activeSelf)
            m_gun1s[0].StartFire();

        if (m_gun1s[1].gameObject.activeSelf)
            m_gun1s[1].StartFire();
    }

    private void State2()
    {
        // Spawning is halted both in the container and at this loop, so no new wave starts while
        // the boss moves down.
        m_containerEnenmy.StopSpawnEnemys();

        StopCoroutine(ienumSpawnEnemy);

        StartCoroutine(MoveNextState());

    }

    private void State3()
    {
        // Cancels the pending ten-second cannon2 start from MoveNextState before the cannons are
        // advanced.
        StopCoroutine(ienumActiveCannon2);

        m_cannon2.nextStateFire();
        m_cannon3_array[0].nextState();
        m_cannon3_array[1].nextState();
    }

    private void State4()
    {
        m_cannon3_array[0].nextStateFinal();
        m_cannon3_array[1].nextStateFinal();
    }

    private void State5()
    {
        // From this point the core's collider is on and DecreaHealth accepts damage.
        isHurt = true;
        m_collider.enabled = true;
    }

    private void ActiveCannon3()
    {
        StartCoroutine(ienumCannon3Fire());
    }

    private IEnumerator ienumCannon3Fire()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        bool isRight = true;
        while (true) {

            // Every 0.1 s the container's local x is checked against ±1.2. isRight alternates, so
            // each cannon fires once per swing: passing -1.2 fires index 1, and index 0 then waits
            // until the container passes +1.2.
            if (tf_mainContainer.localPosition.x < -1.2f && isRight) {
                isRight = false;
                if (m_cannon3_array[1].gameObject.activeSelf)
                    m_cannon3_array[1].StartFire();
            } else if (tf_mainContainer.localPosition.x > 1.2f && !isRight) {
                isRight = true;
                if (m_cannon3_array[0].gameObject.activeSelf)
                    m_cannon3_array[0].StartFire();
            }

            yield return delay;
        }
    }
    #endregion

    #region Corountine

    IEnumerator MoveNextState()
    {
        // Slides to (0,2.5,0) at half a unit per second.
        Vector3 Target = new Vector3 (0f ,2.5f ,0f) ;
        while(Vector3.Distance(tf_parent.position, Target) > 0.1f) {
            tf_parent.position = Vector3.MoveTowards(tf_parent.position, Target, 0.5f*Time.deltaTime);
            yield return null;
        }
        
        // Main cannon 1 and its collider are switched on only after arrival, so it cannot be hit
        // during the move.
        m_cannon1.enabled = true;
        m_cannon1.gameObject.GetComponent<Collider2D>().enabled = true;
        yield return new WaitForSeconds(2f);
        m_cannon1.StartFire();
        
        // Cannon 2 starts ten seconds later, while cannon 3 firing starts at once.
        ienumActiveCannon2 = StartCoroutine(activeCannon2());
        ActiveCannon3();
    }

    IEnumerator activeCannon2()
    {
        yield return new WaitForSeconds(10f);
        m_cannon2.StartFire();
    }

    #endregion

    public override void DecreaHealth(int bullet_damage)
    {
        // Hits before the final phase, or after death has begun, do nothing.
        if (iState != 4 || !isHurt)
            return;
        // Gold drops on even frames only, which halves the rate under continuous fire.
        if (Time.frameCount % 2 == 0) LevelManager.instance.SpawnGold(m_transform.position, 0, 0, 3);
        health -= bullet_damage;

        // Skips restarting the hit animation while the signal child is already active.
        if (!CollisionSignal.activeSelf)
            CollisionSignalAnimator.Play(hashCollision, 0, 0);
        if (health <= 0) {
            // Clearing isHurt makes later hits return early, so the death coroutine starts only
            // once.
            isHurt = false;
            StartCoroutine(ienumDead());
        }
    }

    private IEnumerator ienumDead()
    {
        WaitForSeconds delay = new WaitForSeconds(0.3f);
        // Ten medium explosions play at random children of ExplosionPoints, 0.3 s apart.
        // ExplosionPoints needs at least one child.
        for (int i = 0; i < 10; i++) {
            int point = Random.Range(0, ExplosionPoints.childCount);
            CameraShake.instance.Shake();
            GeneralData.instance.SpawnExplosion("Explosion_Medium", ExplosionPoints.GetChild(point).position);
            yield return delay;
        }

        SimplePool.Spawn(ExplosionBossDie, this.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(1.4f);

        // Three gold tiers per difficulty, with larger ranges at higher difficulty. Any other
        // difficulty value drops nothing here.
        switch (StaticVariable.Choose_difficultly) {
            case 0:
                LevelManager.instance.SpawnGold(m_transform.position, 0, 10, 15);
                LevelManager.instance.SpawnGold(m_transform.position, 1, 5, 8);
                LevelManager.instance.SpawnGold(m_transform.position, 2, 2, 6);
                break;
            case 1:
                LevelManager.instance.SpawnGold(m_transform.position, 0, 12, 17);
                LevelManager.instance.SpawnGold(m_transform.position, 1, 6, 10);
                LevelManager.instance.SpawnGold(m_transform.position, 2, 3, 7);
                break;
            case 2:
                LevelManager.instance.SpawnGold(m_transform.position, 0, 15, 20);
                LevelManager.instance.SpawnGold(m_transform.position, 1, 8, 12);
                LevelManager.instance.SpawnGold(m_transform.position, 2, 5, 9);
                break;
        }
        LevelManager.instance.totalEnemyKilled++;

        EndGameManager.instance.AddScore(500);
        // In endless mode the parent stays active and LevelManager takes over. Otherwise the level
        // ends and the boss is hidden.
        if (StaticVariable.playmode == PlayMode.ENDLESS) {
            LevelManager.instance.BossEndLessDied();
        } else {
            LevelManager.instance.DoneLevel();
            tf_parent.gameObject.SetActive(false);
        }


    }

}
