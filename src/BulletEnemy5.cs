/*
 * Drives a pooled enemy projectile that homes on the player for its first 1.5 seconds, then flies
 * straight until it hits the player or support ship or its 3 second life ends. OnEnable resets the
 * homing timer and damage and starts LifeTime and Homing together. A hit and the timeout both end
 * in disable, which shows the explosion, hides the bullet and despawns it 0.3 seconds later.
 * OnDisable then restores the renderer, collider and trail so the pooled object is ready for its
 * next spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletEnemy5 : DamageBulletEnemy
{
    private float speed = -2.5f;
    private Rigidbody2D m_rigid;
    private Transform m_transform;
    /// <summary>
    /// Child 0 must be the explosion and child 1 the trail, as Awake fetches them by index.
    /// </summary>
    private GameObject m_explosion, trailEnergy;
    private SpriteRenderer m_renderer;
    private Collider2D m_collider;
    private float timeHoming = 1.5f, rotateSpeed = 150;
    private void Awake()
    {
        m_transform = transform;
        m_explosion = m_transform.GetChild(0).gameObject;
        trailEnergy = m_transform.GetChild(1).gameObject;
        m_renderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }
    private void OnEnable()
    {
        timeHoming = 1.5f;
        BulletDamage = GameConfig.DamageBulletEnemy[4];
        StartCoroutine(LifeTime(3.0f));
        StartCoroutine(Homing());
    }

    private void OnDisable()
    {
        m_explosion.SetActive(false);
        m_renderer.enabled = true;
        m_collider.enabled = true;
        trailEnergy.SetActive(true);
        m_rigid.WakeUp();
    }
    IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);
        yield return disable();
    }

    IEnumerator disable()
    {
        m_explosion.SetActive(true);
        m_collider.enabled = false;
        m_renderer.enabled = false;
        trailEnergy.SetActive(false);
        m_rigid.velocity = Vector2.zero;
        m_rigid.Sleep();
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0)
        {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
            point2Target.Normalize();
            // The z of the cross product gives the signed turn amount. For target direction (1,0)
            // against up (0,1) it is 1*1 - 0*0 = 1, so angular velocity is 150; aligned vectors
            // give 0 and no turn.
            float value = Vector3.Cross(point2Target, transform.up).z;
            m_rigid.angularVelocity = rotateSpeed * value;
            m_rigid.velocity = m_transform.up * speed;
            timeHoming -= Time.deltaTime;
            yield return null;
        }
        m_rigid.angularVelocity = 0;

    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            // Stopping LifeTime first keeps the timeout from starting disable a second time.
            StopAllCoroutines();
            StartCoroutine(disable());
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                StopAllCoroutines();
                StartCoroutine(disable());
                SupportShip.instance.DecreaHealth(BulletDamage);
            }
        }
    }
}
