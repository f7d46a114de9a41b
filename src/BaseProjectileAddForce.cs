/*
 * Pooled enemy missile that turns toward the player for a limited time while speeding up, and
 * burns out after its lifetime or on a hit. OnEnable resets the per-shot values and starts the
 * LifeTime and Homing coroutines. Either expiry or a trigger hit runs disable(), which hides the
 * missile and returns it to SimplePool after decay seconds. OnDisable turns the renderer,
 * collider, rigidbody and trail back on after disable() switched them off, so each reuse from the
 * pool starts visible and collidable.
 */
using System.Collections;
using UnityEngine;

public class BaseProjectileAddForce : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;
    private Transform m_transform;

    public GameObject m_explosion;
    public GameObject m_renderer;

    public TrailRenderer m_trail;


    private Collider2D m_collider;

    private Transform m_Target;

    #region Internal Params
    [Range(0, 100)]
    public int damage;

    private float speedMove;
    #endregion

    public AudioSource audioEffect;

    #region Public Params
    [Range(0, 5)]
    public float baseTimeHoming = 1.5f;

    [Range(0, 10)]
    public float speed = 5f;
    /// <summary>
    /// Delta increase move must &lt; speed 
    /// </summary>
    [Range(0, 1)]
    public float deltaSpeed = 0.05f;

    [Range(0, 500)]
    public float homingPower = 250f;

    /// <summary>
    /// Counts down from baseTimeHoming on each spawn; Homing steers only while this stays above
    /// zero.
    /// </summary>
    private float timeHoming = 1.5f;
    public float lifeTime = 3f;
    public float decay = 1f;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        m_transform = transform;
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        timeHoming = baseTimeHoming;
        BulletDamage = damage;

        speedMove = speed;

        // The target is kept across pool reuse and is looked up only while it is unset.
        if (m_Target == null)
            m_Target = PlayerClient.instance.transform;

        StartCoroutine(LifeTime(lifeTime));
        StartCoroutine(Homing());
        if (audioEffect != null)
            audioEffect.Play();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        m_explosion.SetActive(false);
        m_renderer.SetActive(true);
        m_collider.enabled = true;
        m_rigid.WakeUp();
        if (m_trail != null)
            m_trail.Clear();
    }
    #endregion

    #region Coroutines Methods
    private IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);
        yield return disable();
    }
    private IEnumerator disable()
    {
        m_collider.enabled = false;
        m_renderer.SetActive(false);

        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();

        yield return new WaitForSeconds(decay);
        SimplePool.Despawn(gameObject);
    }

    private IEnumerator Homing()
    {
        while (timeHoming > 0)
        {
            Vector2 point2Target = (Vector2)m_Target.position - (Vector2)m_transform.position;
            point2Target.Normalize();

            // The z of the cross product is positive when the target lies counterclockwise of up,
            // and the body then spins that way. With the target direction (1,0) and up (0,1), z =
            // 1, so angularVelocity = homingPower. The value is 0 when the target lies straight
            // along -up.
            float value = Vector3.Cross(point2Target, m_transform.up).z;
            m_rigid.angularVelocity = homingPower * value;

            //Move faster
            speedMove += deltaSpeed * Time.timeScale;
            // The missile travels along -up. speedMove grows by deltaSpeed every frame: with speed
            // 5, deltaSpeed 0.05 and time scale 1, it reaches 6.5 after 30 frames.
            m_rigid.velocity = m_transform.up * -speedMove;

            timeHoming -= Time.deltaTime;
            yield return null;
        }

        // Once homing ends, the spin stops and the last velocity is kept.
        m_rigid.angularVelocity = 0;
    }
    #endregion

    #region Other Func
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            // LifeTime and Homing are stopped first so the expiry path cannot run disable() a
            // second time. The new disable() starts after the stop, so it keeps running.
            StopAllCoroutines();

            m_explosion.SetActive(true);
            StartCoroutine(disable());

            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else if (_other.tag == "SupportShip")
        {
            StopAllCoroutines();

            m_explosion.SetActive(true);
            StartCoroutine(disable());

            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            SupportShip.instance.DecreaHealth(BulletDamage);
        }
    }


    #endregion
}
