/*
 * Tiny-ship bullet whose damage per hit comes from the most recently enabled tiny ship.
 */
using VELDANIA.Ship.TinyShip;

namespace VELDANIA.Ship.Bullet
{
    public class BaseBulletTinyShip : BaseBulletShip
    {
        protected override int getDamageBullet()
        {
            return BaseTinyShip.instance.damage1Bullet;
        }
    }
}
