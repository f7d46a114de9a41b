/*
 * Tiny-ship bullet that also clears its trail on reuse, so no streak is drawn from its previous
 * pooled position.
 */
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class BulletTiny1 : BaseBulletTinyShip
    {
        [SerializeField]
        private TrailRenderer _trail;

        protected override void OnEnable()
        {
            base.OnEnable();
            _trail.Clear();
        }

    }
}
