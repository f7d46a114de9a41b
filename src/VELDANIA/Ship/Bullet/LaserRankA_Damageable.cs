/*
 * Deals trigger damage to colliders tagged "enemy", once on entry and then on every even-numbered
 * frame while they overlap. Each hit is worth the ship's base damage scaled by paramDamage.
 */
using VELDANIA.Ship.MainShip;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class LaserRankA_Damageable : MonoBehaviour
    {
        [Range(1, 10)]
        public float paramDamage = 1f;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("enemy"))
            {
                collision.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
            }
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.CompareTag("enemy"))
            {
                if (Time.frameCount % 2 == 0)
                    collision.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
            }
        }

        /// <summary>
        /// The result is truncated to an int, so a base of 10 times a paramDamage of 1.55 gives 15.
        /// </summary>
        private int getDamageBullet()
        {
            return (int)(BaseMainShip.instance.baseDamageShip * paramDamage);
        }



    }
}
