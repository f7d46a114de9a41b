/*
 * Ship that waits StaticVariable.delayReady, then spawns one projectile from each of the first two
 * fire points every second until it is disabled or StopFire is called.
 */
using UnityEngine;
using System.Collections;

namespace VELDANIA.Ship.TinyShip
{
    public class TinyShip4Controller : BaseTinyShip
    {
        public Transform[] FirePoints;

        public ParticleSystem[] MuzzleFlashs;

        public GameObject prefab_projectile;
        private float limitAngleShot;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Disabling stops the loop, so each enable restarts it from the ready delay.
            StartCoroutine(OnFire());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
        }

        private IEnumerator OnFire()
        {
            WaitForSeconds wait4fire = new WaitForSeconds(1f);
            WaitForSeconds delayShot = new WaitForSeconds(0.3f);
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                // This needs at least two entries in FirePoints; any further entries are not used.
                SimplePool.Spawn(prefab_projectile, FirePoints[0].position, Quaternion.identity);

                SimplePool.Spawn(prefab_projectile, FirePoints[1].position, Quaternion.identity); 

                yield return wait4fire;
            }
        }

        public void StopFire()
        {
            StopAllCoroutines();
        }
    }
}
