/*
 * Moves a pooled enemy bullet straight along its local up axis, with a negative speed so it
 * travels opposite to up. It is retired after 3.5 seconds or on hitting the player or support
 * ship. OnEnable re-enables the inspector-set components and sets the velocity; threadDisable
 * hides them, shows the explosion and despawns after 0.3 seconds; OnDisable clears the trail and
 * stops coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletEnemy5_2 : DamageBulletEnemy
{
    Transform m_transform;
    [SerializeField]
    private Rigidbody2D m_rigid;
    [SerializeField]
    private GameObject m_explosion;
    [SerializeField]
    private SpriteRenderer m_renderer;
    [SerializeField]
    private GameObject effect_renderer;
    [SerializeField]
    private Collider2D m_collider;
    [SerializeField]
    private TrailRenderer _trail;
    [SerializeField]
    private float speed = -4f;

    private void Awake()
    {
        m_transform = transform;
    }

    private void Start()
    {
        // Damage is read once in Start, not on each enable, so a reused pooled bullet keeps the
        // value it first read.
        BulletDamage = GameConfig.DamageBulletEnemy[3];
    }

    private void OnEnable()
    { 
        m_renderer.enabled = true;
        effect_renderer.SetActive(true);
        m_collider.enabled = true;
        m_rigid.WakeUp();
        m_rigid.velocity = m_transform.up * speed;

        StartCoroutine(LifeTime(3.5f));
    }

    private void OnDisable()
    {
        m_explosion.SetActive(false);
        _trail.Clear();
        StopAllCoroutines();
    }

    IEnumerator LifeTime(float timedie)
    {
        yield return new WaitForSeconds(timedie);
        yield return threadDisable();
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            StartCoroutine(threadDisable());
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(BulletDamage);
                StartCoroutine(threadDisable());
            }
        }
    }

    IEnumerator threadDisable()
    {
        m_explosion.SetActive(true);
        m_collider.enabled = false;
        m_renderer.enabled = false;
        effect_renderer.SetActive(false);
        m_rigid.velocity = Vector2.zero;
        m_rigid.Sleep();
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }
}
