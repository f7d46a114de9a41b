/*
 * One shot of the enemy16 laser, spawned as a child of the weapon and kept moving along the
 * weapon's down axis at 6 units per second. After a wait to the end of the frame, it reads its
 * parent, sets damage by difficulty, turns its collider and sprite back on, and starts a 2 second
 * lifetime and a per-frame velocity update. A hit on the player or support ship applies damage,
 * spawns an explosion at the object hit and hides the shot, which remains until its lifetime
 * returns it to the pool.
 */
using System.Collections;
using UnityEngine;

public class mEnemy16_projectile : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;
    private Transform tf_parrent;
    public GameObject m_renderer;
    public GameObject m_explosion;
    private Collider2D m_collider;

    private void Awake()
    {
        m_rigid = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        StartCoroutine(CoroutineOnEnable());
    }

    private IEnumerator CoroutineOnEnable()
    {
        // The weapon sets the parent only after SimplePool.Spawn returns, so the parent is read
        // after this wait rather than in OnEnable.
        yield return new WaitForEndOfFrame();
        tf_parrent = transform.parent;
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                BulletDamage = 10;
                break;
            case 1:
                BulletDamage = 15;
                break;
            case 2:
                BulletDamage = 20;
                break;
            default:
                BulletDamage = 10;
                break;
        }

        m_collider.enabled = true;
        m_renderer.SetActive(true);
        m_rigid.velocity = tf_parrent.up * -6;
        StartCoroutine(LifeTime(2));
        StartCoroutine(OnUpdate());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator OnUpdate()
    {
        while (true)
        {
            // Reapplied every frame so the shot follows the weapon's current rotation as the enemy
            // turns, not only its angle at launch.
            m_rigid.velocity = tf_parrent.up * -6;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);
        SimplePool.Despawn(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D colldier)
    {
        if (colldier.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            threadDisable(colldier.transform);
        }
        else if (colldier.CompareTag("SupportShip"))
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            threadDisable(colldier.transform);
        }
    }

    /// <summary>
    /// The shot is made harmless and invisible, not despawned; the LifeTime coroutine still returns
    /// it to the pool.
    /// </summary>
    private void threadDisable(Transform tf)
    {
        SimplePool.Spawn(m_explosion, tf.position, Quaternion.identity);
        m_collider.enabled = false;
        m_renderer.SetActive(false);
    }
}
