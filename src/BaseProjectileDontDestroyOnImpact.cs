/*
 * Pooled enemy shot that flies straight along its local down direction and passes through what it
 * hits. Every trigger contact with the player or support ship deals damage and spawns an explosion
 * at the shot's position. After time2despawn the shot stops colliding, hides, halts its body and
 * despawns after decay seconds. OnEnable turns back on what that step switched off.
 */
using System.Collections;
using UnityEngine;

public class BaseProjectileDontDestroyOnImpact : DamageBulletEnemy
{
    [Header("Parameter")]
    public float speed;
    public float time2despawn;
    public float decay;

    [Range(0, 100)]
    public int damage;

    [Header("Input Renderer")]
    //Input
    public GameObject _renderer;
    public GameObject _explosion;
    public TrailRenderer m_trail;

    //Input Unity Component
    private Transform _transform;
    private Collider2D _collider;
    private Rigidbody2D _rigid;

    public bool bShakeImpact;

    #region Unity Methods
    private void Awake()
    {
        _transform = transform;
        _rigid = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        // Set in Start, so the damage is copied once per instance, not on each pool reuse.
        BulletDamage = damage;
    }

    private void OnEnable()
    {
        if (_renderer != null)
            _renderer.SetActive(true);

        _collider.enabled = true;
        _rigid.WakeUp();
        // Each spawn fixes a constant velocity of speed along -up.
        _rigid.velocity = _transform.up * -speed;
        StartCoroutine(LifeTime(time2despawn));
    }
    #endregion

    #region Coroutines Methods
    private IEnumerator LifeTime(float _t)
    {
        yield return new WaitForSeconds(_t);
        yield return threadDisable();
    }

    private IEnumerator threadDisable()
    {
        _collider.enabled = false;
        if (_renderer != null)
            _renderer.SetActive(false);

        _rigid.velocity = Vector3.zero;
        _rigid.Sleep();

        yield return new WaitForSeconds(decay);

        SimplePool.Despawn(gameObject);
    }
    #endregion

    #region Other Methods
    private void OnTriggerEnter2D(Collider2D _other)
    {
        // The shot is not despawned on a hit, so it can strike again until its lifetime ends.
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            SimplePool.Spawn(_explosion, _transform.position, Quaternion.identity);

            if (bShakeImpact)
                CameraShake.instance.Shake();
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            SimplePool.Spawn(_explosion, _transform.position, Quaternion.identity);

            if (bShakeImpact)
                CameraShake.instance.Shake();

        }
    }
    #endregion
}
