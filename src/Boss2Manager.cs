/*
 * Runs a two-phase boss fight, starting from the difficulty settings chosen in Awake. In phase one
 * the boss flies in, drifts between screen quadrants, sweeps two mini guns and fires bursts, and
 * two laser guns track the player and fire in turn. When both laser guns are reported broken,
 * every coroutine on this component stops and TransformToV2 swaps the wing ships for two mini
 * bosses. In phase two the mini guns spin while firing rings, and the mini bosses alternate idle
 * drifting and missile salvos with looping flight passes. Other components drive progress through
 * the Report methods and BossDied, which share the broken flags and counters kept here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Boss2Manager : MonoBehaviour
{
    public GameObject BulletMiniGunPrefab;
    public GameObject BulletMiniGunPrefab_2;
    public GameObject BulletMissilePrefab;

    /// <summary>
    /// Awake expects each mini gun to hold its Animator at child 0 / child 0 and its two fire
    /// points at children 1 and 2; the array size of 2 matches the other per-gun arrays.
    /// </summary>
    public Transform[] ListMiniGun = new Transform[2];
    private Animator[] AnimatorMiniGun = new Animator[2];
    private Transform[] FirePointMiniGun1 = new Transform[2];
    private Transform[] FirePointMiniGun2 = new Transform[2];

    /// <summary>
    /// Child 0 of each laser gun must carry both the Animator and the LaserEnemy component that
    /// Awake caches.
    /// </summary>
    public Transform[] ListLaserGun = new Transform[2];
    private Animator[] AnimatorLaserGun = new Animator[2];

    /// <summary>
    /// Handles of the RotateToPlayer tracking coroutines, kept so a shot can stop tracking and hold
    /// its aim while it fires.
    /// </summary>
    private Coroutine[] CoroutineLaserGun = new Coroutine[2];
    private LaserEnemy[] LaserBoss = new LaserEnemy[2];

    private Transform[] FirePointMiniBossLeft = new Transform[2];
    private Transform[] FirePointMiniBossRight = new Transform[2];

    /// <summary>
    /// Child 0 of each mini boss holds its Animator, and that child's children 1 and 2 are its
    /// missile fire points.
    /// </summary>
    public Transform MiniBossLeft;
    public Transform MiniBossRight;
    private Animator animatorMiniBossLeft;
    private Animator animatorMiniBossRight;

    /// <summary>
    /// Set by ReportMiniBossDie and read by the flying loop, the idle drift, the missile salvos and
    /// MiniBossAttackType1 to stop work for a dead mini boss.
    /// </summary>
    [HideInInspector]
    public bool MiniBossLeftBreak;
    [HideInInspector]
    public bool MiniBossRightBreak;

    [HideInInspector]
    public bool[] MiniGunBroken = new bool[2];
    [HideInInspector]
    public bool[] LaserGunBroken = new bool[2];

    /// <summary>
    /// Counts down once per ReportLaserGunBreak; reaching zero ends phase one.
    /// </summary>
    private int totalLaserGun = 2;
    /// <summary>
    /// Counts down once per ReportGunBreak; only at zero does the main body's collider turn on.
    /// </summary>
    private int totalGunBoss2 = 6;

    public GameObject WingShipLeft;
    public GameObject WingShipRight;

    public GameObject EffectExplosionLeft;
    public GameObject EffectExplosionRight;

    public AnimationCurve _curveIdle;

    public GameObject ExplosionBossDie;
    [HideInInspector]
    public bool TurnOnShieldBoss;
    //config game -----------------------------
    int fireRateType1;
    /// <summary>
    /// fireRateType1 is a burst budget shared by both mini guns in phase one and is refilled from
    /// this base value after a pause.
    /// </summary>
    int baseFireRateType1 = 5;
    int maxMiniBullet = 3;
    float MiniGunTimeRotate = 0.7f;
    float MiniGunTimeAttack = 0.2f;
    /// <summary>
    /// Pause taken once the shared burst budget runs out; it is set only by ResetFireRateMiniGun.
    /// </summary>
    WaitForSeconds delayType1;

    float timelaserActive = 0.5f;
    float timelaserDelay1 = 3f;
    float timelaserDelay2 = 1.5f;
    float durationrotateLaser = 2f;

    int maxMiniBulletInCircle = 10;
    float MiniGunTimeRotateType2 = 3f;
    int totalCircle = 4;
    float MiniGunTimeIdle = 2f;

    int maxBulletMinibossSpawnIdle = 3;
    float delayMiniBossSpawnIdle = 0.1f;

    int maxBulletMinibossSpawnFlying = 5;
    float delayMiniBossSpawnFlying = 0.3f;
    float durationflying = 2f;
    //-------------------------------------------
    public static Boss2Manager _instance;

    /// <summary>
    /// StartTurnLeft and StartTurnRight waypoints are used as offsets from the mini boss's current
    /// position, while the loop and to-idle paths are used as absolute positions.
    /// </summary>
    public DOTweenPath StartTurnLeft;
    public DOTweenPath StartTurnRight;
    public DOTweenPath TurnLeftLoop;
    public DOTweenPath TurnRightLoop;
    public DOTweenPath LeftToIdle;
    public DOTweenPath RightToIdle;
    public DOTweenPath Appear;
    public DOTweenPath UpDown;

    /// <summary>
    /// The Reset calls overwrite the config field defaults according to difficulty, so they must
    /// run here before Start and the attack coroutines read them.
    /// </summary>
    private void Awake()
    {
        // Static handle so other components can reach the single active boss.
        _instance = this;
        for (int i = 0; i < ListMiniGun.Length; i++)
        {
            AnimatorMiniGun[i] = ListMiniGun[i].GetChild(0).GetChild(0).GetComponent<Animator>();
        }

        for (int i = 0; i < ListLaserGun.Length; i++)
        {
            AnimatorLaserGun[i] = ListLaserGun[i].GetChild(0).GetComponent<Animator>();
            LaserBoss[i] = ListLaserGun[i].GetChild(0).GetComponent<LaserEnemy>();
        }

        // Each mini gun fires from its own pair of fire points, cached here so the bursts do not
        // walk the hierarchy on each shot.
        FirePointMiniGun1[0] = ListMiniGun[0].GetChild(1);
        FirePointMiniGun1[1] = ListMiniGun[0].GetChild(2);

        FirePointMiniGun2[0] = ListMiniGun[1].GetChild(1);
        FirePointMiniGun2[1] = ListMiniGun[1].GetChild(2);

        FirePointMiniBossLeft[0] = MiniBossLeft.GetChild(0).GetChild(1);
        FirePointMiniBossLeft[1] = MiniBossLeft.GetChild(0).GetChild(2);

        FirePointMiniBossRight[0] = MiniBossRight.GetChild(0).GetChild(1);
        FirePointMiniBossRight[1] = MiniBossRight.GetChild(0).GetChild(2);

        animatorMiniBossLeft = MiniBossLeft.GetChild(0).GetComponent<Animator>();
        animatorMiniBossRight = MiniBossRight.GetChild(0).GetComponent<Animator>();

        // For a difficulty value outside 0 to 2, each Reset keeps the field initializers, and
        // delayType1 stays null.
        ResetFireRateMiniBoss();
        ResetFireRateMiniGun();
        ResetLaserGunParameter();
        ResetMiniGunParameter2();
    }

    /// <summary>
    /// The shield stays on and TurnOnShieldBoss stays true through the entrance and until
    /// DelayV1Attack drops them.
    /// </summary>
    private void Start()
    {
        WarningBoss.SetActive(true);
        ShieldMain.SetActive(true);
        TurnOnShieldBoss = true;

        // SetSpeedBased makes 2.5 a speed in units per second rather than a duration; the path
        // starts after a 2 s delay, and its completion begins the phase-one attack.
        transform.DOPath(Appear.wps.ToArray(), 2.5f, PathType.Linear, PathMode.Full3D, 10, null).SetDelay(2).SetSpeedBased().SetEase(Appear.easeCurve).SetSpeedBased(true).OnComplete(() =>
        {
            MoveUpDown(0);
        });

        // In endless mode gun health scales with the time already spent in the level.
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            ResetHealthBossEndless();
        }       
    }

    [SerializeField]
    GunBossManager[] allGunOfBoss;

    /// <summary>
    /// Health grows by 3% of base per second since the level started, e.g. after 100 s xmultiply =
    /// 4, gunbosshp = 3600 and maxhp = 72000. Guns are sorted ascending so index 0 has the smallest
    /// BaseHealthGun and receives exactly maxhp; the others scale by their ratio to it. For
    /// example, with bases 100 and 250 at 0 s, they get 18000 and 45000.
    /// </summary>
    void ResetHealthBossEndless()
    {
        float xmultiply = 1 + 0.03f * (Time.time - LevelManager.instance.timestartLevel);
        float gunbosshp = 900 * xmultiply;
        float maxhp = gunbosshp * 20f;
        System.Array.Sort(allGunOfBoss, compareHealth);
        for (int i = 0; i < allGunOfBoss.Length; i++)
        {
            // Multiplying by 1.0f forces float division so base ratios such as 250/100 keep their
            // fraction before rounding.
            allGunOfBoss[i].health = Mathf.RoundToInt(allGunOfBoss[i].BaseHealthGun * 1.0f / allGunOfBoss[0].BaseHealthGun * maxhp);
            allGunOfBoss[i].StartHealth = allGunOfBoss[i].health;
            Debug.Log("healthgunboss " + allGunOfBoss[i].health);
        }
    }

    /// <summary>
    /// Ascending order by BaseHealthGun, which puts the weakest gun first for the health scaling
    /// above.
    /// </summary>
    int compareHealth(GunBossManager gun1, GunBossManager gun2)
    {
        if (gun1.BaseHealthGun > gun2.BaseHealthGun)
        {
            return 1;
        }
        else if (gun1.BaseHealthGun == gun2.BaseHealthGun)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    //Move Up Down
    void MoveUpDown(int indexpoint)
    {
        BOSS2V1Attack();
    }

    void BOSS2V1Attack()
    {
        StartCoroutine(DelayV1Attack());
    }

    public GameObject WarningBoss;
    public GameObject ShieldMain;

    /// <summary>
    /// The boss drifts around (0, 2) from here on through tweens, which keep running after
    /// coroutines are stopped. After 3 s the shield drops and the laser guns become hittable; the
    /// mini gun colliders stay off until phase two.
    /// </summary>
    IEnumerator DelayV1Attack()
    {
        MoveRandom(transform, new Vector2(0, 2f), 0.7f);
        yield return new WaitForSeconds(3);
        ShieldMain.SetActive(false);
        TurnOnShieldBoss = false;

        ListLaserGun[0].GetComponent<Collider2D>().enabled = true;
        ListLaserGun[1].GetComponent<Collider2D>().enabled = true;

        MiniGunAttackType1(0);
        MiniGunAttackType1(1);

        StartCoroutine(LaserAttackType1());
    }

    /////////Mini Gun Type1---------------------------------------------------

    void ResetFireRateMiniGun()
    {
        // Higher difficulty gives more shots per burst, a shorter sweep, a larger shared burst
        // budget and a longer pause once that budget is spent.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxMiniBullet = 3;
                MiniGunTimeRotate = 0.6f;
                MiniGunTimeAttack = 0.25f;
                baseFireRateType1 = 12;
                delayType1 = new WaitForSeconds(1.5f);
                break;
            case 1:
                maxMiniBullet = 4;
                MiniGunTimeRotate = 0.5f;
                MiniGunTimeAttack = 0.3f;
                baseFireRateType1 = 16;
                delayType1 = new WaitForSeconds(1.8f);
                break;
            case 2:
                maxMiniBullet = 5;
                MiniGunTimeRotate = 0.4f;
                MiniGunTimeAttack = 0.4f;
                baseFireRateType1 = 20;
                delayType1 = new WaitForSeconds(2f);
                break;
        }

        fireRateType1 = baseFireRateType1;
    }

    /// <summary>
    /// Turns the gun to a random whole angle from -30 to 29 degrees, since Random.Range with ints
    /// excludes its maximum, and fires a burst on arrival. The burst coroutine calls back here when
    /// it ends, so the sweep and fire cycle loops until the rotate tween is killed or coroutines
    /// are stopped.
    /// </summary>
    void MiniGunAttackType1(int index)
    {
        ListMiniGun[index].DOLocalRotate(new Vector3(0, 0, Random.Range(-30, 30)), MiniGunTimeRotate, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The burst is spread over MiniGunTimeAttack, e.g. at difficulty 0 it is 0.25 / 3 ≈
            // 0.083 s between the three shots.
            StartSpawnBulletMiniGun(index, maxMiniBullet, 0, MiniGunTimeAttack / maxMiniBullet);
        });
    }

    /// <summary>
    /// Waits 1.5 s and then restarts the phase-one sweep on both mini guns.
    /// </summary>
    IEnumerator delayFireType1()
    {
        yield return new WaitForSeconds(1.5f);
        MiniGunAttackType1(0);
        MiniGunAttackType1(1);
    }

    void StartSpawnBulletMiniGun(int index, int totalbullet, float delaySpawn, float delayBullet)
    {
        StartCoroutine(SpawnBulletMiniGun(index, totalbullet, delaySpawn, delayBullet));
    }

    /// <summary>
    /// Every burst of either gun spends one unit of the shared fireRateType1 budget before firing.
    /// Each shot spawns two bullets, one per fire point, and waits delayBullet. An index other than
    /// 0 or 1 fires nothing but still continues the loop.
    /// </summary>
    IEnumerator SpawnBulletMiniGun(int index, int totalbullet, float delaySpawn, float delayBullet)
    {
        fireRateType1--;
        yield return new WaitForSeconds(delaySpawn);
        if (index == 0)
        {
            for (int i = 0; i < totalbullet; i++)
            {
                AudioManager.instance.PlaySound(AudioConfig.smallbullet);
                AnimatorMiniGun[index].Play("MiniGunfire", 0, 0);
                SimplePool.Spawn(BulletMiniGunPrefab, FirePointMiniGun1[0].position, FirePointMiniGun1[0].rotation);
                SimplePool.Spawn(BulletMiniGunPrefab, FirePointMiniGun1[1].position, FirePointMiniGun1[0].rotation);
                yield return new WaitForSeconds(delayBullet);
            }
        }
        else if (index == 1)
        {
            for (int i = 0; i < totalbullet; i++)
            {
                AudioManager.instance.PlaySound(AudioConfig.smallbullet);
                AnimatorMiniGun[index].Play("MiniGunfire", 0, 0);
                SimplePool.Spawn(BulletMiniGunPrefab, FirePointMiniGun2[0].position, FirePointMiniGun2[0].rotation);
                SimplePool.Spawn(BulletMiniGunPrefab, FirePointMiniGun2[1].position, FirePointMiniGun2[0].rotation);
                yield return new WaitForSeconds(delayBullet);
            }
        }

        // Once the shared budget is spent, this gun pauses. The other gun's bursts that reach this
        // check before the refill also find it non-positive and pause too.
        if (fireRateType1 <= 0)
        {
            yield return delayType1;
            fireRateType1 = baseFireRateType1;
        }

        MiniGunAttackType1(index);
    }

    //Laser Gun same as Laser boss 1 type1---------------------------------------------------
    void LaserGunActive(int index, float timeActive)
    {
        if (LaserGunBroken[index])
        {
            return;
        }
        StartCoroutine(ThreatLaserActive(index, timeActive));
    }

    /// <summary>
    /// The laser's tracking coroutine and its rotation tween are stopped first, so the gun holds
    /// its aim for the whole warning and shot.
    /// </summary>
    IEnumerator ThreatLaserActive(int index, float timeActive)
    {
        if (CoroutineLaserGun[index] != null)
        {
            StopCoroutine(CoroutineLaserGun[index]);
            ListLaserGun[index].DOKill();
        }

        // The gun may break during the frame between LaserGunActive and this check.
        if (LaserGunBroken[index])
        {
            yield break;
        }

        // The timeline is 0.9 s warning, 0.1 s pre-fire, timeActive - 0.2 s firing and 0.7 s
        // wind-down, totalling timeActive + 1.5 s; e.g. at difficulty 0 the beam animation plays
        // for 0.3 s and the shot lasts 2.0 s.
        AnimatorLaserGun[index].Play("LaserWarning", 0, 0);
        yield return new WaitForSeconds(0.9f);
        AnimatorLaserGun[index].Play("LaserPreActive", 0, 0);
        yield return new WaitForSeconds(0.1f);
        AudioManager.instance.PlaySound(AudioConfig.laseractive);
        AnimatorLaserGun[index].Play("LaserActive", 0, 0);
        yield return new WaitForSeconds(timeActive - 0.2f);
        AnimatorLaserGun[index].Play("LaserEndActive", 0, 0);
        yield return new WaitForSeconds(0.7f);

        // Tracking resumes only for a gun still intact, while the laser itself is reset either
        // way.
        if (!LaserGunBroken[index])
        {
            CoroutineLaserGun[index] = StartCoroutine(RotateToPlayer(ListLaserGun[index], -60, 60, durationrotateLaser));
        }

        LaserBoss[index].SetLaserToDefault();
    }

    /// <summary>
    /// Every 0.1 s this recomputes the angle to the player, offset by 90 degrees and clamped to
    /// -60..60, and starts a rotation tween of the given duration toward it, so a longer duration
    /// chases the player more slowly. It loops forever and ends only through StopCoroutine on its
    /// handle or StopAllCoroutines.
    /// </summary>
    IEnumerator RotateToPlayer(Transform _transform, float minAngle, float maxAngle, float duration)
    {
        float TargetAngle = 0;
        _transform.DOKill();

        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (PlayerClient.instance != null)
            {
                // If no player exists, the gun keeps its last target and simply waits for the next
                // tick.
                TargetAngle = Mathf.Clamp(StaticFuntion.GetAngle2Vector(_transform.position, PlayerClient.instance.gameObject.transform.position) + 90, minAngle, maxAngle);
                _transform.DOLocalRotate(new Vector3(0, 0, TargetAngle), duration, RotateMode.Fast);
            }
        }
    }

    /// <summary>
    /// Both lasers begin tracking at once. Then the loop fires laser 0 after timelaserDelay1 and
    /// laser 1 after a further timelaserDelay2. For example, at difficulty 0 the period is 5.6 s,
    /// with laser 0 firing at 4 s and laser 1 at 5.6 s.
    /// </summary>
    IEnumerator LaserAttackType1()
    {
        if (!LaserGunBroken[0])
        {
            CoroutineLaserGun[0] = StartCoroutine(RotateToPlayer(ListLaserGun[0], -60, 60, durationrotateLaser));
        }

        if (!LaserGunBroken[1])
        {
            CoroutineLaserGun[1] = StartCoroutine(RotateToPlayer(ListLaserGun[1], -60, 60, durationrotateLaser));
        }

        while (true)
        {
            yield return new WaitForSeconds(timelaserDelay1);
            LaserGunActive(0, timelaserActive);

            yield return new WaitForSeconds(timelaserDelay2);
            LaserGunActive(1, timelaserActive);
        }
    }

    /// <summary>
    /// Higher difficulty lengthens the beam, shortens the gaps between shots and makes tracking
    /// faster through a shorter rotate duration.
    /// </summary>
    void ResetLaserGunParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                timelaserActive = 0.5f;
                timelaserDelay1 = 4f;
                timelaserDelay2 = 1.6f;
                durationrotateLaser = 2f;
                break;
            case 1:
                timelaserActive = 0.6f;
                timelaserDelay1 = 2.5f;
                timelaserDelay2 = 1.25f;
                durationrotateLaser = 1.2f;
                break;
            case 2:
                timelaserActive = 0.7f;
                timelaserDelay1 = 2f;
                timelaserDelay2 = 1f;
                durationrotateLaser = 0.7f;
                break;
        }
    }

    //Boss Attack Type 2-------------------------------------------
    //mini gun rotate to max angle and spawn bullet
    void MiniGunAttackType2(int index)
    {
        // A broken mini gun is skipped, while the other gun keeps its own cycle.
        if (MiniGunBroken[index])
        {
            return;
        }
        // FastBeyond360 lets the tween spin through full turns, here totalCircle clockwise circles
        // in MiniGunTimeRotateType2 seconds.
        ListMiniGun[index].DOLocalRotate(new Vector3(0, 0, -360 * totalCircle), MiniGunTimeRotateType2, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        // Shots are spaced for totalCircle circles, but only totalCircle - 1 circles' worth are
        // fired, so the last circle of the spin is silent. At difficulty 0 that is 20 shots 0.1 s
        // apart over 2 s of a 3 s spin; at difficulty 1 it is 45 shots about 0.067 s apart over 3
        // s of a 4 s spin.
        StartSpawnBulletMiniGunType2(index, maxMiniBulletInCircle * (totalCircle - 1), 0, MiniGunTimeRotateType2 / (maxMiniBulletInCircle * (totalCircle)));
    }

    /// <summary>
    /// Higher difficulty adds bullets per circle, circles and spin time, and shortens the idle gap
    /// between spins.
    /// </summary>
    void ResetMiniGunParameter2()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxMiniBulletInCircle = 10;
                MiniGunTimeRotateType2 = 3f;
                totalCircle = 3;
                MiniGunTimeIdle = 2f;
                break;
            case 1:
                maxMiniBulletInCircle = 15;
                MiniGunTimeRotateType2 = 4f;
                totalCircle = 4;
                MiniGunTimeIdle = 1.7f;
                break;
            case 2:
                maxMiniBulletInCircle = 17;
                MiniGunTimeRotateType2 = 5f;
                totalCircle = 5;
                MiniGunTimeIdle = 1.5f;
                break;
        }
    }

    void StartSpawnBulletMiniGunType2(int index, int totalbullet, float delaySpawn, float delayBullet)
    {
        StartCoroutine(SpawnBulletMiniGunType2(index, totalbullet, delaySpawn, delayBullet));
    }

    /// <summary>
    /// After each shot's wait, the broken flag is checked so a gun destroyed mid-spin stops both
    /// firing and spinning.
    /// </summary>
    IEnumerator SpawnBulletMiniGunType2(int index, int totalbullet, float delaySpawn, float delayBullet)
    {

        yield return new WaitForSeconds(delaySpawn);
        if (index == 0)
        {
            for (int i = 0; i < totalbullet; i++)
            {
                AnimatorMiniGun[index].Play("MiniGunfire", 0, 0);
                SimplePool.Spawn(BulletMiniGunPrefab_2, FirePointMiniGun1[0].position, FirePointMiniGun1[0].rotation);
                SimplePool.Spawn(BulletMiniGunPrefab_2, FirePointMiniGun1[1].position, FirePointMiniGun1[0].rotation);
                yield return new WaitForSeconds(delayBullet);
                if (MiniGunBroken[index])
                {
                    ListMiniGun[index].DOKill();
                    yield break;
                }
            }
        }
        else if (index == 1)
        {
            for (int i = 0; i < totalbullet; i++)
            {
                AnimatorMiniGun[index].Play("MiniGunfire", 0, 0);
                SimplePool.Spawn(BulletMiniGunPrefab_2, FirePointMiniGun2[0].position, FirePointMiniGun2[0].rotation);
                SimplePool.Spawn(BulletMiniGunPrefab_2, FirePointMiniGun2[1].position, FirePointMiniGun2[0].rotation);
                yield return new WaitForSeconds(delayBullet);
                if (MiniGunBroken[index])
                {
                    ListMiniGun[index].DOKill();
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// The first spin comes 5 s into phase two, and gun 1 always follows gun 0 by 1 s. The wait
    /// covers one spin plus the idle gap, giving a period of 1 + rotate + idle, e.g. 1 + 3 + 2 = 6
    /// s at difficulty 0.
    /// </summary>
    IEnumerator StartMiniGunAttackType2()
    {
        yield return new WaitForSeconds(5);
        while (true)
        {
            MiniGunAttackType2(0);
            yield return new WaitForSeconds(1);
            MiniGunAttackType2(1);
            yield return new WaitForSeconds(MiniGunTimeRotateType2 + MiniGunTimeIdle);
        }
    }

    /// <summary>
    /// Killing the mini gun tweens drops the pending OnComplete that would restart the phase-one
    /// sweep, since the coroutines that also restart it were already stopped. After about 6 s the
    /// mini bosses take the wing ships' places and slide 3 units apart over 1 s, and the right
    /// one's arrival starts phase two.
    /// </summary>
    IEnumerator TransformToV2()
    {
        ShieldMain.SetActive(true);
        ListMiniGun[0].DOKill();
        ListMiniGun[1].DOKill();

        yield return new WaitForSeconds(3);

        // This ends the phase-one MoveRandom chain, which lives in tweens and so survived
        // StopAllCoroutines.
        transform.DOKill();

        yield return new WaitForSeconds(1f);

        EffectExplosionLeft.SetActive(true);
        EffectExplosionRight.SetActive(true);
        CameraShake.instance.Shake(2.5f, 0.2f, 0.2f);
        yield return new WaitForSeconds(2);

        MiniBossLeft.position = WingShipLeft.transform.position;
        MiniBossRight.position = WingShipRight.transform.position;
        MiniBossLeft.gameObject.SetActive(true);
        MiniBossRight.gameObject.SetActive(true);
        WingShipLeft.SetActive(false);
        WingShipRight.SetActive(false);
        AudioManager.instance.PlaySound(AudioConfig.mediumexplosion);

        float timeAnimation = 1f;

        MiniBossLeft.DOMove(MiniBossLeft.position + new Vector3(-3, 0, 0), timeAnimation, false).SetEase(Ease.OutSine);
        MiniBossRight.DOMove(MiniBossRight.position + new Vector3(3, 0, 0), timeAnimation, false).SetEase(Ease.OutSine).OnComplete(BossV2Attack);
        // With timeAnimation = 1 the to-idle animations play at normal speed, lasting as long as
        // the 1 s slide.
        animatorMiniBossLeft.speed = timeAnimation;
        animatorMiniBossLeft.Play("LeftToIdle", 0, 0);
        animatorMiniBossRight.speed = timeAnimation;
        animatorMiniBossRight.Play("RightToIdle", 0, 0);
    }

    /// <summary>
    /// The target is a random point in one of the three quadrants around centerPoint other than the
    /// current one, so each hop crosses a quadrant boundary; e.g. with centre (0, 2) and the boss
    /// at (1, 3), quadrant 1, it picks from 2, 3 and 4. The move is speed-based, with the speed
    /// drawn within ±0.2 of speedRandom. Each completion starts the next hop, so the drift lasts
    /// until DOKill on that transform.
    /// </summary>
    void MoveRandom(Transform _thistransform, Vector2 centerPoint, float speedRandom)
    {
        List<int> listpart = new List<int>();
        for (int i = 1; i < 5; i++)
        {
            if (i != CheckCurrentPosition(_thistransform.position, centerPoint))
            {
                listpart.Add(i);
            }
        }

        _thistransform.DOMove(GetRandomPosInRange(listpart[Random.Range(0, listpart.Count)], centerPoint), Random.Range(speedRandom - 0.2f, speedRandom + 0.2f), false).SetSpeedBased(true).SetEase(_curveIdle).OnComplete(() =>
         {
             MoveRandom(_thistransform, centerPoint, speedRandom);
         });
    }

    /// <summary>
    /// Quadrants are 1 right-up, 2 right-down, 3 left-up and 4 left-down; a position exactly on the
    /// centre line counts as left or down.
    /// </summary>
    int CheckCurrentPosition(Vector3 currentPos, Vector2 centerPoint)
    {
        if (currentPos.x > centerPoint.x)
        {
            if (currentPos.y > centerPoint.y)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            if (currentPos.y > centerPoint.y)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }
    }

    /// <summary>
    /// Right quadrants span x from centre + 0.5 to the screen edge minus 1.5, and left quadrants
    /// span from minus that edge plus 1.5 to centre - 0.5. y stays within 1 unit above or below the
    /// centre. Vector3.zero is returned only for a part outside 1 to 4, which MoveRandom never
    /// passes.
    /// </summary>
    Vector3 GetRandomPosInRange(int currentPart, Vector2 centerPoint)
    {
        switch (currentPart)
        {
            case 1:
                return new Vector3(Random.Range(0.5f + centerPoint.x, GeneralData.ScreenRangeX - 1.5f), Random.Range(centerPoint.y, centerPoint.y + 1f), 0);
            case 2:
                return new Vector3(Random.Range(0.5f + centerPoint.x, GeneralData.ScreenRangeX - 1.5f), Random.Range(centerPoint.y - 1f, centerPoint.y), 0);
            case 3:
                return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 1.5f, -0.5f + centerPoint.x), Random.Range(centerPoint.y, centerPoint.y + 1f), 0);
            case 4:
                return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 1.5f, -0.5f + centerPoint.x), Random.Range(centerPoint.y - 1f, centerPoint.y), 0);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Phase two makes the mini guns and mini bosses hittable only now and removes the mini gun
    /// shields. It starts both mini bosses idling and the spinning gun loop, whose handle
    /// ReportMiniGunBreak needs.
    /// </summary>
    void BossV2Attack()
    {
        ShieldMain.SetActive(false);
        MoveRandom(transform, new Vector2(0, 3.5f), 0.7f);
        // The first call runs the idle-cycle coroutine up to its first yield, so minibossflying is
        // already true when the second call checks it, and only one cycle starts.
        ContinueMoveRandom(0);
        ContinueMoveRandom(1);
        ListMiniGun[0].GetComponent<Collider2D>().enabled = true;
        ListMiniGun[1].GetComponent<Collider2D>().enabled = true;
        MiniBossLeft.GetComponent<Collider2D>().enabled = true;
        MiniBossRight.GetComponent<Collider2D>().enabled = true;
        shieldminigun1.SetActive(false);
        shieldminigun2.SetActive(false);

        coroutineMiniAttackType2 = StartCoroutine(StartMiniGunAttackType2());
    }

    /// <summary>
    /// One handle serves both mini bosses' idle fire loop, since a single loop fires for both.
    /// </summary>
    Coroutine coroutineMiniAttackType2;
    Coroutine coroutineMiniBossAttackType1;

    public GameObject shieldminigun1;
    public GameObject shieldminigun2;

    //----------------------Mini boss-------------------------------
    //turn left, add path turn left to path current, then turn right
    //turn right, add path turn right to path current, then turn left
    void MiniBossStartFlyAttack(int index)
    {
        // Stopping the shared idle fire loop stops it for both mini bosses, since the flight
        // passes fire their own salvos.
        if (coroutineMiniBossAttackType1 != null)
        {
            StopCoroutine(coroutineMiniBossAttackType1);
        }

        List<Vector3> listpoints = new List<Vector3>();

        if (index == 0)
        {
            MiniBossLeft.DOKill();

            // A mini boss on the right half turns left and one on the left half turns right, with
            // the turn path built as offsets from where it is now. Either way it then starts five
            // looping passes.
            if (MiniBossLeft.position.x > 0)
            {
                for (int i = 0; i < StartTurnLeft.wps.Count; i++)
                {
                    listpoints.Add(MiniBossLeft.position + StartTurnLeft.wps[i]);
                }

                animatorMiniBossLeft.speed = 0.5f;
                animatorMiniBossLeft.Play("TurnLeft", 0, 0);

                MiniBossLeft.DOPath(listpoints.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnLeft.easeCurve).OnComplete(() =>
                 {
                     MiniBossFlyingLoop(index, 5);
                 });
            }
            else
            {
                for (int i = 0; i < StartTurnRight.wps.Count; i++)
                {
                    listpoints.Add(MiniBossLeft.position + StartTurnRight.wps[i]);
                }
                animatorMiniBossLeft.speed = 0.5f;
                animatorMiniBossLeft.Play("TurnRight", 0, 0);
                MiniBossLeft.DOPath(listpoints.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnRight.easeCurve).OnComplete(() =>
                {
                    MiniBossFlyingLoop(index, 5);
                });
            }
        }
        else
        {
            MiniBossRight.DOKill();

            if (MiniBossRight.position.x > 0)
            {
                for (int i = 0; i < StartTurnLeft.wps.Count; i++)
                {
                    listpoints.Add(MiniBossRight.position + StartTurnLeft.wps[i]);
                }
                animatorMiniBossRight.speed = 0.5f;
                animatorMiniBossRight.Play("TurnLeft", 0, 0);
                MiniBossRight.DOPath(listpoints.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnLeft.easeCurve).OnComplete(() =>
                {
                    MiniBossFlyingLoop(index, 5);
                });
            }
            else
            {
                for (int i = 0; i < StartTurnRight.wps.Count; i++)
                {
                    listpoints.Add(MiniBossRight.position + StartTurnRight.wps[i]);
                }
                animatorMiniBossRight.speed = 0.5f;
                animatorMiniBossRight.Play("TurnRight", 0, 0);
                MiniBossRight.DOPath(listpoints.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnRight.easeCurve).OnComplete(() =>
                 {
                     MiniBossFlyingLoop(index, 5);
                 });
            }
        }
    }

    /// <summary>
    /// Each call with totalLoop &gt; 0 fires a flying salvo and flies one pass of durationflying
    /// seconds, then calls itself with one fewer. At zero it flies a to-idle path and returns to
    /// drifting, so a start value of 5 gives five passes and one return.
    /// </summary>
    void MiniBossFlyingLoop(int index, int totalLoop)
    {
        if (index == 0)
        {
            if (MiniBossLeftBreak)
            {
                MiniBossLeft.DOKill();
                return;
            }
        }
        else
        {
            if (MiniBossRightBreak)
            {
                MiniBossRight.DOKill();
                return;
            }
        }

        // Choosing the return path by the current side ensures the LeftToIdle or RightToIdle
        // animation matches the direction of travel.
        if (totalLoop == 0)
        {
            //turnleft turnright to idle, continue movererange
            if (index == 0)
            {
                if (MiniBossLeft.position.x < 0)
                {
                    // The mini boss snaps to the path's first waypoint, because these paths are
                    // absolute positions rather than offsets.
                    MiniBossLeft.position = LeftToIdle.wps[0];
                    animatorMiniBossLeft.speed = 0.5f;
                    animatorMiniBossLeft.Play("LeftToIdle", 0, 0);
                    MiniBossLeft.DOPath(LeftToIdle.wps.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(LeftToIdle.easeCurve).OnComplete(() =>
                     {
                         ContinueMoveRandom(index);
                     });
                }
                else
                {
                    MiniBossLeft.position = RightToIdle.wps[0];
                    animatorMiniBossLeft.speed = 0.5f;
                    animatorMiniBossLeft.Play("RightToIdle", 0, 0);
                    MiniBossLeft.DOPath(RightToIdle.wps.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(RightToIdle.easeCurve).OnComplete(() =>
                    {
                        ContinueMoveRandom(index);
                    });
                }
            }
            else
            {
                if (MiniBossRight.position.x < 0)
                {
                    MiniBossRight.position = LeftToIdle.wps[0];
                    animatorMiniBossRight.speed = 0.5f;
                    animatorMiniBossRight.Play("LeftToIdle", 0, 0);
                    MiniBossRight.DOPath(LeftToIdle.wps.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(LeftToIdle.easeCurve).OnComplete(() =>
                    {
                        ContinueMoveRandom(index);
                    });
                }
                else
                {
                    MiniBossRight.position = RightToIdle.wps[0];
                    animatorMiniBossRight.speed = 0.5f;
                    animatorMiniBossRight.Play("RightToIdle", 0, 0);
                    MiniBossRight.DOPath(RightToIdle.wps.ToArray(), 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(RightToIdle.easeCurve).OnComplete(() =>
                    {
                        ContinueMoveRandom(index);
                    });
                }
            }
        }
        else
        {
            // The salvo coroutine runs on its own, so firing overlaps the pass that starts next.
            StartCoroutine(SpawnBulletMiniBoss(index, maxBulletMinibossSpawnFlying, delayMiniBossSpawnFlying));

            if (index == 0)
            {
                MiniBossLeft.DOKill();
                if (MiniBossLeft.position.x > 0)
                {
                    MiniBossLeft.position = TurnLeftLoop.wps[0];
                    animatorMiniBossLeft.speed = 0.5f;
                    animatorMiniBossLeft.Play("TurnLeft", 0, 0);
                    MiniBossLeft.DOPath(TurnLeftLoop.wps.ToArray(), durationflying, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnLeft.easeCurve).OnComplete(() =>
                     {
                         MiniBossFlyingLoop(index, totalLoop - 1);
                     });
                }
                else
                {
                    MiniBossLeft.position = TurnRightLoop.wps[0];
                    animatorMiniBossLeft.speed = 0.5f;
                    animatorMiniBossLeft.Play("TurnRight", 0, 0);
                    MiniBossLeft.DOPath(TurnRightLoop.wps.ToArray(), durationflying, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnRight.easeCurve).OnComplete(() =>
                     {
                         MiniBossFlyingLoop(index, totalLoop - 1);
                     });
                }
            }
            else
            {
                MiniBossRight.DOKill();
                if (MiniBossRight.position.x > 0)
                {
                    MiniBossRight.position = TurnLeftLoop.wps[0];
                    animatorMiniBossRight.speed = 0.5f;
                    animatorMiniBossRight.Play("TurnLeft", 0, 0);
                    MiniBossRight.DOPath(TurnLeftLoop.wps.ToArray(), durationflying, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnLeft.easeCurve).OnComplete(() =>
                     {
                         MiniBossFlyingLoop(index, totalLoop - 1);
                     });
                }
                else
                {
                    MiniBossRight.position = TurnRightLoop.wps[0];
                    animatorMiniBossRight.speed = 0.5f;
                    animatorMiniBossRight.Play("TurnRight", 0, 0);
                    MiniBossRight.DOPath(TurnRightLoop.wps.ToArray(), durationflying, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(StartTurnRight.easeCurve).OnComplete(() =>
                     {
                         MiniBossFlyingLoop(index, totalLoop - 1);
                     });
                }
            }
        }
    }
    /// <summary>
    /// True while a flight cycle is pending, which keeps ContinueMoveRandom from starting a second
    /// idle fire loop and flight timer when both mini bosses return to idle.
    /// </summary>
    bool minibossflying = false;

    /// <summary>
    /// After 10 s of idling, the left mini boss launches and the right one follows half a pass
    /// later. The flag clears only after both launch, so the next cycle starts when the first mini
    /// boss later returns to idle.
    /// </summary>
    IEnumerator TestMiniBossFlying()
    {
        minibossflying = true;
        yield return new WaitForSeconds(10);

        MiniBossStartFlyAttack(0);
        yield return new WaitForSeconds(durationflying * 0.5f);
        MiniBossStartFlyAttack(1);
        minibossflying = false;
    }

    /// <summary>
    /// Each mini boss drifts around its own centre, (-1.5, 1) or (1.5, 1), at about speed 1. The
    /// 0.1 s rotation resets the tilt that the flight paths' look-at left behind, and DOKill first
    /// clears any leftover flight tween.
    /// </summary>
    void ContinueMoveRandom(int index)
    {
        if (index == 0)
        {
            if (MiniBossLeftBreak)
            {
                MiniBossLeft.DOKill();
                return;
            }
        }
        else
        {
            if (MiniBossRightBreak)
            {
                MiniBossRight.DOKill();
                return;
            }
        }

        if (index == 0)
        {
            MiniBossLeft.GetComponent<Collider2D>().enabled = true;
            MiniBossLeft.DOKill();
            MiniBossLeft.DORotate(Vector3.zero, 0.1f, RotateMode.Fast);
            MoveRandom(MiniBossLeft, new Vector2(-1.5f, 1f), 1);

            if (!minibossflying)
            {
                coroutineMiniBossAttackType1 = StartCoroutine(MiniBossAttackType1());
                StartCoroutine(TestMiniBossFlying());
            }
        }
        else
        {
            MiniBossRight.GetComponent<Collider2D>().enabled = true;
            MiniBossRight.DOKill();
            MiniBossRight.DORotate(Vector3.zero, 0.1f, RotateMode.Fast);
            MoveRandom(MiniBossRight, new Vector2(1.5f, 1f), 1);

            if (!minibossflying)
            {
                coroutineMiniBossAttackType1 = StartCoroutine(MiniBossAttackType1());
                StartCoroutine(TestMiniBossFlying());
            }
        }
    }

    /// <summary>
    /// The broken flag is checked only before the salvo, so a salvo already under way finishes.
    /// Each shot launches two missiles aimed 90 degrees off the fire point's z angle with a
    /// whole-degree jitter from -10 to 9.
    /// </summary>
    IEnumerator SpawnBulletMiniBoss(int index, int totalbullet, float delayBullet)
    {
        if (index == 0)
        {
            if (MiniBossLeftBreak)
            {
                yield break;
            }
            for (int i = 0; i < totalbullet; i++)
            {
                AudioManager.instance.PlaySound(AudioConfig.missile);
                SimplePool.Spawn(BulletMissilePrefab, FirePointMiniBossLeft[0].position, Quaternion.Euler(0, 0, FirePointMiniBossLeft[0].eulerAngles.z - 90 + Random.Range(-10, 10)));
                SimplePool.Spawn(BulletMissilePrefab, FirePointMiniBossLeft[1].position, Quaternion.Euler(0, 0, FirePointMiniBossLeft[1].eulerAngles.z - 90 + Random.Range(-10, 10)));
                yield return new WaitForSeconds(delayBullet);
            }
        }
        else
        {
            if (MiniBossRightBreak)
            {
                yield break;
            }
            for (int i = 0; i < totalbullet; i++)
            {
                AudioManager.instance.PlaySound(AudioConfig.missile);
                SimplePool.Spawn(BulletMissilePrefab, FirePointMiniBossRight[0].position, Quaternion.Euler(0, 0, FirePointMiniBossRight[0].eulerAngles.z - 90 + Random.Range(-10, 10)));
                SimplePool.Spawn(BulletMissilePrefab, FirePointMiniBossRight[1].position, Quaternion.Euler(0, 0, FirePointMiniBossRight[1].eulerAngles.z - 90 + Random.Range(-10, 10)));
                yield return new WaitForSeconds(delayBullet);
            }
        }
    }

    /// <summary>
    /// After 3 s the left mini boss fires, then the right one half a flight later, and normally the
    /// loop waits another half flight. With either mini boss dead that second wait is skipped, so
    /// the survivor fires every half flight, e.g. every 1.5 s instead of 3 s at difficulty 0.
    /// </summary>
    IEnumerator MiniBossAttackType1()
    {
        yield return new WaitForSeconds(3);
        while (true)
        {
            StartCoroutine(SpawnBulletMiniBoss(0, maxBulletMinibossSpawnIdle, delayMiniBossSpawnIdle));
            yield return new WaitForSeconds(durationflying * 0.5f);
            StartCoroutine(SpawnBulletMiniBoss(1, maxBulletMinibossSpawnIdle, delayMiniBossSpawnIdle));
            if (!MiniBossLeftBreak && !MiniBossRightBreak)
            {
                yield return new WaitForSeconds(durationflying * 0.5f);
            }
        }
    }

    /// <summary>
    /// durationflying also sets the length of each flying pass and the spacing of the idle salvos.
    /// </summary>
    void ResetFireRateMiniBoss()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxBulletMinibossSpawnIdle = 1;
                delayMiniBossSpawnIdle = 0.15f;

                maxBulletMinibossSpawnFlying = 2;
                delayMiniBossSpawnFlying = 0.3f;
                durationflying = 3f;
                break;
            case 1:
                maxBulletMinibossSpawnIdle = 3;
                delayMiniBossSpawnIdle = 0.125f;

                maxBulletMinibossSpawnFlying = 4;
                delayMiniBossSpawnFlying = 0.3f;
                durationflying = 2.7f;
                break;
            case 2:
                maxBulletMinibossSpawnIdle = 4;
                delayMiniBossSpawnIdle = 0.1f;

                maxBulletMinibossSpawnFlying = 4;
                delayMiniBossSpawnFlying = 0.3f;
                durationflying = 2.5f;
                break;
        }
    }

    //-------Report when gun is destroyed-------------------------
    public void ReportLaserGunBreak(int index)
    {
        LaserGunBroken[index] = true;
        ListLaserGun[index].DOKill();
        ListLaserGun[index].GetChild(0).gameObject.SetActive(false);
        totalLaserGun--;
        // The last laser gun ends phase one. StopAllCoroutines halts every loop this component
        // runs, including tracking, laser timing and mini gun bursts, before the transformation
        // starts.
        if (totalLaserGun == 0)
        {
            StopAllCoroutines();
            StartCoroutine(TransformToV2());
        }
    }

    /// <summary>
    /// Each gun's own cycle already skips it once broken, so the shared spin loop is stopped only
    /// when both are gone.
    /// </summary>
    public void ReportMiniGunBreak(int index)
    {
        MiniGunBroken[index] = true;
        if (MiniGunBroken[0] && MiniGunBroken[1])
        {
            StopCoroutine(coroutineMiniAttackType2);
        }
    }

    /// <summary>
    /// The main body, the collider on child 0, becomes hittable only after six gun reports.
    /// </summary>
    public void ReportGunBreak()
    {
        totalGunBoss2--;
        if (totalGunBoss2 == 0)
        {
            transform.GetChild(0).GetComponent<Collider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Hiding the object ends its visuals, while the flag tells the flight, drift and fire routines
    /// to stop for this index.
    /// </summary>
    public void ReportMiniBossDie(int index)
    {
        if (index == 0)
        {
            MiniBossLeftBreak = true;
            MiniBossLeft.gameObject.SetActive(false);
        }
        else
        {
            MiniBossRightBreak = true;
            MiniBossRight.gameObject.SetActive(false);
        }
    }

    public void BossDied()
    {
        StartCoroutine(DelayBossDie());
    }

    /// <summary>
    /// Boss movement stops, then seven big explosions land 0.5 s apart within 2 units horizontally
    /// and 1 unit vertically of the boss. The final explosion and a 1.4 s wait follow, so the
    /// rewards arrive about 4.9 s after BossDied.
    /// </summary>
    IEnumerator DelayBossDie()
    {
        transform.DOKill();
        CameraShake.instance.Shake(5.5f, 0.4f, 0.3f);
        for (int i = 0; i < 7; i++)
        {
            GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + Random.Range(-1f, 1f), 0));
            yield return new WaitForSeconds(0.5f);
        }

        SimplePool.Spawn(ExplosionBossDie, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1.4f);
        LevelManager.instance.SpawnGold(transform.position, 0, 15, 25);
        LevelManager.instance.SpawnGold(transform.position, 1, 7, 14);
        LevelManager.instance.SpawnGold(transform.position, 2, 1, 3);

        LevelManager.instance.totalEnemyKilled++;
        EndGameManager.instance.AddScore(500);
        // Endless mode hands control back to the level manager and leaves this object active,
        // while other modes finish the level and hide the boss.
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            LevelManager.instance.BossEndLessDied();
        }
        else
        {
            LevelManager.instance.DoneLevel();
            gameObject.SetActive(false);
        }
    }
}
