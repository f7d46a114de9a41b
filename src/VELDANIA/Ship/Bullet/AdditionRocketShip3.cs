/*
 * Rocket that tweens straight up to a height near the top of the screen, or bursts early on
 * hitting an enemy. Either way it scatters mini bullets in a ring, spawns an explosion and returns
 * to the pool.
 */
using DG.Tweening;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class AdditionRocketShip3 : BulletMainShip
    {
        float targetPosY;
        public GameObject miniBulletPrefab;
        public int maxMiniBulletSpawn ;
        protected override void OnEnable()
        {
            base.OnEnable();
            targetPosY = GeneralData.ScreenRangeY + Random.Range(-2.5f, -2f);
            // When the rocket is already within 2 units of the chosen height, it aims 3 units
            // above its spawn point instead, so the tween always travels upward.
            if (transform.position.y + 2f > targetPosY)
            {
                targetPosY = transform.position.y + 3;
            }
            // SetSpeedBased makes speed units per second rather than a duration.
            transform.DOMoveY(targetPosY, speed).SetSpeedBased().OnComplete(SpawnMiniBullet);	
        }
        protected override void OnTriggerEnter2D(Collider2D collider2)
        {
            if (collider2.CompareTag("enemy"))
            {
                if (collider2.GetComponent<HealthManager>() != null)
                {
                    collider2.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                }

                SpawnMiniBullet();
            }
        }

        void SpawnMiniBullet()
        {
            // Evenly spaced ring: 8 bullets are 45° apart, at 0°, 45° … 315°. At zero the loop
            // does not run and only the explosion spawns.
            var angleOnePiece = 360f / maxMiniBulletSpawn;
                //spawn mini bullet
            for (int i = 0; i < maxMiniBulletSpawn; i++)
            {
                SimplePool.Spawn(miniBulletPrefab, transform.position, Quaternion.Euler(0, 0, angleOnePiece * i));
            }
            SimplePool.Spawn(effectExplosion, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }

        /// <summary>
        /// Overridden with an empty body; in this class the rocket is moved by the DOMoveY tween.
        /// </summary>
        protected override void startMove()
        {

        }
        protected override void OnDisable() {
            base.OnDisable();
            // Kills the tween so a pooled rocket cannot reach OnComplete and burst again after
            // despawn.
            transform.DOKill();
        }
    }
}
