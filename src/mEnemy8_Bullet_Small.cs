/*
 * Enemy bullet that, on each enable, re-enables its collider and sprite object and is pushed by an
 * impulse against its local up axis. A touch on an object tagged Player or SupportShip deals
 * BulletDamage. That hit, or lifeTime running out, runs coroutineDisable, which hides the bullet,
 * shows the explosion and calls SimplePool.Despawn after 0.3 s.
 */
using System.Collections;
using UnityEngine;

public class mEnemy8_Bullet_Small : DamageBulletEnemy {
    //Important
    public Rigidbody2D m_rigid;
    public Collider2D m_collider;
    public GameObject m_renderer;
    public GameObject m_explosion;

    //Bullet config
    public float speed;
    public float lifeTime = 2.0f;

    public int BaseDamage = 10;

    private void Start()
    {
        // Start runs once per object, so later changes to BaseDamage don't reach a bullet that
        // already started.
        BulletDamage = BaseDamage;
    }

    void OnEnable()
    {
        m_rigid.WakeUp();
        m_collider.enabled = true;
        m_renderer.SetActive(true);

        //Run bullet
        m_rigid.AddForce(transform.up * -speed, ForceMode2D.Impulse);
        StartCoroutine(despawnAfterTime());
    }

    private void OnDisable()
    {
        m_explosion.SetActive(false);
        // Stops a pending despawnAfterTime so it cannot cut the next use short.
        StopAllCoroutines();
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            StartCoroutine(coroutineDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            StartCoroutine(coroutineDisable());
        }
    }

    IEnumerator despawnAfterTime()
    {
        yield return new WaitForSeconds(lifeTime);
        yield return coroutineDisable();
    }

    IEnumerator coroutineDisable()
    {
        // The collider is disabled first, so a bullet can't hit twice while its explosion plays.
        m_collider.enabled = false;
        m_renderer.SetActive(false);
        m_rigid.Sleep();

        m_explosion.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }
}
