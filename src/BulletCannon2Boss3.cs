/*
 * Pooled enemy orb that grows from zero to full size, flies on a single impulse and deals damage
 * to the player or support ship on contact. OnEnable resets scale, damage and effects, then starts
 * a lifetime timer. A hit or the timer's end runs the Disable coroutine, which hides the orb,
 * shows the explosion and then returns it to the pool. OnDisable restores the hidden parts so the
 * next spawn starts live.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletCannon2Boss3 : DamageBulletEnemy
{    
    private Transform m_transform;

    [SerializeField]
    private Rigidbody2D m_rigid;
    [SerializeField]
    private Collider2D m_collider;
    [SerializeField]
    private SpriteRenderer m_renderer;
    [SerializeField]
    private GameObject m_explosion;
    [SerializeField]
    private TrailRenderer m_trail;

    [SerializeField]
    private GameObject ElectricEffect;

    [SerializeField]
    private float scaleSpeed;
    [SerializeField]
    private float speed = -3f;
    [SerializeField]
    private float scaleValue = 1f;

    [SerializeField]
    private float f_lifeTime;
    
    void Awake()
    {
        m_transform = transform;
    }

    void OnEnable()
    {
        // Starting at zero lets Update grow the orb in. MoveTowards moves the whole vector, so
        // going from zero to (1,1,1) covers about 1.73 units, which takes about 0.87 seconds at a
        // scaleSpeed of 2.
        m_transform.localScale = Vector3.zero;
        BulletDamage = GameConfig.DamageBulletEnemy[2];

        // Impulse along negative up since speed is negative; applied once on each pool spawn.
        m_rigid.AddForce(transform.up * speed,ForceMode2D.Impulse);

        // Disable turned the electric effect off and the explosion on, so a reused orb must swap
        // them back.
        if(!ElectricEffect.activeSelf) ElectricEffect.SetActive(true);
        if(m_explosion.activeSelf) m_explosion.SetActive(false);

        StartCoroutine(LifeTime());
    }

    void OnDisable()
    {
        // Undo the sleep and hiding done in Disable so a reused orb starts live.
        m_rigid.WakeUp();
        m_collider.enabled = true;
        m_renderer.enabled = true;
		m_trail.Clear();
        StopAllCoroutines();
    }

    void Update()
    {
        // All three axes grow together, so checking x alone is enough.
        if(m_transform.localScale.x < scaleValue) {
            m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, Vector3.one*scaleValue, scaleSpeed*Time.deltaTime);
        }
    }


    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player")) {
            // Stopping the lifetime timer first keeps it from starting a second Disable while this
            // one runs.
            StopAllCoroutines();
            StartCoroutine(Disable());
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
         else if(_other.tag == "SupportShip") {
            StopAllCoroutines();
            StartCoroutine(Disable());
            SupportShip.instance.DecreaHealth(BulletDamage);
        }

        
        
    }

    IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(f_lifeTime);
        // Runs the same burst as a hit, so timeout and contact clean up identically.
        yield return Disable();
    }

    IEnumerator Disable()
    {
        m_rigid.Sleep();
        // With the collider off, no further hits land during the explosion delay.
        m_collider.enabled = false;
        m_renderer.enabled = false;
        ElectricEffect.SetActive(false);
        m_explosion.SetActive(true);
        // Keeps the explosion child visible 0.3 seconds before despawn.
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(this.gameObject);
    }
}
