/*
 * Base behaviour for pooled ship projectiles. On each enable it picks speed and lifetime, fixed or
 * random, sets the Rigidbody2D velocity along its up axis and starts a timer that returns it to
 * SimplePool. Hitting an enemy-tagged trigger spawns a spark, applies the subclass's damage
 * through that object's HealthManager and despawns the projectile early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace VELDANIA.Ship.Bullet
{
    /// <summary>
    /// all lazer, bullet is liked this
    /// </summary>
    public abstract class BaseBulletShip : MonoBehaviour
    {
        protected Rigidbody2D rigidbody2d;
        public enum ParamType
        {
            Fixed = 0,
            Random
        }
        public float speed;
        public float minSpeed, maxSpeed;
        public float lifeTime;
        public float minLifeTime, maxLifeTime;

        public ParamType speedType;
        public ParamType lifeTimeType;


        protected abstract int getDamageBullet();
        protected virtual void Awake()
        {
            getAllComponent();
        }

        protected virtual void Start()
        {

        }
        protected virtual void OnEnable()
        {
            // These values are rolled in OnEnable rather than Start so every reuse from the pool
            // gets new ones. Unity's float Random.Range can return either bound.
            switch (speedType)
            {
                case ParamType.Fixed:
                    break;
                case ParamType.Random:
                    speed = Random.Range(minSpeed, maxSpeed);
                    break;
                default:
                    break;
            }
            switch (lifeTimeType)
            {
                case ParamType.Fixed:
                    break;
                case ParamType.Random:
                    lifeTime = Random.Range(minLifeTime, maxLifeTime);
                    break;
                default:
                    break;
            }
            startMove();
            StartCoroutine(ieLifeTime(lifeTime));
        }
        protected virtual void OnDisable()
        {
            // Stopping the old lifetime timer keeps a bullet despawned by a hit from being
            // despawned again by that timer after the pool reuses it.
            StopAllCoroutines();
        }
        protected virtual void getAllComponent()
        {
            rigidbody2d = GetComponent<Rigidbody2D>();
        }
        protected virtual void OnTriggerEnter2D(Collider2D collider2)
        {
            if (collider2.CompareTag("enemy"))
            {
                GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);

                // Every enemy-tagged collider must have a HealthManager, or GetComponent returns
                // null here.
                collider2.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                SimplePool.Despawn(gameObject);
            }
        }
        protected virtual IEnumerator ieLifeTime(float delaytime)
        {
            yield return new WaitForSeconds(delaytime);
            SimplePool.Despawn(this.gameObject);
        }
        protected virtual void startMove()
        {
            rigidbody2d.velocity = transform.up * speed;
        }
    }
}
