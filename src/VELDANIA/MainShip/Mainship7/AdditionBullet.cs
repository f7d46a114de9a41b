/*
 * Spawns a growing wave shot that damages every enemy it enters. On each enable it restarts a
 * scale tween from defScale to targetScale and fixes its damage from the ship's current base
 * damage.
 */
using VELDANIA.Ship.Bullet;
using VELDANIA.Ship.MainShip;
using DG.Tweening;
using UnityEngine;

namespace VELDANIA.MainShip.Mainship7
{
    public class AdditionBullet : BulletMainShip
    {

        [SerializeField]
        private Vector3 defScale = new Vector3(0.3f, 0.3f, 1f);
        [SerializeField]
        private Vector3 targetScale = new Vector3(1f, 1f, 1f);
        [SerializeField]
        private float speedScale = 2f;

        int damagebullet;

        #region SetParameter
        private void ScaleWaveBullet()
        {
            // Killing the tween left over from a previous use keeps two tweens from fighting over
            // the scale.
            transform.DOKill();
            transform.localScale = defScale;
            // SetSpeedBased makes speedScale a rate in units per second rather than a duration.
            transform.DOScale(targetScale, speedScale).SetSpeedBased();
        }
        #endregion
        protected override void OnEnable()
        {
            base.OnEnable();

            ScaleWaveBullet();

            // Rounds instead of truncating: base damage 10 with percentBaseDamage 0.66 gives 6.6,
            // so 7.
            damagebullet = Mathf.RoundToInt(BaseMainShip.instance.baseDamageShip * percentBaseDamage);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
        }
        /// <summary>
        /// The base handler is not called and there is no hit flag, so the bullet is not removed
        /// here and each enemy it enters takes damage.
        /// </summary>
        protected override void OnTriggerEnter2D(Collider2D collider2)
        {
            if (collider2.CompareTag("enemy"))
            {
                GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
                collider2.GetComponent<HealthManager>().DecreaHealth(damagebullet);
            }

        }
    }
}
