/*
 * Main-ship bullet that takes its damage from the ship. A positive percentBaseDamage scales
 * baseDamageShip; otherwise the flat damage1Bullet is used. With an impact effect assigned, it
 * handles hits itself.
 */
using VELDANIA.Ship.MainShip;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class BulletMainShip : BaseBulletShip
    {
        public float percentBaseDamage;
        public GameObject effectExplosion;
        protected override int getDamageBullet()
        {
			if(percentBaseDamage > 0){
				// 1000 × 0.35 → 350, rounded to the nearest integer.
				return Mathf.RoundToInt(BaseMainShip.instance.baseDamageShip * percentBaseDamage);
			}	


            return MainShip.BaseMainShip.instance.damage1Bullet;
        }

        protected override void OnTriggerEnter2D(Collider2D collider2)
        {
            if (effectExplosion == null)
            {
                base.OnTriggerEnter2D(collider2);
            }
            else
            {
                // Spawns the effect, damages whatever it touched and despawns, with no tag check
                // on this path.
                SimplePool.Spawn(effectExplosion, transform.position, Quaternion.identity);
                collider2.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                SimplePool.Despawn(gameObject);
            }
        }
    }
}
