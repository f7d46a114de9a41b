/*
 * Wobbling missile. On enable it gets an impulse, waits 0.3 s, then for one second holds its speed
 * along its up axis while steering toward a target point re-picked every fifth frame. When that
 * second ends or it hits an enemy, it hides its head and disables its collider. It despawns 0.5 s
 * later.
 */
using System.Collections;
using VELDANIA.Common.Utils;
using DG.Tweening;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class BulletMainShip3 : BulletMainShip
    {
        [SerializeField] float rotateSpeed;
        GameObject headBullet;
        Collider2D m_collider2d;
        float timeFollow = 1;
        TrailRenderer m_trail;
        [SerializeField] float amplitude = 3;
        float timeDelayDisable = 0.5f;

        protected override void getAllComponent()
        {
            base.getAllComponent();
            // Expects child objects named "head" and "tail", the tail carrying a TrailRenderer.
            headBullet = transform.GetTransformRecursive("head").gameObject;
            m_collider2d = GetComponent<Collider2D>();
            m_trail = transform.GetTransformRecursive("tail").GetComponent<TrailRenderer>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The body was put to sleep by ieDelayDisable on the previous use, so it is woken
            // before forces are applied.
            rigidbody2d.WakeUp();
            headBullet.SetActive(true);
            m_collider2d.enabled = true;
            StartCoroutine(AddForce());
        }

        protected override void OnDisable()
        {
            // Clearing and disabling the trail keeps the next spawn from drawing a line from this
            // bullet's last position. AddForce turns it back on 0.3 s after launch.
            m_trail.Clear();
            m_trail.enabled = false;
            base.OnDisable();
        }

        protected override void OnTriggerEnter2D(Collider2D collider2)
        {
            if (collider2.CompareTag("enemy"))
            {
                GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
                collider2.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                // StartCoroutine fails on an inactive object, so a bullet already despawned during
                // the damage call stops here.
                if (!gameObject.activeSelf) return;
                StartCoroutine(ieDelayDisable());
            }
        }

        IEnumerator AddForce()
        {
            rigidbody2d.AddForce(transform.up * 4.5f, ForceMode2D.Impulse);
            yield return new WaitForSeconds(0.3f);
            m_trail.enabled = true;
            float t = 0;
            Vector3 defaultPos = transform.position;
            Vector3 vectorTarget = transform.position;
            do
            {
                rigidbody2d.velocity = transform.up * speed;
                // t only starts counting after the 0.3 s wait, so steering lasts timeFollow
                // seconds beyond it.
                t += Time.deltaTime;

                if (t < timeFollow)
                {
                    if (Time.frameCount % 5 == 0)
                    {                        
                        var currentPos = transform.position.x;
                        var xposrandom = Random.Range(currentPos - amplitude,currentPos+amplitude);
                        var targetpos = currentPos + xposrandom;

                        // A pick outside defaultPos.x ± amplitude is shifted by 2 × amplitude back
                        // toward the launch column.
                        if (targetpos > defaultPos.x + amplitude)
                        {
                            targetpos -= amplitude*2;
                        }else if(targetpos < defaultPos.x - amplitude)
                        {
                            targetpos += amplitude*2;
                        }
                        // The target sits 2 × amplitude (6 with the default) above the current
                        // height.
                        vectorTarget = new Vector3(targetpos, transform.position.y + amplitude*2 , transform.position.z);
                    }
                    Vector2 dirToTarget = (transform.position - vectorTarget);
                    dirToTarget.Normalize();
                    // The sign of the cross product's z picks the turn direction and its size
                    // scales the spin. rotateSpeed turns it into angular velocity.
                    float rotateAmount = Vector3.Cross(dirToTarget, transform.up).z;
                    rigidbody2d.angularVelocity = rotateSpeed * rotateAmount;
                }
                else
                {
                    StartCoroutine(ieDelayDisable());
                    yield break;
                }
                yield return null;
            } while (true);
        }

        IEnumerator ieDelayDisable()
        {
            headBullet.SetActive(false);
            m_collider2d.enabled = false;
            rigidbody2d.Sleep();
            // The trail stays enabled during this wait while the head and collider are already
            // off.
            yield return new WaitForSeconds(timeDelayDisable);
            SimplePool.Despawn(gameObject);
        }

        protected override void startMove()
        {

        }
    }
}
