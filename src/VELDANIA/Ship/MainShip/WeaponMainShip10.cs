/*
 * Drives ship 10's guns on top of BaseShipWeapon. A volley every 0.1 s after the start delay picks
 * one of six patterns from StaticVariable.StatusUpgrade, using each fire point's own position and
 * rotation, so the spread comes from the scene rather than the code. The super spawns no bullets
 * itself; it shows the superWeapon object until StaticVariable.Is_Super clears, then hides it and
 * returns to normal fire. A side loop triggers every fireGun entry, and UpgradeWeapon sets
 * per-bullet damage for each level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.Core;

namespace VELDANIA.Ship.MainShip
{
    /// <summary>
    /// ship 10
    /// </summary>
    public class WeaponMainShip10 : BaseShipWeapon
    {
        /// <summary>
        /// This second set of points is used only by levels 2 and 3, which fire four bullets from
        /// it instead of from firePoints.
        /// </summary>
        public Transform[] firepoint2;
        public MySpawnParticle[] fireGun;
		public GameObject superWeapon;

        /// <summary>
        /// Fetched from this object in getAllComponents; spawnBullets plays it on every volley,
        /// even when the level matches no pattern.
        /// </summary>
        AudioSource audioShot;

        private float fireRateAdditionWeapon = 1.5f;
        private float timeActiveFireGun = 0.5f;

        protected override void Awake()
        {
            base.Awake();
            getAllComponents();
            // Assigned after base.Awake; ieWeaponFire rereads it on every wait.
            this.baseFireRate = 0.1f;
        }

        protected override void getAllComponents()
        {
            audioShot = GetComponent<AudioSource>();
        }

        protected override IEnumerator ieWeaponFire()
        {
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                spawnBullets();
                yield return new WaitForSeconds(this.baseFireRate);
            }
        }

        protected override IEnumerator ieWeaponSuper()
        {
			superWeapon.SetActive(true);
			// Polls once per frame; this coroutine fires nothing while the flag stays set.
			while (StaticVariable.Is_Super) {
				yield return null;
			}
			// Calls this class's StopSuper override, so superWeapon is hidden before normal fire
			// restarts.
			StopSuper();
			base.StartFire();
		}

        public override void StopSuper()
        {
            // The base cleanup runs first, and then superWeapon is hidden, so any StopSuper call
            // on this ship hides it.
            base.StopSuper();
            superWeapon.SetActive(false);
        }

        protected override void NoUpgrade()
        {

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, firePoints[2].rotation);
           
        }

        protected override void Upgrade1()
        {

            // Level 1 differs from level 0 only in making the bullet at point 0 a
            // baseBulletPrefabs[1].
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, firePoints[2].rotation);
            
        }

        protected override void Upgrade2()
        {
            // Levels 2 and 3 switch to the four firepoint2 points, and level 3 moves the first two
            // to baseBulletPrefabs[1].
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[0].position, firepoint2[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[1].position, firepoint2[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[2].position, firepoint2[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[3].position, firepoint2[3].rotation);
        }

        protected override void Upgrade3()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firepoint2[0].position, firepoint2[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firepoint2[1].position, firepoint2[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[2].position, firepoint2[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepoint2[3].position, firepoint2[3].rotation);
        }

        protected override void Upgrade4()
        {
            // Levels 4 and 5 return to firePoints, now using five entries; level 5 fires
            // baseBulletPrefabs[1] from all of them.
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, firePoints[4].rotation);
        }

        protected override void Upgrade5()
        {

            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[4].position, firePoints[4].rotation);
        }

        private void spawnBullets()
        {
            audioShot.Play();
            switch (StaticVariable.StatusUpgrade)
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

        protected override IEnumerator ieSkillRankB()
        {
            // Waits one and a half times the normal start delay, then calls Play(0.5) on every
            // fireGun entry every 1.5 s.
            yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
            while (true)
            {
                for (int i = 0; i < fireGun.Length; i++)
                {
                    fireGun[i].Play(this.timeActiveFireGun);
                }
                yield return new WaitForSeconds(this.fireRateAdditionWeapon);
            }
        }

        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            // Volleys spawn 3, 3, 4, 4, 5 and 5 bullets by level. Even levels divide by one more
            // than that count and odd levels by the count itself, so a baseDamageShip of 600 gives
            // 150, 200, 120, 150, 100 and 120.
            switch (currentUpgrade)
            {
				case 0:
					damage1Bullet = baseDamageShip / 4;
					break;
				case 1:
					damage1Bullet = baseDamageShip / 3;
					break;
				case 2:
					damage1Bullet = baseDamageShip / 5;
					break;
				case 3:				
					damage1Bullet = baseDamageShip / 4;
					break;
				case 4:
					damage1Bullet = baseDamageShip / 6;
					break;
				case 5:
					damage1Bullet = baseDamageShip / 5;
					break;
			}
        }
    }
}
