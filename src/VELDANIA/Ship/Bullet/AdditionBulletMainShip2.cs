/*
 * Extra main-ship bullet with a jittered lifetime: delay 2 with deltaDelay 0.5 gives 1.5 to 2.5 s
 * before it returns to the pool, with no impact effect.
 */
using System.Collections;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class AdditionBulletMainShip2 : BulletMainShip
    {
        public float deltaDelay;
        protected override IEnumerator ieLifeTime(float delaytime)
        {
            yield return new WaitForSeconds(delaytime + Random.Range(-deltaDelay, deltaDelay));
            SimplePool.Despawn(gameObject);
        }

    }
}
