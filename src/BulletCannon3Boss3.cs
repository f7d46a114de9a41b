/*
 * Pooled homing bullet. Each enable resets its steering time and damage, and it steers toward the
 * player for 1.5 s while moving. After 3 s, or on hitting the player or support ship, it hides,
 * waits a second and returns to the pool. OnDisable restores what disable() turned off, ready for
 * the next spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletCannon3Boss3 : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;

    private Transform m_transform;
    private GameObject m_explosion;
    private GameObject trailEnergy;
    public SpriteRenderer m_renderer;
    private Collider2D m_collider;

    /// <summary>
    /// Negative, so the bullet travels opposite to its up axis.
    /// </summary>
    private float speed = -4.5f;
    private float timeHoming = 0.45f;
    private float rotateSpeed = 200f;


    void Awake()
    {
        m_transform = transform;
        m_explosion = m_transform.GetChild(0).gameObject;
        trailEnergy = m_transform.GetChild(1).gameObject;

        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // Overrides the field's initial value on every spawn.
        timeHoming = 1.5f;

        BulletDamage = GameConfig.DamageBulletEnemy[2];

        StartCoroutine(LifeTime(3f));
        StartCoroutine(Homing());
    }

    void OnDisable()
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
        // Runs disable() inline, so lifetime expiry and hits share the same teardown.
        yield return disable();
    }

    IEnumerator disable()
    {
        m_collider.enabled = false;
        m_renderer.enabled = false;
        trailEnergy.SetActive(false);
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
       
        // The one-second wait gives the explosion child, enabled on a hit, time to play before
        // despawning.
        yield return new WaitForSeconds(1f);
        SimplePool.Despawn(this.gameObject);
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0f) {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
            point2Target.Normalize();

            // The z of the cross product is the sine of the angle between the direction to the
            // player and up. Turning is therefore fastest at right angles and stops when the two
            // are parallel.
            float value = Vector3.Cross(point2Target,transform.up).z;
            m_rigid.angularVelocity = rotateSpeed * value;
            m_rigid.velocity = m_transform.up * speed;

            timeHoming -= Time.deltaTime;
            yield return null;
        }
        m_rigid.angularVelocity = 0f;
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player")) {
            // Stops LifeTime and Homing so that a second teardown cannot start while this one
            // runs.
            StopAllCoroutines();
            m_explosion.SetActive(true);
            CameraShake.instance.Shake(0.3f,0.2f,0.2f);
            StartCoroutine(disable());
            PlayerClient.instance.DecreaHealth(BulletDamage);
        } else if(_other.tag == "SupportShip") {
            StopAllCoroutines();
            m_explosion.SetActive(true);
            CameraShake.instance.Shake(0.3f,0.2f,0.2f);
            StartCoroutine(disable());
            SupportShip.instance.DecreaHealth(BulletDamage);
        }        
    }
}
