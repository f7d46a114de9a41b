/*
 * Drives a pooled homing bullet. Each enable resets what the last flight changed and starts
 * AddForce, which kicks the bullet forward, then each frame sets velocity along its facing, steers
 * toward a random enemy from LevelManager for 0.8 s, flies straight for the next 0.8 s and then
 * shuts down. Disable, run on timeout or on hitting an enemy, hides and stills the bullet for 0.5
 * s before returning it to SimplePool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletTiny2 : MonoBehaviour
{
    Transform m_transform;
    Rigidbody2D m_rigid;
    SpriteRenderer m_renderer;
    CircleCollider2D m_collider;
    TrailRenderer m_trail;
    private float speed = 10f;

    float rotatingSpeed = 1000;
    Transform target = null;
    float timeHoming = 0.8f;
    int damage;

    void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_renderer = GetComponent<SpriteRenderer>();
        m_collider = GetComponent<CircleCollider2D>();
        m_trail = GetComponent<TrailRenderer>();
    }

    void OnEnable()
    {

        damage = GeneralData.BaseBulletDamageTinyShip2;
        target = null;
        // Speed and turn rate are restored here because Disable zeroes speed and the homing branch
        // zeroes rotatingSpeed.
        rotatingSpeed = 3000;
        speed = 10;
        m_renderer.enabled = true;
        m_collider.enabled = true;
        m_rigid.WakeUp();
        StartCoroutine(AddForce());
    }

    void OnDisable()
    {
        // Clearing and disabling the trail here keeps it off until AddForce re-enables it 0.3 s
        // into the next flight.
        m_trail.Clear();
        m_trail.enabled = false;
        StopAllCoroutines();
    }

    IEnumerator AddForce()
    {
        m_rigid.AddForce(m_transform.up * 3, ForceMode2D.Impulse);

        yield return new WaitForSeconds(0.3f);

        m_trail.enabled = true;

        float t = 0;
        while (true)
        {
            m_rigid.velocity = transform.up * speed;
            t += Time.deltaTime;
            if (target != null && target.gameObject.activeSelf)
            {
                if (t < timeHoming)
                {
                    Vector2 dir = (m_transform.position - target.position);
                    dir.Normalize();
                    // Z of Cross(bullet minus target, up), halved, gives turn direction and
                    // strength: bullet at (0,0) facing (0,1) with target at (1,1) gives dir
                    // (-0.707,-0.707), z -0.707, value -0.354, angular velocity about -1060
                    // degrees per second, clockwise toward the target.
                    float value = Vector3.Cross(dir, m_transform.up).z / 2;
                    m_rigid.angularVelocity = rotatingSpeed * value;
                }
                else if (t < 2 * timeHoming)
                {
                    rotatingSpeed = 0;
                    m_rigid.angularVelocity = rotatingSpeed;
                }
                else
                {
                    StartCoroutine(Disable());
                    yield break;
                }
            }
            else if (LevelManager.instance.listEnemy.Count > 0)
            {
                target = LevelManager.instance.listEnemy[UnityEngine.Random.Range(0, LevelManager.instance.listEnemy.Count)];
            }
            else
            {
                target = null;
                if (t > timeHoming)
                {
                    StartCoroutine(Disable());
                    yield break;
                }
            }
            yield return null;
        }
    }

    private IEnumerator Disable()
    {
        speed = 0;
        m_rigid.Sleep();
        m_collider.enabled = false;
        m_renderer.enabled = false;
        yield return new WaitForSeconds(0.5f);
        SimplePool.Despawn(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("enemy"))
        {
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            other.GetComponent<HealthManager>().DecreaHealth(damage);
            StartCoroutine(Disable());
        }
    }

}
