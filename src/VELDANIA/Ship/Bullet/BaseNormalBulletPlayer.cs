/*
 * Pooled player bullet driven by its Rigidbody2D. Each enable resets it and launches it along its
 * up axis. It ends when time2despawn runs out or on its first enemy hit. Then it hides, stops,
 * shows its explosion for decay seconds and returns to the pool. Damage is the main ship's
 * damage1Bullet.
 */
using UnityEngine;
using System.Collections;
namespace VELDANIA.Ship.Bullet
{
    public class BaseNormalBulletPlayer : MonoBehaviour
    {
        [Header("_____Parameter______")]
        public float speed;
        public float time2despawn;
        public float decay;

        [Header("_____Input Renderer_____")]
        public GameObject _renderer;
        public GameObject _explosion;
        public TrailRenderer m_trail;

        private Transform _transform;
        private Collider2D _collider;
        private Rigidbody2D _rigid;
        public bool bShakeImpact;
        /// <summary>
        /// Reset in OnEnable, so each spawn can damage one enemy at most.
        /// </summary>
        bool isImpact = false;
        void Awake()
        {
            // Cached in Awake because OnEnable uses them on every spawn, including the first.
            _transform = transform;
            _rigid = GetComponent<Rigidbody2D>();
            _collider = GetComponent<Collider2D>();
        }

        void OnEnable()
        {
            isImpact = false;
            if (_renderer != null)
            {
                _renderer.SetActive(true);
            }
            _collider.enabled = true;
            _rigid.WakeUp();
            // Velocity is set once; with no other force it keeps this direction until stopped.
            _rigid.velocity = _transform.up * speed;
            StartCoroutine(ieLifeTime(time2despawn));
        }
        void OnDisable()
        {
            // Hiding the explosion and clearing the trail make the next spawn start without
            // leftovers from its previous position.
            _explosion.SetActive(false);
            if (m_trail != null)
            {
                m_trail.Clear();
            }
            StopAllCoroutines();
        }

        IEnumerator ieLifeTime(float _t)
        {
            yield return new WaitForSeconds(_t);
            yield return ieDisable();
        }

        IEnumerator ieDisable()
        {
            // The collider goes off first so nothing is hit during the decay wait.
            _collider.enabled = false;
            if (_renderer != null)
            {
                _renderer.SetActive(false);
            }
            _rigid.velocity = Vector3.zero;
            _rigid.Sleep();
            _explosion.SetActive(true);
            yield return new WaitForSeconds(decay);
            SimplePool.Despawn(gameObject);
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Only the first enemy contact of each spawn is handled.
            if (isImpact == true) return;
            if (collision.CompareTag("enemy"))
            {
                isImpact = true;
                collision.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
            
                if (bShakeImpact == true)
                {
                    // Shake only for bullets flagged bShakeImpact; the arguments are passed
                    // straight to CameraShake.
                    CameraShake.instance.Shake(0.3f, 0.3f, 0.2f);
                }
                StartCoroutine(ieDisable());
            }
        }
        int getDamageBullet()
        {
            return MainShip.BaseMainShip.instance.damage1Bullet;
        }
    }
}
