/*
 * Homing missile fired by a tiny ship. It kicks forward, then after 0.3 s flies at a fixed speed
 * while steering toward a random enemy from LevelManager's list. It steers for timeHoming seconds
 * and flies straight for as long again. Then it shuts down through Disable, which hides it, turns
 * off its collider and returns it to the pool half a second later. A hit on an "enemy" also deals
 * the tiny ship's per-bullet damage and goes through Disable.
 */
using VELDANIA.Ship.TinyShip;
using System.Collections;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(CircleCollider2D))]
    public class BulletTiny2 : MonoBehaviour
    {
        private Transform m_transform;
        private Transform target;
        private Rigidbody2D m_rigid;
        private SpriteRenderer m_renderer;
        private CircleCollider2D m_collider;
        private TrailRenderer m_trail;
        private float rotatingSpeed = 1000.0f;
        private float timeHoming = 0.8f;
        private float speed = 10.0f;

        private void Awake()
        {
            m_transform = transform;
            m_rigid = GetComponent<Rigidbody2D>();
            m_renderer = GetComponent<SpriteRenderer>();
            m_collider = GetComponent<CircleCollider2D>();
            m_trail = GetComponent<TrailRenderer>();
        }

        void OnEnable()
        {
            // Every value reset here was changed by the previous flight: the target was set,
            // rotatingSpeed zeroed and speed zeroed by Disable.
            target = null;
            rotatingSpeed = 3000;
            speed = 10;
            m_renderer.enabled = true;
            m_collider.enabled = true;
            // Disable put the body to sleep, so it must be woken before the impulse.
            m_rigid.WakeUp();
            StartCoroutine(AddForce());
        }

        void OnDisable()
        {
            m_trail.Clear();
            m_trail.enabled = false;
            StopAllCoroutines();
        }

        IEnumerator AddForce()
        {
            // Initial impulse of 3 along the facing, with the trail still off until the 0.3 s wait
            // ends.
            m_rigid.AddForce(m_transform.up * 3.0f, ForceMode2D.Impulse);
            yield return new WaitForSeconds(0.3f);
            m_trail.enabled = true;
            float t = 0.0f;
            while (true)
            {
                // Velocity is overwritten each frame along the current facing, so the angular
                // velocity below bends the path.
                m_rigid.velocity = transform.up * speed;
                t += Time.deltaTime;
                if (target != null && target.gameObject.activeSelf)
                {
                    if (t < timeHoming)
                    {
                        // Points from the target to the missile. The cross product's z is 0 when
                        // the nose points straight at the target and ±1 at right angles, so the
                        // turn rate peaks at 3000 / 2 = 1500 degrees per second.
                        Vector2 vdirection = m_transform.position - target.position;
                        vdirection.Normalize();
                        float rotatevalue = Vector3.Cross(vdirection, m_transform.up).z / 2;
                        m_rigid.angularVelocity = rotatingSpeed * rotatevalue;
                    }
                    else if (t < 2 * timeHoming)
                    {
                        // After the homing window, rotation stops and the missile flies straight
                        // until 2 × 0.8 = 1.6 s have passed.
                        rotatingSpeed = 0.0f;
                        m_rigid.angularVelocity = rotatingSpeed;
                    }
                    else
                    {
                        StartCoroutine(Disable());
                        yield break;
                    }
                }
                else
                {
                    if (LevelManager.instance.listEnemy.Count > 0)
                    {
                        // A new random enemy is picked on any frame without a live target, while t
                        // keeps counting from launch.
                        target = LevelManager.instance.listEnemy[Random.Range(0, LevelManager.instance.listEnemy.Count)];
                    }
                    else
                    {
                        target = null;
                        // With no enemies at all, the missile flies unguided until t passes
                        // timeHoming and then shuts down.
                        if (t > timeHoming)
                        {
                            StartCoroutine(Disable());
                            yield break;
                        }

                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Stops, hides and un-collides the missile at once, but keeps the object alive for 0.5 s
        /// before returning it to the pool.
        /// </summary>
        IEnumerator Disable()
        {
            speed = 0;
            m_rigid.Sleep();
            m_collider.enabled = false;
            m_renderer.enabled = false;
            yield return new WaitForSeconds(0.5f);
            SimplePool.Despawn(gameObject);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("enemy"))
            {
                GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
                // Damage is read from whichever tiny ship was enabled most recently at the moment
                // of the hit.
                other.GetComponent<HealthManager>().DecreaHealth(BaseTinyShip.instance.damage1Bullet);
                StartCoroutine(Disable());
            }
        }
    }
}
