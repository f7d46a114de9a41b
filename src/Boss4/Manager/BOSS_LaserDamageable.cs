/*
 * Damages the player or support ship touching this laser trigger: 1000 when the collider enters,
 * and 1000 again on each frame whose Time.frameCount is a multiple of three while it stays inside.
 */
using UnityEngine;

namespace Boss4.Manager
{
    public class BOSS_LaserDamageable : DamageBulletEnemy
    {
        void Awake()
        {
            // BulletDamage comes from the DamageBulletEnemy base and is fixed here, so both
            // trigger handlers deal 1000.
            BulletDamage = 1000;
        }

        private void DisableParrent() => this.transform.parent.gameObject.SetActive(false);

        private void OnTriggerEnter2D(Collider2D _other)
        {
            if (_other.CompareTag("Player"))
            {
                PlayerClient.instance.DecreaHealth(BulletDamage);
            }
            else if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(BulletDamage);
            }
        }

        private void OnTriggerStay2D(Collider2D _other)
        {
            // At 60 frames per second this gives about 20 hits a second.
            if (Time.frameCount % 3 == 0)
            {
                if (_other.tag == "Player")
                {
                    PlayerClient.instance.DecreaHealth(BulletDamage);
                }
                else if (_other.tag == "SupportShip")
                {
                    SupportShip.instance.DecreaHealth(BulletDamage);
                }
            }
        }
    }
}
