/*
 * Pooled enemy bullet that spins, grows from zero scale and drifts against its up axis, damaging
 * the player or a support ship on contact. Each spawn resets it in OnEnable and starts a 4 second
 * lifetime. Both the timeout and a hit run DisableObject, which shows the explosion, freezes the
 * bullet and hands it back to SimplePool 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Script gan tren Bullet cua Bunker2
[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
public class BulletBunker2 : DamageBulletEnemy
{
    private Transform m_transform;
    private Rigidbody2D m_rigid;
    private SpriteRenderer m_renderer;
    private Collider2D m_collider;
    private GameObject m_eplosion;
    private float rotateSpeed;
    private float speed = -2.0f;
    private float scaleSpeed = 3.0f;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_renderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<Collider2D>();
        // The first child must be the explosion object. It is shown on impact and hidden again in
        // OnDisable, so a reused bullet starts without it.
        m_eplosion = m_transform.GetChild(0).gameObject;
    }

    private void OnEnable()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[4];
        m_renderer.enabled = true;
        m_collider.enabled = true;
        m_rigid.WakeUp();
        m_rigid.velocity = m_transform.up * speed;
        // The float overload gives each spawn a fixed spin between -10 and 10 degrees per frame.
        rotateSpeed = Random.Range(-10f, 10);
        // At scaleSpeed 3 per second the bullet grows from zero to full size in about 0.33 s.
        m_transform.localScale = Vector3.zero;
        StartCoroutine(LifeTime());
    }

    private void OnDisable()
    {
        m_eplosion.SetActive(false);
    }

    private void Update()
    {
        // Scaled by timeScale rather than deltaTime, so the step is per frame and stops while
        // timeScale is 0.
        m_transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.timeScale));
        m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, Vector3.one, scaleSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            StartCoroutine(DisableObject());
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else if (_other.tag == "SupportShip")
        {
            StartCoroutine(DisableObject());
            SupportShip.instance.DecreaHealth(BulletDamage);
        }
    }

    private IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(4f);
        yield return DisableObject();
    }

    private IEnumerator DisableObject()
    {
        m_eplosion.SetActive(true);
        m_renderer.enabled = false;
        // With the collider off, no second trigger hit lands while the explosion plays.
        m_collider.enabled = false;
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }
}
