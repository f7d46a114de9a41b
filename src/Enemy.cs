/*
 * Drives a pooled enemy through its life: each time it is enabled it recomputes health from
 * difficulty, play mode and the seconds since the level started, then StartMoving or
 * StartLocalMoving tweens it along its Orbit's main path and any additional paths in turn. When
 * the last path ends, DeSpawnGameobject returns it to the pool, keeps it flying randomly, sends it
 * on a dive at the player, or hands control to delegateMoveDone. Damage only counts once a trigger
 * on layer 17 has marked it inside the screen. Reaching zero health runs PreDeSpawnGamwobject,
 * which counts the kill, drops gold and items, explodes and despawns, or, for medium enemies with
 * a dying-out state, revives once at reduced health. OnDisable kills its tweens and unregisters
 * it, so a reused object starts from a clean state.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Takes health, healthbar and HideHealthBar from HealthManager; DecreaHealth overrides the base
/// version to add the on-screen gate, the health bar update and the death handling.
/// </summary>
public class Enemy:HealthManager 
{
    Transform m_transform;
    [HideInInspector]
    public Orbit _Orbit;
    [HideInInspector]
    public int indexSpawn;
    /// <summary>
    /// Taken from the first grandchild in Awake and null when that chain is absent; it is cleared
    /// on each enable so a reused object doesn't draw a streak from its old position.
    /// </summary>
    TrailRenderer _trail;
    [HideInInspector]
    public LevelManager _levelmanager;
    /// <summary>
    /// Keeps a death from being handled twice; it is reset on enable and when a dying-out enemy
    /// revives.
    /// </summary>
    bool died = false;
    public bool mediumEnemy;
    Transform healthBar_tranform;
    /// <summary>
    /// Health after all scaling at spawn; the bar width is health / StartHealth, and contact
    /// self-damage is a fraction of it. Because it is a float, that division keeps its fraction.
    /// </summary>
    [HideInInspector]
    public float StartHealth;
    public bool Spider;
    /// <summary>
    /// Picks the pickup dropped in PreDeSpawnGamwobject (0 drops nothing); it is set back to 0
    /// before despawning so the next life doesn't inherit it.
    /// </summary>
    [HideInInspector]
    public int SpawnItemType;
    /// <summary>
    /// False after each enable until SetEnemyInsideScreen runs; while false, DecreaHealth ignores
    /// all damage.
    /// </summary>
    [HideInInspector]
    public bool insideScreen;
    /// <summary>
    /// Pooled warning marker spawned for the approach when ShowWarning is set, and despawned when
    /// the enemy enters the screen.
    /// </summary>
    [HideInInspector]
    public GameObject warningGameobject;
    public SpriteRenderer _BlackTransparent;
    [SerializeField] bool ShowWarning;
    /// <summary>
    /// Multiplier on the base health of the current mode.
    /// </summary>
    [SerializeField]float HealthUp;
    /// <summary>
    /// Damage dealt to the player or a support ship on contact.
    /// </summary>
    [SerializeField] int EnemyDamage;
    /// <summary>
    /// A child boss dies without adding to totalEnemyKilled.
    /// </summary>
    [SerializeField] bool IsChildBoss;
    public bool BulletIsChild = false;
    /// <summary>
    /// When set, OnTriggerEnter2D ignores every contact, including the layer-17 trigger.
    /// </summary>
    public bool NoCheckTrigger = false;
    /// <summary>
    /// Damage is ignored and death is not counted while this is set.
    /// </summary>
    public bool Immortal;
    public bool DestroyAfterMoveDone;
    [HideInInspector]
    public Transform tr_parentBullet;

    Collider2D m_collider;

    #region Initial
    /// <summary>
    /// Caches components and subscribes the default handlers once per instance; pool reuse calls
    /// OnEnable again but not Awake, so the subscriptions are not repeated.
    /// </summary>
    void Awake()
    {
        m_collider = GetComponent<Collider2D>();
        m_transform = transform;
        // GetChild throws when the child chain is missing; the empty catch leaves _trail null in
        // that case.
        try
        {
            _trail = m_transform.GetChild(0).GetChild(0).GetComponent<TrailRenderer>();
        }
        catch
        {
        }
        // Without a bar, HideHealthBar makes DecreaHealth and Update skip every bar access;
        // otherwise the bar's grandchild is the part scaled to show remaining health.
        if (healthbar == null)
        {
            HideHealthBar = true;
        }
        else
        {
            healthBar_tranform = healthbar.GetChild(0).GetChild(0);
        }
        // After these lines the delegates are non-null when OnTriggerEnter2D, OnTriggerExit2D,
        // Start and OnEnable invoke them; invoking a null delegate throws NullReferenceException.
        delegateMoveToScreen += SetEnemyInsideScreen;
        delegateStartAttack += StartAttack;
        delegateStopAttack += StopAttack;
        delegateSetHealthDone += SetHealthDone;
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so on the first spawn delegateSetHealthDone fires
        // twice; later pool reuse fires it only from OnEnable.
        delegateSetHealthDone();
    }

    /// <summary>
    /// Empty default handler that keeps delegateSetHealthDone non-null.
    /// </summary>
    void SetHealthDone()
    {
    }

    public delegate void EnemyMoveInScreen();
    public EnemyMoveInScreen delegateMoveToScreen;

    public delegate void ResetHealthEnemy();
    public ResetHealthEnemy delegateSetHealthDone;


    #endregion Initial

    /// <summary>
    /// Resets per-life state and recomputes health each time the pool reactivates this object.
    /// </summary>
    void OnEnable()
    {
        // Enemies enabled within the screen range grow from 0.3 to full scale over 1.5 s with the
        // collider off, so they can't be hit or touch the player until the tween completes;
        // OnDisable turns the collider back on if the tween is killed first. Enemies enabled
        // outside the range start at full scale.
        if (Mathf.Abs(m_transform.position.x) < GeneralData.ScreenRangeX && Mathf.Abs(m_transform.position.y) < GeneralData.ScreenRangeY)
        {
            float time = 1.5f;
            m_transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            if (m_collider != null)
            {
                m_collider.enabled = false;
            }
            m_transform.DOScale(Vector3.one, time).OnComplete(() =>
            {
                if (m_collider != null)
                {
                    m_collider.enabled = true;
                }
            }
            );
            // The overlay starts at alpha 170 of 255 and fades to fully transparent over the same
            // 1.5 s.
            if (_BlackTransparent != null)
            {
                _BlackTransparent.color = new Color32(0, 0, 0, 170);
                _BlackTransparent.DOColor(new Color32(0, 0, 0, 0), time);
            }
        }
        else
        {
            m_transform.localScale = Vector3.one;
            if (_BlackTransparent != null)
            {
                _BlackTransparent.color = new Color32(0, 0, 0, 0);
            }
        }


        insideScreen = false;
        died = false;
        if (_trail != null)
        {
            _trail.Clear();
        }
        // Health starts at the base value times HealthUp and then grows linearly with the seconds
        // since timestartLevel. For example, 200 starting health 30 s into a level on difficulty 0
        // gives round(200 × 1.36) = 272. Difficulties 1 and 2 first apply their GameConfig
        // multiplier, then use rates of 0.014 and 0.016 per second.
        health = Mathf.RoundToInt(GeneralData.BaseHealthEnemy * HealthUp);
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                {
                    StartHealth = health = Mathf.RoundToInt(health * (1 + 0.012f * (Time.time - LevelManager.instance.timestartLevel)));
                    break;
                }
            case 1:
                {
                    health = Mathf.RoundToInt(health * GameConfig.IncreaseHealthHard);
                    StartHealth = health = Mathf.RoundToInt (health * (1 + 0.014f * (Time.time - LevelManager.instance.timestartLevel)));
                    break;
                }
            case 2:
                {
                    health = Mathf.RoundToInt(health * GameConfig.IncreaseHealthCrazy);
                    StartHealth = health = Mathf.RoundToInt (health * (1 + 0.016f * (Time.time - LevelManager.instance.timestartLevel)));
                    break;
                }
        }
        // Endless and arena modes replace the difficulty result with their own base of 900 or 8500
        // times HealthUp and their own rate. For example, arena with HealthUp 1 at 10 s gives
        // round(8500 × 1.18) = 10030.
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            health = Mathf.RoundToInt(900 * HealthUp);
            StartHealth = health = Mathf.RoundToInt(health * (1 + 0.03f * (Time.time - LevelManager.instance.timestartLevel)));
        }
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            health = Mathf.RoundToInt(8500 * HealthUp);
            StartHealth = health = Mathf.RoundToInt(health * (1 + 0.018f * (Time.time - LevelManager.instance.timestartLevel)));
        }
        // Checked last, so spider enemies skip all scaling and get 100000.
        if (Spider)
        {
            StartHealth = health = 100000;
        }

        // Restores full bar width left over from the previous life.
        if (healthBar_tranform != null)
        {
            healthBar_tranform.localScale = Vector3.one;
        }

        // Fired after health is final, so handlers read the new values.
        delegateSetHealthDone();
    }

    /// <summary>
    /// Speed range in units per second for MoveRandom, whose tweens are speed based.
    /// </summary>
    [HideInInspector]
    public float minMoveSpeed = 1.2f;
    [HideInInspector]
    public float maxMoveSpeed =1.7f;

    #region Move With Orbital
    /// <summary>
    /// Starts the world-space path from _Orbit.MainOrbit, so _Orbit must be assigned first. With no
    /// additional paths, the enemy leaves through DeSpawnGameobject at the end; otherwise
    /// ContinueMoveInOrbit(0) chains the rest.
    /// </summary>
    public void StartMoving()
    {
        // The marker uses the first two main waypoints, so ShowWarning needs at least two entries
        // in wps.
        if (ShowWarning)
        {
            warningGameobject = SimplePool.Spawn(GeneralData.instance.ListWarningPrefabs[0], Vector3.zero, Quaternion.identity);
            warning _warning = warningGameobject.GetComponent<warning>();
            _warning.Point1 = _Orbit.MainOrbit.wps[0];
            _warning.Point2 = _Orbit.MainOrbit.wps[1];
        }
        if (_Orbit.AdditonOrbit.Count == 0)
        {
            // RotateToPath adds SetLookAt so the enemy faces along the path; otherwise the tween
            // matches the one below. With loops, OnComplete fires only after the last loop, and an
            // infinite loop count never reaches it.
            if (_Orbit.RotateToPath)
            {
                m_transform.DOPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    DeSpawnGameobject();
                });
            }
            else
            {
                m_transform.DOPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    DeSpawnGameobject();
                });
            }
        }
        else
        {
            if (_Orbit.RotateToPath)
            {
                m_transform.DOPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(0);
                });
            }
            else
            {
                m_transform.DOPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(0);
                });
            }
        }

        // The bullet parent starts at this enemy's position and rotation and is given the same
        // orbit to move along.
        if (BulletIsChild)
        {
            tr_parentBullet = SimplePool.Spawn(GeneralData.instance.ParentBulletPrefab, transform.position, transform.rotation).transform;
            tr_parentBullet.localScale = Vector3.one;
            tr_parentBullet.GetComponent<ParentBulletEnemy>()._Orbit = _Orbit;
            tr_parentBullet.GetComponent<ParentBulletEnemy>().StartMove();
        }
    }
    #endregion

    #region Local Move With Orbital
    /// <summary>
    /// Same flow as StartMoving but with DOLocalPath, so waypoints are read relative to the parent
    /// and the path moves with it.
    /// </summary>
    public void StartLocalMoving()
    {
        if (ShowWarning)
        {
            warningGameobject = SimplePool.Spawn(GeneralData.instance.ListWarningPrefabs[0], Vector3.zero, Quaternion.identity);
            warning _warning = warningGameobject.GetComponent<warning>();
            _warning.Point1 = _Orbit.MainOrbit.wps[0];
            _warning.Point2 = _Orbit.MainOrbit.wps[1];
        }
        if (_Orbit.AdditonOrbit.Count == 0)
        {
            if (_Orbit.RotateToPath)
            {
                m_transform.DOLocalPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    DeSpawnGameobject();
                });
            }
            else
            {
                m_transform.DOLocalPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    DeSpawnGameobject();
                });
            }
        }
        else
        {
            if (_Orbit.RotateToPath)
            {
                m_transform.DOLocalPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(0);
                });
            }
            else
            {
                m_transform.DOLocalPath(_Orbit.MainOrbit.wps.ToArray(), _Orbit.MainOrbit.duration, _Orbit.MainOrbit.pathType, PathMode.TopDown2D, _Orbit.MainOrbit.pathResolution).SetOptions(_Orbit.MainOrbit.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.MainOrbit.delay).SetLoops(_Orbit.MainOrbit.loops, _Orbit.MainOrbit.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(_Orbit.MainOrbit.easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(0);
                });
            }
        }

        if (BulletIsChild)
        {
            tr_parentBullet = SimplePool.Spawn(GeneralData.instance.ParentBulletPrefab, transform.position, transform.rotation).transform;
            tr_parentBullet.localScale = Vector3.one;
            tr_parentBullet.GetComponent<ParentBulletEnemy>()._Orbit = _Orbit;
            tr_parentBullet.GetComponent<ParentBulletEnemy>().StartMove();
        }
    }
    #endregion

    /// <summary>
    /// Runs the additional path at orbit_index and calls itself from OnComplete with the next
    /// index. With two additional paths the order is main, 0, 1, then index 2 equals the count and
    /// calls DeSpawnGameobject.
    /// </summary>
    private void ContinueMoveInOrbit(int orbit_index)
    {
        if (orbit_index < _Orbit.AdditonOrbit.Count)
        {
            // OrientType.None runs the path without look-at; any other value turns the enemy along
            // the path. Speed-based mode for these paths is read from MainOrbit.
            if (_Orbit.AdditonOrbit[orbit_index].orientType == DG.Tweening.Plugins.Options.OrientType.None)
            {
                m_transform.DOPath(_Orbit.AdditonOrbit[orbit_index].wps.ToArray(), _Orbit.AdditonOrbit[orbit_index].duration, _Orbit.AdditonOrbit[orbit_index].pathType, PathMode.TopDown2D, _Orbit.AdditonOrbit[orbit_index].pathResolution).SetOptions(_Orbit.AdditonOrbit[orbit_index].isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.AdditonOrbit[orbit_index].delay).SetLoops(_Orbit.AdditonOrbit[orbit_index].loops, _Orbit.AdditonOrbit[orbit_index].loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(_Orbit.AdditonOrbit[orbit_index].easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(orbit_index + 1);
                });
            }
            else
            {
                m_transform.DOPath(_Orbit.AdditonOrbit[orbit_index].wps.ToArray(), _Orbit.AdditonOrbit[orbit_index].duration, _Orbit.AdditonOrbit[orbit_index].pathType, PathMode.TopDown2D, _Orbit.AdditonOrbit[orbit_index].pathResolution).SetOptions(_Orbit.AdditonOrbit[orbit_index].isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(_Orbit.AdditonOrbit[orbit_index].delay).SetLoops(_Orbit.AdditonOrbit[orbit_index].loops, _Orbit.AdditonOrbit[orbit_index].loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(_Orbit.AdditonOrbit[orbit_index].easeCurve).OnComplete(() =>
                {
                    ContinueMoveInOrbit(orbit_index + 1);
                });
            }
        }
        else
        {
            DeSpawnGameobject();
        }
    }

    /// <summary>
    /// Adds one kill when every GunChildEnemy under this enemy is broken; an enemy with no guns
    /// adds nothing. Each call made while all guns are broken adds another kill.
    /// </summary>
    public void CheckBreakAllChildGun()
    {
        GunChildEnemy[] _guns=null;
        _guns = GetComponentsInChildren<GunChildEnemy>();
        bool break_all_gun = true;
        if (_guns.Length > 0)
        {
            for (int i = 0; i < _guns.Length; i++)
            {
                if (!_guns[i].isBreak)
                {
                    break_all_gun = false;
                    break;
                }
            }
        }
        else {
            break_all_gun = false;
        }

        if (break_all_gun)
        {
            LevelManager.instance.totalEnemyKilled++;
        }
    }

    /// <summary>
    /// Handles the end of the final path. Outside local mode the enemy is unparented, so later
    /// random or dive moves run in world coordinates; in local mode it invokes delegateMoveDone.
    /// </summary>
    void DeSpawnGameobject()
    {
        if (!isLocalScreenSpeed)
        {
            if (transform.parent != null)
            {
                transform.parent = null;
            }
        }
        else
        {
            delegateMoveDone();
        }
       

        // Destroy takes effect at the end of the frame, so the checks below still run for this
        // call.
        if (DestroyAfterMoveDone)
        {
            Destroy(this.gameObject);
        }

        // Random flight keeps the enemy alive: MoveRandom repeats until its tweens are killed, and
        // a Duration other than -1 schedules the escape that despawns it.
        if (_Orbit.FlyRandom)
        {
            if (Duration != -1)
            {
                StartCoroutine(durationEscapeRandomPath(Duration));
            }
            MoveRandom();
            return;
        }

        // The enemy stays in the scene after its path, optionally diving at the player or starting
        // the spider behaviour.
        if (_Orbit.DontDestroyObject)
        {
            if (_Orbit.Suicide)
            {
                SuicideToPlayer();
            }
            if (Spider)
            {
                GetComponent<MediumEnemy7>().SpiderActive();
            }
            return;
        }

        // Reached only when the enemy leaves without being killed, so no kill, gold or item is
        // counted; a child LaserConnect is unparented and despawned on its own first.
        died = true;

       if (GetComponentInChildren<LaserConnect>() != null)
        {
            GameObject _laser = GetComponentInChildren<LaserConnect>().gameObject;
            _laser.transform.parent = null;
            SimplePool.Despawn(_laser);
        }
        SpawnItemType = 0;
        SimplePool.Despawn(this.gameObject);
    }

    /// <summary>
    /// Stops tweens on the overlay and transform so no pending OnComplete acts on a reused object,
    /// then unregisters from listEnemy and asks LevelManager to recheck the wave, skipping both
    /// when no LevelManager instance exists.
    /// </summary>
    void OnDisable()
    {
        if (_BlackTransparent != null)
        {
            _BlackTransparent.DOKill();
        }
        m_transform.localScale = Vector3.one;
        m_transform.DOKill();
        if (LevelManager.instance != null)
        {
            LevelManager.instance.listEnemy.RemoveItem(m_transform);
            LevelManager.instance.CheckTotalEnemyInWave();
        }
        if (m_collider != null)
        {
            m_collider.enabled = true;
        }
    }

    /// <summary>
    /// For example, 136 health left of 272 sets the bar to 0.5 width. The died check lets only the
    /// first hit that reaches zero or below start death handling.
    /// </summary>
    public override void DecreaHealth(int damageBullet)
    {
        if (!insideScreen || Immortal)
        {
            return;
        }

        health -= damageBullet;
        if (!HideHealthBar)
        {
            if (!healthbar.gameObject.activeSelf)
            {
                healthbar.gameObject.SetActive(true);
            }
            healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);

            if (!died && health <= 0)
            {
                healthbar.gameObject.SetActive(false);
                PreDeSpawnGamwobject();
            }
        }
        else {
            if (!died && health <= 0)
            {
                PreDeSpawnGamwobject();
            }
        }
    }

    /// <summary>
    /// Kills are counted here only for enemies that are not immortal, not a child boss and have no
    /// dying-out state; dying-out enemies are counted on their second death below.
    /// </summary>
    void PreDeSpawnGamwobject() {
        died = true;
        if (!Immortal)
        {
            if (!IsChildBoss && !haveDyingOutState)
            {
                LevelManager.instance.totalEnemyKilled++;
                if (StaticVariable.playmode == PlayMode.ENDLESS)
                {
                    EndGameManager.instance.SetDataEndlessMissionDestroyEnemy();
                }
            }
        }
        if (GetComponentInChildren<LaserConnect>() != null)
        {
            GameObject _laser = GetComponentInChildren<LaserConnect>().gameObject;
            _laser.transform.parent = null;
            SimplePool.Despawn(_laser);
        }
        // Gold and the item drop happen on every pass through here, including the first death of a
        // dying-out enemy.
        SpawnGold();
        // Types 1, 4, 5, 6 and 7 spawn fixed ListItemPrefabs entries; 2 and 3 pick a random index
        // from MainShipPossible or TinyShipPossible; 0 and any other value drop nothing.
        switch (SpawnItemType)
        {
            case 1:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], m_transform.position, Quaternion.identity);
                    break;
                }
            case 2:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[Random.Range(0, GeneralData.instance.MainShipPossible.Count)]], m_transform.position, Quaternion.identity);
                    break;
                }
            case 3:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[Random.Range(0, GeneralData.instance.TinyShipPossible.Count)]], m_transform.position, Quaternion.identity);
                    break;
                }
            case 4:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], m_transform.position, Quaternion.identity);
                    break;
                }
            case 5:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], m_transform.position, Quaternion.identity);
                    break;
                }
            case 6:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], m_transform.position, Quaternion.identity);
                    break;
                }
            case 7:
                {
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[12], m_transform.position, Quaternion.identity);
                    break;
                }
            default:break;
        }
        SpawnItemType = 0;
        // Normal death: explosion size, camera shake and score (30 for medium, 10 otherwise)
        // follow mediumEnemy, then the object returns to the pool.
        if (!haveDyingOutState)
        {
            if (mediumEnemy)
            {
                GeneralData.instance.SpawnExplosion("Explosion_Medium", m_transform.position);
                CameraShake.instance.ShakeOnce();
                EndGameManager.instance.AddScore(30);
            }
            else
            {
                GeneralData.instance.SpawnExplosion("Explosion_Small", m_transform.position);
                EndGameManager.instance.AddScore(10);
            }

            SimplePool.Despawn(this.gameObject);
        }
        else if (mediumEnemy)
        {
            DamageableEffect _damageable = GetComponent<DamageableEffect>();
            _damageable.enabled = true;
            if (!_damageable.bDyingOut)
            {
                GeneralData.instance.SpawnExplosion("Explosion_Medium", m_transform.position);
                CameraShake.instance.ShakeOnce();
                health = Mathf.RoundToInt(StartHealth * pecentHealthSpawnGold);
                StartHealth = health;
                died = false;
                _damageable.DyingOut();
            }
            else
            {
                _damageable.bDyingOut = false;
                GeneralData.instance.SpawnExplosion("Explosion_Medium", m_transform.position);
                CameraShake.instance.ShakeOnce();
                EndGameManager.instance.AddScore(30);
                LevelManager.instance.totalEnemyKilled++;
                SimplePool.Despawn(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Keeps the health bar at world rotation zero, so it stays level while the enemy turns along
    /// its path.
    /// </summary>
    void Update()
    {
        if (!HideHealthBar)
        {
            healthbar.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Medium enemies make two gold calls on difficulties 0 and 1 and three on difficulty 2; other
    /// enemies make one. Any other difficulty value spawns no gold.
    /// </summary>
    void SpawnGold()
    {
        if (mediumEnemy)
        {
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:	
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 1, 3);
                        LevelManager.instance.SpawnGold(m_transform.position, 1, 1, 3);
                        break;
                    }
                case 1:
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 1, 3);
                        LevelManager.instance.SpawnGold(m_transform.position, 1, 2, 4);
                        break;
                    }
                case 2:
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 1, 3);
                        LevelManager.instance.SpawnGold(m_transform.position, 1, 1, 3);
                        LevelManager.instance.SpawnGold(m_transform.position, 2, 1, 3);
                        break;
                    }
            }
        }
        else
        {
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 0, 3);
                        break;
                    }
                case 1:
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 1, 3);
                        break;
                    }
                case 2:
                    {
                        LevelManager.instance.SpawnGold(m_transform.position, 0, 1, 4);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Seconds of random flight before the escape; -1 turns the escape off.
    /// </summary>
    [HideInInspector]
    public float Duration;

    /// <summary>
    /// After the delay, stops the random loop and flies to the nearer side at x = ±7 and a random
    /// height from 0 to 3. The tween is speed based, so the 2 is a speed of 2 units per second. It
    /// then despawns without counting a kill.
    /// </summary>
    IEnumerator durationEscapeRandomPath(float _duration)
    {
        yield return new WaitForSeconds(_duration);
        m_transform.DOKill();
        float _x = m_transform.position.x < 0 ? -7f : 7f;
        float _y = UnityEngine.Random.Range(0f, 3f);

        m_transform.DOMove(new Vector3(_x, _y, 0f), 2f).SetSpeedBased().SetEase(_Orbit.cuver_random).OnComplete(() => {
            SpawnItemType = 0;
            SimplePool.Despawn(this.gameObject);
        });
    }

    /// <summary>
    /// Builds a closed four-point CatmullRom path from the current position. Each point moves
    /// diagonally by 1.0 to 1.9 units on each axis, from an integer of 10 to 19 divided by 10.
    /// Points are clamped 0.5 inside the sides and top and at least 5 units above the bottom. The
    /// path runs for 4.5 s, then repeats from OnComplete.
    /// </summary>
    void FlyRandom()
    {
        Vector3[] _path = new Vector3[4];
        _path[0] = m_transform.position;
        int diracton = 0;
        for (int i = 1; i < _path.Length; i++)
        {
            diracton = UnityEngine.Random.Range(0, 4);
            if (diracton == 0)
            {
                _path[i] = _path[i - 1] + new Vector3(UnityEngine.Random.Range(10, 20) / 10f, UnityEngine.Random.Range(10, 20) / 10f, 0);
            }
            else if (diracton == 1)
            {
                _path[i] = _path[i - 1] + new Vector3(-UnityEngine.Random.Range(10, 20) / 10f, UnityEngine.Random.Range(10, 20) / 10f, 0);
            }
            else if (diracton == 2)
            {
                _path[i] = _path[i - 1] + new Vector3(UnityEngine.Random.Range(10, 20) / 10f, -UnityEngine.Random.Range(10, 20) / 10f, 0);
            }
            else if (diracton == 3)
            {
                _path[i] = _path[i - 1] + new Vector3(-UnityEngine.Random.Range(10, 20) / 10f, -UnityEngine.Random.Range(10, 20) / 10f, 0);
            }
            _path[i] = new Vector3(Mathf.Clamp(_path[i].x, -GeneralData.ScreenRangeX + 0.5f, GeneralData.ScreenRangeX - 0.5f), Mathf.Clamp(_path[i].y, -GeneralData.ScreenRangeY + 5, GeneralData.ScreenRangeY - 0.5f), 0);
        }
        m_transform.DOPath(_path, 4.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).SetOptions(true).OnComplete(FlyRandom);
    }

    /// <summary>
    /// Turns to the given Euler angles over 0.5 s, then starts FlyRandom.
    /// </summary>
    void RotateToAngle(Vector3 targetRotation)
    {
        m_transform.DORotate(targetRotation, 0.5f).OnComplete(FlyRandom);
    }

    /// <summary>
    /// Dives through the player's position, or through a random point at y = −4 when no player
    /// exists, and on past it. The end point is 2·target − start; for example, start (0, 4) and
    /// target (1, −4) give (2, −12). The sprite is first turned to face the target.
    /// </summary>
    void SuicideToPlayer()
    {
        Vector3[] _path = new Vector3[3];
        _path[0] = m_transform.position;
        if (PlayerClient.instance != null)
        {
            _path[1] = PlayerClient.instance.transform.position;
        }
        else
        {
            _path[1] = new Vector3(Random.Range(-2f, 2f), -4, 0);
        }
        _path[2] = _path[1] * 2 - _path[0];

        m_transform.rotation = Quaternion.Euler(0, 0, StaticFuntion.GetAngle2Vector(_path[0], _path[1]) + 90);
        // The tween is speed based, so these ranges are speeds: higher difficulties pick a higher
        // range and dive faster. SuicideComplete then despawns the enemy without counting a kill.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                {
                    m_transform.DOPath(_path, UnityEngine.Random.Range(_Orbit.MainOrbit.duration, _Orbit.MainOrbit.duration + 0.5f), PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(1).SetSpeedBased().OnComplete(SuicideComplete);
                    break;
                }
            case 1:
                {
                    m_transform.DOPath(_path, UnityEngine.Random.Range(_Orbit.MainOrbit.duration + 0.5f, _Orbit.MainOrbit.duration + 1f), PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(1).SetSpeedBased().OnComplete(SuicideComplete);
                    break;
                }
            case 2:
                {
                    m_transform.DOPath(_path, UnityEngine.Random.Range(_Orbit.MainOrbit.duration + 1f, _Orbit.MainOrbit.duration + 1.5f), PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(1).SetSpeedBased().OnComplete(SuicideComplete);
                    break;
                }
        }
    }

    public void SuicideComplete()
    {
        died = true;
        SpawnItemType = 0;
        SimplePool.Despawn(this.gameObject);
    }

    /// <summary>
    /// Picks a random point in one of the three quadrants the enemy is not in and moves there at a
    /// random speed between minMoveSpeed and maxMoveSpeed, then calls itself again when it arrives.
    /// </summary>
    public void MoveRandom()
    {
        List<int> _allPointToMove = new List<int>();
        for (int i = 1; i < 5; i++)
        {
            if (i != CheckCurrentPosition(m_transform.position))
            {
                _allPointToMove.Add(i);
            }
        }
        m_transform.DOMove(GetRandomPosInRange(_allPointToMove[UnityEngine.Random.Range(0, _allPointToMove.Count)]), UnityEngine.Random.Range(minMoveSpeed, maxMoveSpeed), false).SetSpeedBased().SetEase(_Orbit.cuver_random).OnComplete(MoveRandom);
    }
    /// <summary>
    /// Quadrants split at x = 0 and y = 2: 1 is right-top, 2 right-bottom, 3 left-top, 4
    /// left-bottom, and points exactly on a split count as left or bottom. For example, (1, 3)
    /// gives 1.
    /// </summary>
    int CheckCurrentPosition(Vector3 currentPos)
    {
        if (currentPos.x > 0)
        {
            if (currentPos.y > 2)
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
            if (currentPos.y > 2)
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
    /// Top zones use y from 2.5 to 4.5 and bottom zones y from 1 to 1.5, and x stays 0.5 units away
    /// from both the centre line and the screen edge. Unknown ids return the origin.
    /// </summary>
    Vector3 GetRandomPosInRange(int currentPart)
    {
        switch (currentPart)
        {
            case 1:
                {
                    return new Vector3(UnityEngine.Random.Range(0.5f, GeneralData.ScreenRangeX - 0.5f), UnityEngine.Random.Range(2.5f, 4.5f), 0);
                }
            case 2:
                {
                    return new Vector3(UnityEngine.Random.Range(0.5f, GeneralData.ScreenRangeX - 0.5f), UnityEngine.Random.Range(1f, 1.5f), 0);
                }
            case 3:
                {
                    return new Vector3(UnityEngine.Random.Range(-GeneralData.ScreenRangeX + 0.5f, -0.5f), UnityEngine.Random.Range(2.5f, 4.5f), 0);
                }
            case 4:
                {
                    return new Vector3(UnityEngine.Random.Range(-GeneralData.ScreenRangeX + 0.5f, -0.5f), UnityEngine.Random.Range(1f, 1.5f), 0);
                }
            default:
                {
                    return Vector3.zero;
                }
        }
    }

    /// <summary>
    /// At the end of the final path, true invokes delegateMoveDone and false unparents the enemy.
    /// </summary>
    public bool isLocalScreenSpeed;
    /// <summary>
    /// Makes the enemy damageable, adds it to listEnemy (OnDisable removes it) and despawns the
    /// approach warning.
    /// </summary>
    public void SetEnemyInsideScreen()
    {
        insideScreen = true;
        LevelManager.instance.listEnemy.AdditionItem(transform);
        if (warningGameobject != null)
        {
            SimplePool.Despawn(warningGameobject);
        }
    }

    public delegate void EnemyStartAttack();
    public EnemyStartAttack delegateStartAttack;
    public delegate void EnemyStopAttack();
    public EnemyStopAttack delegateStopAttack;

    [HideInInspector]
    public int idChild = 0;
    public GameObject engineEffect;
    /// <summary>
    /// Touching the player or a support ship deals EnemyDamage to it and costs this enemy half its
    /// StartHealth, or a twentieth for medium enemies. For example, StartHealth 272 gives 136, so
    /// two contacts kill a small enemy once it is inside the screen. Entering layer 17 marks the
    /// enemy inside the screen and starts its attack.
    /// </summary>
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (NoCheckTrigger)
        {
            return;
        }
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(EnemyDamage);
            if (!mediumEnemy)
            {
                DecreaHealth((int)StartHealth / 2);
            }
            else {
                DecreaHealth((int)StartHealth / 20);
            }
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(EnemyDamage);
            if (!mediumEnemy)
            {
                DecreaHealth((int)StartHealth / 2);
            }
            else
            {
                DecreaHealth((int)StartHealth / 20);
            }
        } else if (_other.gameObject.layer == 17)
        {
            delegateMoveToScreen();
            delegateStartAttack();
        }
    }

    /// <summary>
    /// Leaving layer 17 stops the attack; insideScreen stays true.
    /// </summary>
    void OnTriggerExit2D(Collider2D _other)
    {
        if (_other.gameObject.layer == 17)
        {
            delegateStopAttack();
        }
    }

    void StopAttack()
    {
    }

    void StartAttack()
    {
    }

    /// <summary>
    /// Nothing here subscribes to this delegate, so a handler must be added before
    /// DeSpawnGameobject runs with isLocalScreenSpeed set.
    /// </summary>
    public delegate void MoveDoneAction();
    public MoveDoneAction delegateMoveDone;

    /// <summary>
    /// When set, the first death neither despawns the enemy nor counts a kill; medium enemies then
    /// revive once through DamageableEffect.
    /// </summary>
    public bool haveDyingOutState;

    /// <summary>
    /// Fraction of StartHealth restored on the dying-out revive.
    /// </summary>
    [SerializeField] float pecentHealthSpawnGold;
}
