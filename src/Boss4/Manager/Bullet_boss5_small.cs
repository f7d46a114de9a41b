/*
 * Pooled enemy bullet that flies in two legs. On enable it gets an impulse along -up under linear
 * drag. After lifeTime it turns so that -up points at the player, fires a second impulse with no
 * drag, and after another lifeTime hides and despawns. Hitting the player or a support ship deals
 * BulletDamage and starts the same despawn.
 */
using UnityEngine;
using System.Collections;

namespace Boss4.Manager
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(CircleCollider2D))]
    public class Bullet_boss5_small : DamageBulletEnemy
    {
        /// <summary>
        /// Private variables
        /// </summary>

        private Rigidbody2D _rigid;
        private CircleCollider2D _collider;
        /// <summary>
        /// Public variables
        /// </summary>
        public GameObject _renderer;
        public ParticleSystem _spark;

        public float forcePower;
        public float linearDrag;
        /// <summary>
        /// Used for both legs, so a bullet that hits nothing lives about 2 × lifeTime plus 0.3 s.
        /// </summary>
        public float lifeTime;//thoi gian de dan bay theo huong ban dau va thoi gian de cho dan thu 2 xuat hien

        private Transform m_transform;
        private Transform tf_player;

        void Awake()
        {
            _rigid = GetComponent<Rigidbody2D>();
            _collider = GetComponent<CircleCollider2D>();
            m_transform = transform;
            // Cached once per instance; detectTarget fetches it again if it has become null.
            tf_player = PlayerClient.instance.transform;
        }

        void OnEnable()
        {
            // Damage is read from config on every spawn.
            BulletDamage = GameConfig.DamageBulletEnemy[4];
            _collider.enabled = true;
            _renderer.SetActive(true);
            StartCoroutine(Trajectory());
        }

        void OnDisable()
        {
            // Stops the trajectory so a despawned bullet doesn't resume its timed steps.
            StopAllCoroutines();
            _rigid.Sleep();
        }

        IEnumerator Trajectory()
        {
            _rigid.WakeUp();
            _rigid.drag = linearDrag;
            _rigid.AddForce(-forcePower*transform.up, ForceMode2D.Impulse);
            yield return new WaitForSeconds(lifeTime);//Time even bullet tracks player

            detectTarget();
            _spark.Play();
            // Drag is cleared so the second leg keeps its speed instead of slowing down.
            _rigid.Sleep();
            _rigid.drag = 0;
            _rigid.WakeUp();
            _rigid.AddForce(-forcePower * transform.up, ForceMode2D.Impulse);
            yield return new WaitForSeconds(lifeTime);
            yield return DisableObject();
        }

       /// <summary>
       /// The collider is disabled at once so there is no second hit, and the 0.3 s wait lets the
       /// spark play before the bullet returns to the pool.
       /// </summary>
       IEnumerator DisableObject()
        {
            _renderer.SetActive(false);
            _spark.Play();
            _rigid.Sleep();
            _collider.enabled = false;
            yield return new WaitForSeconds(0.3f);
            SimplePool.Despawn(gameObject);
        }

        void OnTriggerEnter2D(Collider2D _other)
        {
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(BulletDamage);
                StartCoroutine(DisableObject());

            }//SupportShip
            else if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(BulletDamage);
                StartCoroutine(DisableObject());
            }
        }

        void detectTarget()
        {
            if (tf_player == null)
            {
                tf_player = PlayerClient.instance.transform;
            }

            Vector3 dir = m_transform.position - tf_player.position;
            dir.Normalize();
            // Example: bullet at (0, 5) and player at (0, 0) give dir (0, 1), atan2 of 90° and z
            // of 0, so up is (0, 1) and the -up impulse heads straight at the player.
            Vector3 newDirection = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI - 90f);
            m_transform.rotation = Quaternion.Euler(newDirection);
        }
    }
}
