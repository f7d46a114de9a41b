/*
 * Bullet that pops in. Its scale resets to zero on enable, and Update grows it toward one at 20
 * units per second, reaching full size in about 0.09 s (√3 / 20).
 */
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class BulletMainShip2 : BulletMainShip
    {
        float scaleSpeed = 20;

        protected override void OnEnable()
        {
            base.OnEnable();
            transform.localScale = Vector3.zero;
        }

        void Update()
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, scaleSpeed * Time.deltaTime);
        }
    }
}
