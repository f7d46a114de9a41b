/*
 * Drives a pooled homing projectile that picks a random visible target when enabled, steers toward
 * it for a limited time, then flies straight and removes itself. OnEnable derives the turn rate
 * and homing time from the vertical gap to the target and starts the AddForce coroutine, which
 * owns the flight loop and picks a new target when the current one goes inactive. A hit in
 * OnTriggerEnter2D and a timeout in the loop both end in the Disable coroutine, which hides the
 * projectile and hands it to SimplePool.Despawn after half a second. OnDisable stops every
 * coroutine and clears the trails so a reused instance starts fresh.
 */
using VELDANIA.Ship.MainShip;
using System.Collections;
using UnityEngine;
namespace VELDANIA.Api.MainShip.Bullet
{


    public class GlarsiusSpecialBullet : MonoBehaviour
    {
        private Transform m_transform;

        private Transform target;
        private Rigidbody2D m_rigid;
        private GameObject m_renderer;
        private Collider2D m_collider;
        private TrailRenderer[] m_trail;

        public GameObject m_explosion;

        private float rotatingSpeed = 500f;//for 2d is the  angle the projectile turns around in each update it turns
        /// <summary>
        /// Seconds of steering after the 0.3 second launch wait; the loop then flies straight for
        /// the same span again before disabling.
        /// </summary>
        private float timeHoming = 1;
        private float speed = 10f;
        /// <summary>
        /// Copied into speed on each enable and used as a divisor in timeHoming, so it must not be
        /// zero.
        /// </summary>
        public float baseSpeed = 18f;
        public float deltaRotateSpeed = 120f;

        /// <summary>
        /// Vertical distance to the chosen target, or the absolute own y when there is no target.
        /// </summary>
        private float tempY;
        /// <summary>
        /// Set on the first enemy hit so later trigger callbacks, which can arrive before Disable
        /// turns the collider off, deal no more damage.
        /// </summary>
        private bool isImpact;
        public bool isEnableTrailBefore = false;

        [Range(0, 5f)]
        public float paramDamage = 0.5f;
        public bool isShakeImpact = true;

