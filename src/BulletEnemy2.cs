/*
 * Enemy bullet that, each time it is enabled, restores its sprite, collider and physics, takes its
 * damage from GameConfig and flies along its local up axis scaled by speed. Its life ends in one
 * of two ways: `time` seconds pass, or it touches an object tagged Player or SupportShip and
 * damages it. Both ways run threadDisable, which shows the child explosion, hides and stops the
 * bullet, and hands it to SimplePool.Despawn 0.3 seconds later.
 */
using System.Collections;
using UnityEngine;

public class BulletEnemy2 : DamageBulletEnemy {

    Rigidbody2D m_rigid;
    Transform m_transform;
    GameObject m_explosion;
    SpriteRenderer m_renderer;
    Collider2D m_collider;
    public float speed = -5f;

    [SerializeField] private float time = 2;

    void Awake()
    {
        m_transform = transform;
        // The explosion object must be the first child; it stays inactive until threadDisable
        // turns it on.
        m_explosion = m_transform.GetChild(0).gameObject;

        m_renderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        m_renderer.enabled = true;
        m_collider.enabled = true;
        m_rigid.WakeUp();

        BulletDamage = GameConfig.DamageBulletEnemy[4];

        // With the default speed of -5, the bullet moves at 5 units per second opposite its up
        // axis.
        m_rigid.velocity = m_transform.up * speed;
        StartCoroutine(LifeTime(time));
    }

    private void OnDisable()
    {
        m_explosion.SetActive(false);
        // Stops a pending LifeTime from an earlier use, so it cannot end the next use early.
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
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            StartCoroutine(threadDisable());
        }
    }

    IEnumerator threadDisable()
    {
        m_explosion.SetActive(true);

        // The collider is turned off first, so one bullet cannot deal damage again while its
        // explosion plays.
        m_collider.enabled = false;
        m_renderer.enabled = false;
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();

        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }
}
