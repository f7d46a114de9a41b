/*
 * Tiny ship that, after delayReady, fires bursts from two fire points until disabled. Each burst
 * is two pairs of bullets 0.1–0.2 s apart followed by a 0.5 s pause. Per-bullet damage is a
 * quarter of base damage.
 */
using UnityEngine;
using System.Collections;
namespace VELDANIA.Ship.TinyShip
{
    public class TinyShip2 : BaseTinyShip
    {
        public GameObject bullet;
        public Transform[] FirePoints;

        private float fireRate = 0.5f;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Example: base damage 200 gives 50 per bullet.
            damage1Bullet = baseDamageShip / 4;
            StartCoroutine(threadShoot());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
        }

        IEnumerator threadShoot()
        {
            WaitForSeconds delay = new WaitForSeconds(fireRate);
            yield return new WaitForSeconds(StaticVariable.delayReady);            
            while (true)
            {
                    for (int i = 0; i < 2; i++)
                    {
                        // Spawned with identity rotation, so the bullets ignore the fire points'
                        // rotation.
                        SimplePool.Spawn(bullet, FirePoints[0].position, Quaternion.identity);
                        SimplePool.Spawn(bullet, FirePoints[1].position, Quaternion.identity);
                        yield return new WaitForSeconds(Random.Range(0.1f, 0.2f)); ;
                    }
                yield return delay;
            }
        }

    }
}