        void Awake()
        {
            m_transform = transform;
            m_rigid = GetComponent<Rigidbody2D>();
            // The visual is expected as child 0; hiding it leaves the object active so the
            // explosion can still play.
            m_renderer = m_transform.GetChild(0).gameObject;
            m_collider = GetComponent<Collider2D>();
            m_trail = GetComponentsInChildren<TrailRenderer>();
        }
        void OnEnable()
        {
            isImpact = false;
            target = null;
            // Fallback when no target is visible: absolute y, for example -3 gives 3.
            tempY = m_transform.position.y >= 0 ? m_transform.position.y : -m_transform.position.y;
            if (BaseMainShip.instance.visibleTargets.Count > 0)
            {
                target = BaseMainShip.instance.visibleTargets[Random.Range(0, BaseMainShip.instance.visibleTargets.Count)];
                tempY = Mathf.Abs(m_transform.position.y - target.position.y);
            }
            // Closer targets turn faster: with deltaRotateSpeed 120 and tempY 4, (10 - 4) * 120 +
            // 600 = 1320; tempY 15 gives 0, and larger gaps give a negative rate.
            rotatingSpeed = (10f - tempY) * deltaRotateSpeed + 600f;
            // With tempY 4 and baseSpeed 18, 4 * 0.15 + 0.3 * (14 / 18) = 0.6 + 0.233, about 0.83
            // seconds of homing.
            timeHoming = tempY * 0.15f + 0.3f * (14f / baseSpeed);
            speed = baseSpeed;

            m_renderer.SetActive(true);
            m_collider.enabled = true;
            // Disable puts the body to sleep, so a pooled instance has to be woken before it can
            // move again.
            m_rigid.WakeUp();

            StartCoroutine(AddForce());
        }
        void OnDisable()
        {
            EnableOrDisableTrail(false);
            m_explosion.SetActive(false);
            StopAllCoroutines();
        }
        IEnumerator AddForce()
        {
            // This impulse only moves the projectile during the 0.3 second wait; from then on the
            // loop sets velocity directly every frame.
            m_rigid.AddForce(m_transform.up * 5f, ForceMode2D.Impulse);

            if (isEnableTrailBefore)
            {
                EnableOrDisableTrail(true);
            }

            yield return new WaitForSeconds(0.3f);

            if (!isEnableTrailBefore)
            {
                EnableOrDisableTrail(true);
            }


            var t = 0f;//time

            while (true)
            {
                // Because this runs every frame, the speed of 0 set by Disable also holds the
                // projectile still during its half-second despawn delay.
                m_rigid.velocity = transform.up * speed;

                t += Time.deltaTime;

                if (target != null && target.gameObject.activeSelf)
                {
                    if (t < timeHoming)
                    {
                        //find angle
                        Vector2 direction = m_transform.position - target.position;
                        direction.Normalize();
                        // Both vectors are unit length, so the cross product's z is the sine of
                        // the angle between them and rotateAmount stays within -0.5 to 0.5; it is
                        // zero when up points straight at the target, since direction points away
                        // from it.
                        float rotateAmount = Vector3.Cross(direction, m_transform.up).z / 2;

                        m_rigid.angularVelocity = rotatingSpeed * rotateAmount;
                    }
                    else if (t < 2f * timeHoming)
                    {
                        // Second phase: steering stops and the projectile flies straight until 2 *
                        // timeHoming.
                        rotatingSpeed = 0.0f; // stop homming
                        m_rigid.angularVelocity = rotatingSpeed;
                    }
                    else
                    {
                        // After twice the homing time the flight ends without a hit.
                        StartCoroutine(Disable());
                        yield break;
                    }
                }
                else //if target died, find another target
                {
                    // The list is refreshed before a new random target is drawn, so an inactive
                    // target is not simply chosen again.
                    BaseMainShip.instance.FindVisibleObjects();
                    if (BaseMainShip.instance.visibleTargets.Count > 0)
                    {
                        target = BaseMainShip.instance.visibleTargets[Random.Range(0, BaseMainShip.instance.visibleTargets.Count)];
                    }
                    else
                    {
                        target = null;
                        // With nothing to chase, the projectile keeps flying until the homing time
                        // has passed and then disables.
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
        IEnumerator Disable()
        {
            // Zeroing speed matters because the AddForce loop may still be running after a hit and
            // keeps setting velocity from it.
            speed = 0f;
            m_rigid.Sleep();
            m_collider.enabled = false;
            m_renderer.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            SimplePool.Despawn(gameObject);
        }
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (isImpact)
            {
                return;
            }

            if (collision.CompareTag("enemy"))
            {
                isImpact = true;
                m_explosion.SetActive(true);
                // The enemy collider is expected to carry a HealthManager.
                collision.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());

                if (isShakeImpact)
                {
                    CameraShake.instance.Shake(0.2f, 0.2f, 0.2f);
                }
                 StartCoroutine(Disable());
            }
        }
        /// <summary>
        /// Turning trails off also clears their points, so a pooled projectile does not draw a
        /// streak from its previous position when reused.
        /// </summary>
        void EnableOrDisableTrail(bool value)
        {
            if (m_trail.Length > 0)
            {
                for (var i = 0; i < m_trail.Length; i++)
                {
                    m_trail[i].enabled = value;
                    if (!value)
                    {
                        m_trail[i].Clear();
                    }
                }
            }
        }
        int getDamageBullet()
        {
            // Truncates toward zero: base damage 25 with paramDamage 0.5 gives 12.5, which becomes
            // 12.
            return (int)(BaseMainShip.instance.baseDamageShip * paramDamage);
        }
    }
}
