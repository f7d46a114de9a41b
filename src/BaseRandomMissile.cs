/*
 * Enemy missile that turns at a random constant rate for a random 0.2 to 1 second after each
 * enable, then flies straight. It ends when lifeTime runs out or it hits the player or support
 * ship. Damage is taken on every enable from entry 2 of GameConfig.DamageBulletEnemy. disable
 * hides and freezes the missile and despawns it after 1 second. OnDisable stops coroutines and
 * restores the renderer, collider and rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseRandomMissile : DamageBulletEnemy
{

    private Rigidbody2D m_rigid;
    private Transform m_transform;

    public GameObject m_explosion;
    public GameObject m_renderer;
    private Collider2D m_collider;
    public AudioSource audioEffect;

    [Range(0, 5f)]
    public float baseChangeDirection = 1f;
    [Range(0, 10f)]
    public float speed = 5.0f;
    [Range(0, 500f)]
    private float homingPower = 250.0f;
    private float timeChangeDirection = 1.0f;
    public float lifeTime = 3.0f;


    void Awake()
    {
        m_transform = transform;
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }
    void OnEnable()
    {
        // A new turning window is drawn on each spawn, so pooled missiles take different paths.
        timeChangeDirection = Random.Range(0.2f, 1f);

        BulletDamage = GameConfig.DamageBulletEnemy[2];

        StartCoroutine(LifeTime(lifeTime));
        StartCoroutine(ChangeDirection());

        if(audioEffect != null)
        {
            audioEffect.Play();
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();

        m_explosion.SetActive(false);
        m_renderer.SetActive(true);
        m_collider.enabled = true;
        m_rigid.WakeUp();
    }

    IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);

        yield return disable();
    }

    IEnumerator disable()
    {
        m_collider.enabled = false;
        m_renderer.SetActive(false);

        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();

        yield return new WaitForSeconds(1f);
        SimplePool.Despawn(this.gameObject);
    }

    IEnumerator ChangeDirection()
    {
        // The turn factor is drawn once per flight, so spin stays between -125 and 125 degrees per
        // second. For example, 0.2 gives 50 degrees per second, or 30 degrees over 0.6 seconds.
        float value = Random.Range(-0.5f, 0.5f);
        while (timeChangeDirection > 0)
        {
            m_rigid.angularVelocity = homingPower * value;
            // Velocity follows the rotating nose each frame, which curves the path.
            m_rigid.velocity = m_transform.up * -speed;
            
            timeChangeDirection -= Time.deltaTime;
            yield return 0;
        }

        m_rigid.angularVelocity = 0;
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            // Stops LifeTime and ChangeDirection so disable is not run again by the timer.
            StopAllCoroutines();

            m_explosion.SetActive(true);

            StartCoroutine(disable());
            CameraShake.instance.Shake(0.2f, 0.2f, 0.2f);
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else if (_other.tag == "SupportShip")
        {
            StopAllCoroutines();

            m_explosion.SetActive(true);

            StartCoroutine(disable());
            CameraShake.instance.Shake(0.2f, 0.2f, 0.2f);
            SupportShip.instance.DecreaHealth(BulletDamage);
        }
    }
}//cls
