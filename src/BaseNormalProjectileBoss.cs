/*
 * Boss projectile that flies straight along minus up from its spawn rotation at a fixed speed,
 * with no aiming. After time2despawn seconds, or on hitting the player or support ship, it runs
 * threadDisable. threadDisable turns the collider off, hides the renderer, freezes the body, shows
 * the explosion, and despawns it after decay seconds. OnDisable clears the explosion, trail and
 * coroutines for pooled reuse. When bShakeImpact is set, a hit also shakes the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseNormalProjectileBoss : DamageBulletEnemy
{
    [Header("Parameter")]
    public float speed;
    public float time2despawn;
    public float decay;

    [Header("Input Renderer")]
    public GameObject _renderer;
    public GameObject _explosion;
    public TrailRenderer m_trail;

    private Transform _transform;
    private Collider2D _collider;
    private Rigidbody2D _rigid;

    public AudioSource _audioFlame;

    public bool bShakeImpact = false;
    [Range(0, 100)]
    public int damage = 20;

    private void Awake()
    {
        _transform = transform;
        _rigid = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
    }

    void Start(){
        // Start runs once per object, so a later change to damage does not reach BulletDamage.
        BulletDamage = damage;
    }

    private void OnEnable()
    {
        // _renderer is optional here and is null-checked again in threadDisable.
        if (_renderer != null)
        {
            _renderer.SetActive(true);
        }
        _collider.enabled = true;
        _rigid.WakeUp();
        // Direction comes only from the rotation given at spawn.
        _rigid.velocity = _transform.up * -speed;

        if(_audioFlame != null)
            _audioFlame.Play();

        StartCoroutine(LifeTime(time2despawn));
    }

    private void OnDisable()
    {
        _explosion.SetActive(false);
        if(m_trail != null)
            m_trail.Clear();
        // Ends LifeTime or a running threadDisable, so a despawned projectile starts its next life
        // without stale timers.
        StopAllCoroutines();
    }

    IEnumerator LifeTime(float _t)
    {
        yield return new WaitForSeconds(_t);

        yield return threadDisable();

    }
    IEnumerator threadDisable()
    {
        _collider.enabled = false;
        if (_renderer != null)
        {
            _renderer.SetActive(false);
        }

        _rigid.velocity = Vector3.zero;
        _rigid.Sleep();

        _explosion.SetActive(true);

        yield return new WaitForSeconds(decay);

        SimplePool.Despawn(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        //gethit
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            if(bShakeImpact)
                CameraShake.instance.Shake(0.3f, 0.3f, 0.2f);
            // The collider goes off before threadDisable first yields, so the hit is counted once.
            StartCoroutine(threadDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            if (bShakeImpact)
                CameraShake.instance.Shake(0.3f, 0.3f, 0.2f);
            StartCoroutine(threadDisable());
        }
    }

}//cls
