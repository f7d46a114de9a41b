/*
 * Runs a pooled straight-flying shot that stays harmless until ImperialWeaponController.delayForce
 * has passed, then launches along its up axis and damages the first enemy it touches. OnEnable
 * starts two coroutines: OnSpawn arms and launches the shot, while LifeTime despawns it
 * time2despawn seconds after enable, so the arming delay counts toward that time. A hit starts
 * OnDespawn, which freezes the body and shows the explosion for decayDeSpawn seconds before
 * despawning. OnDisable stops all coroutines and hides the muzzle and explosion so the next reuse
 * starts without them.
 */
using VELDANIA.Ship.Bullet;
using VELDANIA.Ship.MainShip;
using System.Collections;
using UnityEngine;

namespace VELDANIA.Api.MainShip.Bullet
{
    public class ImperialSpecialBullet : MonoBehaviour
    {
        public GameObject m_renderer;
        public GameObject m_muzzle;
        public GameObject m_explosion;

        private Transform m_transform;
        private Collider2D m_collider;
        private Rigidbody2D m_rigid;

        public float decayDeSpawn;
        public float time2despawn;
        public float speed;

        /// <summary>
        /// Blocks further hits once the first enemy has been damaged.
        /// </summary>
        bool isImpact;

        void Awake()
        {
            m_transform = transform;
            m_collider = GetComponent<Collider2D>();
            m_rigid = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            isImpact = false;
            StartCoroutine(OnSpawn());
            StartCoroutine(LifeTime());
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            m_muzzle.SetActive(false);
            m_explosion.SetActive(false);
        }

        IEnumerator OnSpawn()
        {
            // The shot is visible but cannot hit anything until the delay ends.
            m_collider.enabled = false;
            m_renderer.SetActive(true);
            yield return new WaitForSeconds(ImperialWeaponController.delayForce);
            m_muzzle.SetActive(true);
            m_collider.enabled = true;
            m_rigid.velocity = m_transform.up * speed;
        }
        IEnumerator OnDespawn()
        {
            m_renderer.SetActive(false);
            m_rigid.velocity = Vector3.zero;
            m_rigid.Sleep();
            m_collider.enabled = false;
            m_explosion.SetActive(true);
            yield return new WaitForSeconds(decayDeSpawn);
            SimplePool.Despawn(gameObject);
        }
        IEnumerator LifeTime()
        {
            yield return new WaitForSeconds(time2despawn);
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
                collision.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                CameraShake.instance.Shake(0.3f, 0.3f, 0.06f);
                StartCoroutine(OnDespawn());
            }
        }

        int getDamageBullet()
        {
            // Twice the ship's current base damage, read at the moment of the hit.
            return BaseMainShip.instance.baseDamageShip * 2;
        }
    }
}
