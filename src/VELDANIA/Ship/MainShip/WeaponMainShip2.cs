/*
 * Drives ship 2's guns on top of BaseShipWeapon as bursts rather than single volleys. Normal fire
 * runs a wave of bullet pairs whose length grows with StaticVariable.StatusUpgrade, each bullet
 * jittered by a random angle, then pauses 0.1 s. The super repeats three-frame sprays of twelve
 * widely scattered bullets every 0.05 s until StaticVariable.Is_Super clears, then returns to
 * normal fire. A side loop sprays two jittered bullets per extra fire point every 0.05 s, and
 * UpgradeWeapon divides base damage by the same wave length normal fire uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.Core;

namespace VELDANIA.Ship.MainShip
{
    /// <summary>
    /// ship 2
    /// </summary>
    public class WeaponMainShip2 : BaseShipWeapon
    {
        public GameObject additionBulletPrefab;
        public Transform[] firePointsAdditionWeapon;

        /// <summary>
        /// Holds the ParticleSystem of each spawnEffects entry; only the first two are played.
        /// </summary>
        private List<ParticleSystem> muzzleFire;

        private float fireRateAdditionWeapon = 0.05f;
        /// <summary>
        /// The largest random deviation, in degrees either way, added to each side bullet's fire
        /// point angle.
        /// </summary>
        private float deltaAngle = 9;


        protected override void Awake()
        {
            base.Awake();
            getAllComponents();
        }

        protected override void getAllComponents()
        {
            muzzleFire = new List<ParticleSystem>();

            for (int i = 0; i < spawnEffects.Count; i++)
            {
                muzzleFire.Add(spawnEffects[i].GetComponent<ParticleSystem>());
            }
        }


        protected override IEnumerator ieWeaponFire()
        {
            WaitForSeconds delay = new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                // The wave length is (int)(level * 1.5) + 3, truncated, so levels 0 to 5 give 3,
                // 4, 6, 7, 9 and 10. Yielding the nested coroutine waits for the whole wave before
                // the 0.1 s pause.
                yield return spawnWaveBullet((int)(StaticVariable.StatusUpgrade * 1.5f) + 3);
                yield return delay;
            }
        }


        protected override IEnumerator ieSkillRankB()
        {
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                for (int i = 0; i < firePointsAdditionWeapon.Length; i++)
                {
                    // Float Random.Range includes both ends, so each bullet's angle lies within 9
                    // degrees either way of the point's z rotation.
                    SimplePool.Spawn(additionBulletPrefab, firePointsAdditionWeapon[i].position, Quaternion.Euler(0, 0, firePointsAdditionWeapon[i].eulerAngles.z + UnityEngine.Random.Range(-deltaAngle, deltaAngle)));
                    SimplePool.Spawn(additionBulletPrefab, firePointsAdditionWeapon[i].position, Quaternion.Euler(0, 0, firePointsAdditionWeapon[i].eulerAngles.z + UnityEngine.Random.Range(-deltaAngle, deltaAngle)));
                }

                yield return new WaitForSeconds(fireRateAdditionWeapon);
            }
        }

        private IEnumerator spawnWaveBullet(int maxBullet)
        {
            WaitForSeconds delay = new WaitForSeconds(0.03f);

            for (int i = 0; i < maxBullet; i++)
            {
                SoundController.instance.playShot();
                muzzleFire[0].Play();
                muzzleFire[1].Play();
                // Integer Random.Range excludes its upper bound, so these angles are whole degrees
                // from -5 to 5; a wave of n steps lasts about n times 0.03 s.
                SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-5, 6)));
                SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-5, 6)));
                yield return delay;
            }
        }

        protected override IEnumerator ieWeaponSuper()
        {
            WaitForSeconds delay = new WaitForSeconds(0.05f);
            while (StaticVariable.Is_Super)
            {
                // Each super step is a three-frame spray followed by a 0.05 s wait; the flag is
                // only rechecked between sprays.
                yield return spawnWaveBulletSuper();
                yield return delay;
            }

			base.StopSuper();
			base.StartFire();
		}
		
		private IEnumerator spawnWaveBulletSuper()
        {
            SoundController.instance.playShot();
            muzzleFire[0].Play();
            muzzleFire[1].Play();
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));

            // Yielding null spreads the twelve bullets over three frames, four per frame, at
            // random float angles from -20 to 21 degrees.
            yield return null;

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));

            yield return null;

            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20f, 21f)));
        }

        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            // Uses StaticVariable.StatusUpgrade rather than the currentUpgrade argument, with the
            // formula from ieWeaponFire; at level 2 the wave is 6, so a baseDamageShip of 600
            // gives 100.
            int maxBullet = (int)(StaticVariable.StatusUpgrade * 1.5f) + 3;
            damage1Bullet = Mathf.RoundToInt(baseDamageShip / maxBullet);
        }
    }
}
