/*
 * Pooled homing bullet. Each enable resets steering time to 1.5 s and takes its damage from config
 * slot 4, then it steers toward the player. After 3 s, or on hitting the player or support ship,
 * it shows its explosion, hides, and returns to the pool 0.3 s later. Child 0 is the explosion,
 * child 1 the trail and child 2 the visible body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletSupperSmallEnemy3 : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;

    private Transform m_transform;
    private GameObject m_explosion;
    private GameObject trailEnergy;
    private GameObject m_renderer;
    private Collider2D m_collider;

    /// <summary>
    /// Negative, so motion runs opposite to the up axis at 3.5 units per second.
    /// </summary>
    private float speed = -3.5f;
    private float timeHoming = 1.25f;
    private float rotateSpeed = 200f;

    void Awake()
    {
        m_transform = transform;
        m_explosion = m_transform.GetChild(0).gameObject;
        trailEnergy = m_transform.GetChild(1).gameObject;
        m_renderer = m_transform.GetChild(2).gameObject;

        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        timeHoming = 1.5f;

        BulletDamage = GameConfig.DamageBulletEnemy[4];

        StartCoroutine(LifeTime(3f));
        StartCoroutine(Homing());
    }

    void OnDisable()
    {
        m_explosion.SetActive(false);
        m_renderer.SetActive(true);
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
        // The explosion is shown here, so lifetime expiry explodes just as a hit does.
        m_explosion.SetActive(true);
        m_collider.enabled = false;
        m_renderer.SetActive(false);
        trailEnergy.SetActive(false);
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
       
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(this.gameObject);
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0f) {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
            point2Target.Normalize();

            // Turn rate is 200 times the sine of the angle between the direction to the player and
            // up.
            float value = Vector3.Cross(point2Target,transform.up).z;
            m_rigid.angularVelocity = rotateSpeed * value;
            m_rigid.velocity = m_transform.up * speed;

            timeHoming -= Time.deltaTime;
            yield return null;
        }
        // Once steering time is used up, turning stops and velocity is no longer refreshed.
        m_rigid.angularVelocity = 0f;
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player")) {
            // Stopping all coroutines cancels LifeTime, so the bullet is not torn down twice.
            StopAllCoroutines();
            StartCoroutine(disable());
            PlayerClient.instance.DecreaHealth(BulletDamage);
        } else if(_other.tag == "SupportShip") {
            StopAllCoroutines();
            StartCoroutine(disable());
            SupportShip.instance.DecreaHealth(BulletDamage);
        }        
    }
}
