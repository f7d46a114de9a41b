/*
 * A companion ship rises from below the screen under a shield, then follows the player and fires
 * until its health runs out. OnEnable resets the health bar and calls Appear, which starts a timed
 * shield coroutine and tweens the ship from startPos to targetPos. The follow and fire coroutines
 * start only when that tween completes. Damage from HealthManager callers is dropped while
 * immmortal is set, and at zero health the ship explodes and goes back to the pool. OnDisable
 * stops every coroutine and tween, so a reused instance starts from a clean state.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SupportShip : HealthManager
{
    public GameObject BulletPrefab;
    public AnimationCurve curveMove;
    public Transform[] FirePoints;
    /// <summary>
    /// Set only by the first instance's Awake and never cleared here, so later copies do not
    /// replace it.
    /// </summary>
    public static SupportShip instance;

   private Transform healthBar_tranform;
   private AudioSource audioShot;
   private Animator m_animator;
   private Transform m_transform;
   private Transform tf_player;
   private Coroutine coroutineSpawnbullet;
   private Coroutine coroutineMove;

    /// <summary>
    /// Appear puts the ship here, then tweens it 3.5 units up to targetPos over durationAppear
    /// seconds.
    /// </summary>
    private Vector3 startPos = new Vector3(-1.0f, -7.0f, 0.0f);
    private Vector3 targetPos = new Vector3(-1.0f, -3.5f, 0.0f);
    private float durationAppear = 1.5f;
    private float minspeedMove = 0.8f;
    private float maxspeedMove = 1.2f;
    /// <summary>
    /// Wait after each fire point and again after each full round, so with four fire points one
    /// round takes at least 5 × 0.035 = 0.175 s.
    /// </summary>
    private float delaySpawnBullet = 0.035f;

    /// <summary>
    /// Divisor for the health bar fraction, reset to 200 on each enable.
    /// </summary>
    private float StartHealth;
    public float fProtectTime = 5.0f;
    [HideInInspector]
    public bool immmortal;

    private int hashProtectAnim = Animator.StringToHash("protect");
    /// <summary>
    /// Radius around the player: outside it the ship chases the player, inside it the ship drifts
    /// to nearby points. It also scales the sideways offset in randomDelta.
    /// </summary>
    public float distance2ship = 1.0f;

    void Awake()
    {
        if (instance == null)
            instance = this;
        // The bar's fill is a grandchild of healthbar, and its x scale is the fill fraction.
        healthBar_tranform = healthbar.GetChild(0).GetChild(0);
        audioShot = GetComponent<AudioSource>();
        m_animator = GetComponent<Animator>();
        m_transform = transform;
    }

    private void OnEnable()
    {
        StartHealth = 200;
        // Pooled instances come back with the old bar width, so the bar is reset to full here.
        healthBar_tranform.localScale = Vector3.one;
        // Add Event Trigger cho paricle
        StaticFuntion.AddColliderToParticleTrigger(GetComponent<Collider2D>(), 1);

        // Cached on each enable because followPlayer reads the player's position every frame.
        // PlayerClient.instance must already exist.
        tf_player = PlayerClient.instance.gameObject.transform;
        Appear();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        m_transform.DOKill();
    }

    /// <summary>
    /// Damage is ignored while the shield is on. Death is checked whether or not the health bar
    /// is shown.
    /// </summary>
    public override void DecreaHealth(int damageBullet)
    {
        if (immmortal)
        {
            return;
        }
        health -= damageBullet;
        if(!HideHealthBar)
        {
            if(!healthbar.gameObject.activeSelf)
            {
                healthbar.gameObject.SetActive(true);
            }
            // Fill is health over StartHealth: 50 of 200 gives an x scale of 0.25.
            healthBar_tranform.localScale = new Vector3(health / StartHealth, 1.0f, 1.0f);
            if (health <= 0)
            {
                healthbar.gameObject.SetActive(false);
                PreDeSpawnGameobject();
            }
        }
        else if (health <= 0)
        {
            PreDeSpawnGameobject();
        }
    }

    /// <summary>
    /// Despawning disables the object, and OnDisable then stops the fire and follow coroutines and
    /// kills tweens.
    /// </summary>
    void PreDeSpawnGameobject()
    {
        GeneralData.instance.SpawnExplosion("Explosion_Medium", m_transform.position);
        SimplePool.Despawn(this.gameObject);
    }

    void Appear()
    {
        // The shield starts before the entry tween. With fProtectTime 5 and durationAppear 1.5, it
        // stays on for about 3.5 s after the ship starts moving and firing.
        ProtectShipInTime(fProtectTime);

        m_transform.position = startPos;
        m_transform.DOMove(targetPos, durationAppear).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            StartMove();
            StartFire();
        });
    }

    public void StartFire()
    {
        // Stopping first means a repeat call never leaves two fire loops running.
        StopFire();
        coroutineSpawnbullet = StartCoroutine(coroutineFire());
    }

    public void StopFire()
    {
        if (coroutineSpawnbullet != null)
        {
            StopCoroutine(coroutineSpawnbullet);
        }
    }

    IEnumerator coroutineFire()
    {
        while (true)
        {
            for (int i = 0; i < FirePoints.Length; i++)
            {
                // Each shot gets its own random spread of up to 4 degrees either side of the fire
                // point's z rotation.
                float amplitudeAngle = UnityEngine.Random.Range(-4f, 4f);
                // Restarted only when silent, so shots 0.035 s apart do not keep cutting the clip
                // off.
                if(!audioShot.isPlaying)
                {
                    audioShot.Play();
                }
                SimplePool.Spawn(BulletPrefab, FirePoints[i].position, Quaternion.Euler(0.0f, 0.0f, FirePoints[i].eulerAngles.z + amplitudeAngle));
                yield return new WaitForSeconds(delaySpawnBullet);
            }
            yield return new WaitForSeconds(delaySpawnBullet);
        }
    }

    IEnumerator CoroutineProtectInTime(float timeProtect)
    {
        StartProtectShip();
        yield return new WaitForSeconds(timeProtect);
        StopProtectShip();
    }

    /// <summary>
    /// Each call starts its own coroutine. If calls overlap, the earlier one turns the shield off
    /// at its own time.
    /// </summary>
    public void ProtectShipInTime(float timeprotect)
    {
        StartCoroutine(CoroutineProtectInTime(timeprotect));

    }
    public void StartProtectShip()
    {
        immmortal = true;
        m_animator.SetBool(hashProtectAnim, immmortal);

    }
    public void StopProtectShip()
    {
        immmortal = false;
        m_animator.SetBool(hashProtectAnim, immmortal);
    }

    /// <summary>
    /// Two modes. Outside distance2ship the ship lerps toward the player by a random 1–1.5 ×
    /// deltaTime fraction each frame. Inside it, the inner loop picks a point beside and below the
    /// player and drifts toward it. After about one second it picks a new point, and it returns to
    /// chasing as soon as the distance exceeds distance2ship.
    /// </summary>
    IEnumerator followPlayer()
    {
        while (true)
        {
            float distance = Vector3.Distance(m_transform.position, tf_player.position);
            if (distance > distance2ship)
            {
                m_transform.position = Vector3.Lerp(m_transform.position, tf_player.position, UnityEngine.Random.Range(1f, 1.5f) * Time.deltaTime);
            }
            else
            {
                // Seconds left before a new drift point is chosen. Starting at zero forces a pick
                // on the first frame.
                float t = 0;
                var pos = Vector3.zero;
                while (true)
                {
                    distance = Vector3.Distance(m_transform.position, tf_player.position);
                    if (distance > distance2ship)
                    {
                        break;
                    }
                    if (t <= 0.0f)
                    {
                        t = 1.0f;
                        // The vertical offset scales with the current distance: at 0.8 the point
                        // lies between 0.8 and 0.6 units below the player.
                        pos = new Vector3(tf_player.position.x + randomDelta(), tf_player.position.y + UnityEngine.Random.Range(-distance, -3 * distance / 4), 0f);
                    }
                    if (t > 0)
                    {
                        t -= Time.deltaTime;
                        m_transform.position = Vector3.Lerp(m_transform.position, pos, UnityEngine.Random.Range(0.25f, 0.35f) * Time.deltaTime);
                    }
                    yield return null;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Picks either side with equal chance and never returns a value near zero. With distance2ship
    /// 1, the result is between -1 and -0.75 or between 0.75 and 1.
    /// </summary>
    float randomDelta()
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            return UnityEngine.Random.Range(-distance2ship, -3 * distance2ship / 4);
        }
        else
        {
            return UnityEngine.Random.Range(3 * distance2ship / 4, distance2ship);
        }
    }

    public void StartMove()
    {
        // Same stop-before-start rule as StartFire, so only one follow loop runs.
        StopMove();
        coroutineMove = StartCoroutine(followPlayer());
    }

    public void StopMove()
    {
        if (coroutineMove != null)
        {
            StopCoroutine(coroutineMove);
        }
    }

}
