/*
 * Drives ship 1's guns as coroutines supplied to BaseShipWeapon. After a start delay, the normal
 * loop reads StaticVariable.StatusUpgrade on every volley and dispatches to one of six patterns,
 * so an upgrade changes the next volley without restarting anything. The super loop fires a fixed
 * ten-bullet fan until StaticVariable.Is_Super clears and then hands back to normal fire, while a
 * separate loop fires side bullets every 2.1 s. UpgradeWeapon sets per-bullet damage to match each
 * level's bullet count. The patterns index firePoints and muzzleSpawn in parallel, and levels 4
 * and 5 and the super reach index 7 of both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.Core;

namespace VELDANIA.Ship.MainShip
{
    /// <summary>
    /// ship 1 - ship default
    /// </summary>
    public class WeaponMainShip1 : BaseShipWeapon
    {
        /// <summary>
        /// Fired only by ieSkillRankB, which spawns it from the pool in the same six-point fan
        /// every cycle.
        /// </summary>
        public GameObject AdditionBulletPrefab;

        /// <summary>
        /// Holds the ParticleSystem of each spawnEffects entry in the same order, so muzzleSpawn[i]
        /// flashes for the bullet leaving firePoints[i].
        /// </summary>
        private List<ParticleSystem> muzzleSpawn;

        /// <summary>
        /// Seconds between ieSkillRankB fans.
        /// </summary>
        private float firerateAdditionWeapon = 2.1f;

        protected override void Awake()
        {
            base.Awake();
            // Called after base.Awake; muzzleSpawn must exist before any fire pattern runs,
            // because every pattern plays its entries by index.
            getAllComponents();
        }

        protected override void Start()
        {
            base.Start();
            // Set after base.Start; ieWeaponFire rereads baseFireRate on every wait, so this 0.15
            // s interval applies from the next volley whatever base.Start set.
            baseFireRate = 0.15f;
        }

        protected override void getAllComponents()
        {
            // The list is rebuilt from scratch, so calling this again does not duplicate entries.
            muzzleSpawn = new List<ParticleSystem>();

            for (int i = 0; i < spawnEffects.Count; i++)
            {
                muzzleSpawn.Add(spawnEffects[i].GetComponent<ParticleSystem>());
            }
        }

        protected override IEnumerator ieWeaponFire()
        {
            // Waits StaticVariable.delayReady once, then fires one volley every baseFireRate
            // seconds until the coroutine is stopped.
            yield return new WaitForSeconds(StaticVariable.delayReady);

            while (true)
            {
                // The level is read fresh on each volley rather than captured, so UpgradeWeapon
                // calls take effect on the next shot.
                Shoot(StaticVariable.StatusUpgrade);
                yield return new WaitForSeconds(this.baseFireRate);
            }
        }

        private void Shoot(int currentUpgrade)
        {
            SoundController.instance.playShot();
            // Levels outside 0 to 5 match no case: the shot sound still plays, but no bullet
            // spawns.
            switch (currentUpgrade)
            {
                case 0:
                    NoUpgrade();
                    break;
                case 1:
                    Upgrade1();
                    break;
                case 2:
                    Upgrade2();
                    break;
                case 3:
                    Upgrade3();
                    break;
                case 4:
                    Upgrade4();
                    break;
                case 5:
                    Upgrade5();
                    break;
            }
        }


        protected override IEnumerator ieWeaponSuper()
        {
            // Cached once so each 0.09 s step does not allocate a new WaitForSeconds.
            WaitForSeconds delay = new WaitForSeconds(0.09f);
            // Is_Super is checked before each volley; if it is already false, no bullets fire and
            // control goes straight back to normal fire.
            while (StaticVariable.Is_Super)
            {
                SoundController.instance.playShot();
                // Each step fires ten baseBulletPrefabs[1] bullets in mirrored pairs at 1, 3, 6
                // and 9 degrees from firePoints 0 to 7, with the even point taking the positive
                // angle.
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 1f));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, -1f));

                muzzleSpawn[0].Play();
                muzzleSpawn[1].Play();

                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, Quaternion.Euler(0, 0, 3f));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, Quaternion.Euler(0, 0, -3f));

                muzzleSpawn[2].Play();
                muzzleSpawn[3].Play();

                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[4].position, Quaternion.Euler(0, 0, 6f));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[5].position, Quaternion.Euler(0, 0, -6f));

                muzzleSpawn[4].Play();
                muzzleSpawn[5].Play();

                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[6].position, Quaternion.Euler(0, 0, 9f));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[7].position, Quaternion.Euler(0, 0, -9f));

                muzzleSpawn[6].Play();
                muzzleSpawn[7].Play();

                // A fifth pair at 14 degrees reuses firePoints 6 and 7 without a second muzzle
                // flash.
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[6].position, Quaternion.Euler(0, 0, 14f));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[7].position, Quaternion.Euler(0, 0, -14f));

                yield return delay;
            }					

			// Once the flag clears, the super is ended through the base class and the normal
			// volley loop is restarted.
			base.StopSuper();
			base.StartFire();
		}
		
		protected override IEnumerator ieSkillRankB()
        {
            // After the same start delay as normal fire, each cycle fires six AdditionBulletPrefab
            // bullets at 3, 9 and 15 degrees, with points 0, 2 and 4 taking the negative angle.
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                SimplePool.Spawn(AdditionBulletPrefab, firePoints[0].position, Quaternion.Euler(0, 0, -3f));
                SimplePool.Spawn(AdditionBulletPrefab, firePoints[1].position, Quaternion.Euler(0, 0, 3f));

                SimplePool.Spawn(AdditionBulletPrefab, firePoints[2].position, Quaternion.Euler(0, 0, -9f));
                SimplePool.Spawn(AdditionBulletPrefab, firePoints[3].position, Quaternion.Euler(0, 0, 9f));

                SimplePool.Spawn(AdditionBulletPrefab, firePoints[4].position, Quaternion.Euler(0, 0, -15f));
                SimplePool.Spawn(AdditionBulletPrefab, firePoints[5].position, Quaternion.Euler(0, 0, 15f));

                yield return new WaitForSeconds(firerateAdditionWeapon);
                Debug.Log("addition fire");
            }
        }
        
        public override void UpgradeWeapon(int currentUpgrade)
        {
            // The base call runs first, and then damage1Bullet is overwritten here.
            base.UpgradeWeapon(currentUpgrade);
            // Each divisor is one more than the number of bullets that level's volley spawns (4,
            // 4, 6, 6, 8, 8). For example, a baseDamageShip of 900 gives 180 at levels 0 and 1,
            // about 128 at levels 2 and 3, and 100 at levels 4 and 5. Other levels keep whatever
            // the base call left.
            switch (currentUpgrade)
            {
                case 0:
                    damage1Bullet = baseDamageShip / 5;
                    break;
                case 1:
                    damage1Bullet = baseDamageShip / 5;
                    break;
                case 2:
                    damage1Bullet = baseDamageShip / 7;
                    break;
                case 3:
                    damage1Bullet = baseDamageShip / 7;
                    break;
                case 4:
                    damage1Bullet = baseDamageShip / 9;
                    break;
                case 5:
                    damage1Bullet = baseDamageShip / 9;
                    break;
            }

        }

        /// <summary>
        /// Level 0 fires four baseBulletPrefabs[0] bullets: two straight from points 0 and 1, and
        /// two at plus and minus 1 degree from points 2 and 3.
        /// </summary>
        protected override void NoUpgrade()
        {

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();
        }

        /// <summary>
        /// The levels then alternate: odd levels move the next pair, working outward, to
        /// baseBulletPrefabs[1], and even levels add an outer pair one degree wider. Level 1 moves
        /// points 0 and 1.
        /// </summary>
        protected override void Upgrade1()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();
        }

        /// <summary>
        /// Level 2 adds points 4 and 5 at plus and minus 2 degrees.
        /// </summary>
        protected override void Upgrade2()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, Quaternion.Euler(0, 0, 2));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[5].position, Quaternion.Euler(0, 0, -2));

            muzzleSpawn[4].Play();
            muzzleSpawn[5].Play();
        }

        /// <summary>
        /// Level 3 moves points 2 and 3 to baseBulletPrefabs[1].
        /// </summary>
        protected override void Upgrade3()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, Quaternion.Euler(0, 0, 2));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[5].position, Quaternion.Euler(0, 0, -2));

            muzzleSpawn[4].Play();
            muzzleSpawn[5].Play();
        }

        /// <summary>
        /// Level 4 adds points 6 and 7 at plus and minus 3 degrees, so from here firePoints and
        /// muzzleSpawn need eight entries.
        /// </summary>
        protected override void Upgrade4()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, Quaternion.Euler(0, 0, 2));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[5].position, Quaternion.Euler(0, 0, -2));

            muzzleSpawn[4].Play();
            muzzleSpawn[5].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[6].position, Quaternion.Euler(0, 0, 3));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[7].position, Quaternion.Euler(0, 0, -3));

            muzzleSpawn[6].Play();
            muzzleSpawn[7].Play();
        }

        /// <summary>
        /// Level 5 moves points 4 and 5, leaving only the outermost pair on baseBulletPrefabs[0].
        /// </summary>
        protected override void Upgrade5()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, Quaternion.Euler(0, 0, 0));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0, 0, 0));

            muzzleSpawn[0].Play();
            muzzleSpawn[1].Play();

            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, Quaternion.Euler(0, 0, -1));

            muzzleSpawn[2].Play();
            muzzleSpawn[3].Play();

            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[4].position, Quaternion.Euler(0, 0, 2));
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[5].position, Quaternion.Euler(0, 0, -2));

            muzzleSpawn[4].Play();
            muzzleSpawn[5].Play();

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[6].position, Quaternion.Euler(0, 0, 3));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[7].position, Quaternion.Euler(0, 0, -3));

            muzzleSpawn[6].Play();
            muzzleSpawn[7].Play();
        }
    }
}
