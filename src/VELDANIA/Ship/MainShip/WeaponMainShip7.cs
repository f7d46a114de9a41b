/*
 * Weapon of one main ship variant with three fire modes: a steady volley shaped by
 * StaticVariable.StatusUpgrade, a super mode and a rank-B skill. The super mode and the skill both
 * release additionBulletPrefab shots beside the outer fire points. ieWeaponFire waits delayReady,
 * then calls spawnBullets every baseFireRate seconds. ieWeaponSuper runs while
 * StaticVariable.Is_Super holds, alongside the seven-way fan of ieWeaponSupperAddition, then calls
 * StopSuper and StartFire to resume normal fire. UpgradeWeapon sets damage1Bullet to a
 * level-dependent fraction of baseDamageShip. Fire points 0 to 6 and bullet prefabs 0 and 1 are
 * indexed directly.
 */
using DataXMl;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    public class WeaponMainShip7 : BaseShipWeapon
    {
        public GameObject additionBulletPrefab;
        public GameObject superBulletPrefab;
        public Transform firePointsSuper;

        private AudioSource audioShot;
        private float fireRateSuper = 0.1f;
        private float fireRateAdditionBullet = 2.0f;

        protected override void Awake()
        {
            base.Awake();
            getAllComponents();
            // Set after base.Awake, so it replaces any rate the base class set there: one volley
            // per 0.1 s, about ten per second.
            baseFireRate = 0.1f;
        }

        /// <summary>
        /// Caches the AudioSource that each volley and each super fan plays.
        /// </summary>
        protected override void getAllComponents()
        {
            audioShot = GetComponent<AudioSource>();
        }

        protected override IEnumerator ieWeaponFire()
        {
            // Normal fire begins only after the shared ready delay.
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                spawnBullets();
                yield return new WaitForSeconds(baseFireRate);
            }
        }

        protected override IEnumerator ieWeaponSuper()
        {
            // Started once and ends on its own when Is_Super turns false.
            StartCoroutine(ieWeaponSupperAddition());
            while (StaticVariable.Is_Super)
            {
                FindVisibleObjects();
                // Shots alternate between fire points 5 and 6, each placed 0.5 up and 0.3 outward.
                // One cycle of four shots takes 0.3 + 0.3 + 0.3 + 0.6 = 1.5 s.
                SimplePool.Spawn(additionBulletPrefab, firePoints[5].position + Vector3.up * 0.5f + Vector3.left * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(0.3f);
                SimplePool.Spawn(additionBulletPrefab, firePoints[6].position + Vector3.up * 0.5f + Vector3.right * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(0.3f);
                SimplePool.Spawn(additionBulletPrefab, firePoints[5].position + Vector3.up * 0.5f + Vector3.left * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(0.3f);
                SimplePool.Spawn(additionBulletPrefab, firePoints[6].position + Vector3.up * 0.5f + Vector3.right * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(0.6f);
            }
            // Is_Super is checked only between cycles, so this can run up to one 1.5 s cycle after
            // the flag turns false before normal fire resumes.
            StopSuper();
            StartFire();
        }

        IEnumerator ieWeaponSupperAddition()
        {
            // One wait object is reused for every 0.06 s step.
            WaitForSeconds delay = new WaitForSeconds(0.06f);
            while (StaticVariable.Is_Super)
            {
                audioShot.Play();
                // Seven bullets of the second prefab, one per fire point. Each is turned 0, ±12,
                // ±25 or ±38 degrees from its point's z rotation, making a symmetric fan.
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, Quaternion.Euler(0.0f, 0.0f, firePoints[1].eulerAngles.z + 12));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, Quaternion.Euler(0.0f, 0.0f, firePoints[2].eulerAngles.z - 12));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[3].position, Quaternion.Euler(0.0f, 0.0f, firePoints[3].eulerAngles.z + 25));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[4].position, Quaternion.Euler(0.0f, 0.0f, firePoints[4].eulerAngles.z - 25));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[5].position, Quaternion.Euler(0.0f, 0.0f, firePoints[5].eulerAngles.z + 38));
                SimplePool.Spawn(baseBulletPrefabs[1], firePoints[6].position, Quaternion.Euler(0.0f, 0.0f, firePoints[6].eulerAngles.z - 38));
                yield return delay;
            }
        }

        void spawnBullets()
        {
            audioShot.Play();
            // A StatusUpgrade outside 0 to 5 fires no bullets but still plays the shot sound.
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

        /// <summary>
        /// Three bullets of the first prefab from fire points 0 to 2.
        /// </summary>
        protected override void NoUpgrade()
        {
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, firePoints[2].rotation);
        }

        /// <summary>
        /// Same three points, but the center point uses the second prefab.
        /// </summary>
        protected override void Upgrade1()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, firePoints[2].rotation);
        }

        /// <summary>
        /// Adds fire points 3 and 4 for five bullets, with the second prefab only at the center.
        /// </summary>
        protected override void Upgrade2()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, firePoints[4].rotation);
        }
        /// <summary>
        /// Fire points 0 to 2 use the second prefab and points 3 and 4 the first.
        /// </summary>
        protected override void Upgrade3()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, firePoints[4].rotation);
        }
        /// <summary>
        /// All seven fire points: the second prefab on 0 to 2, the first on 3 to 6.
        /// </summary>
        protected override void Upgrade4()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, firePoints[4].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[5].position, firePoints[5].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[6].position, firePoints[6].rotation);
        }
        /// <summary>
        /// Spawns the same seven bullets as Upgrade4.
        /// </summary>
        protected override void Upgrade5()
        {
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[0].position, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[1].position, firePoints[1].rotation);
            SimplePool.Spawn(baseBulletPrefabs[1], firePoints[2].position, firePoints[2].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, firePoints[3].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[4].position, firePoints[4].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[5].position, firePoints[5].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[6].position, firePoints[6].rotation);
        }


        /// <summary>
        /// After 1.5 × delayReady, fires one addition shot beside fire point 5 and one beside point
        /// 6 every 1.8 s (0.3 + 1.5), without end.
        /// </summary>
        protected override IEnumerator ieSkillRankB()
        {
            yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
            while (true)
            {
                FindVisibleObjects();
                SimplePool.Spawn(additionBulletPrefab, firePoints[5].position + Vector3.up * 0.5f + Vector3.left * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(0.3f);
                SimplePool.Spawn(additionBulletPrefab, firePoints[6].position + Vector3.up * 0.5f + Vector3.right * 0.3f, Quaternion.identity);
                yield return new WaitForSeconds(1.5f);
            }
        }

        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            // Damage per bullet for each level with baseDamageShip 840: 168, 210, 120, 140, 105,
            // 120. Any other level leaves damage1Bullet unchanged.
            switch (currentUpgrade)
            {
                case 0:
                    damage1Bullet = baseDamageShip / 5;
                    break;
                case 1:
                    damage1Bullet = baseDamageShip / 4;
                    break;
                case 2:
                    damage1Bullet = baseDamageShip / 7;
                    break;
                case 3:
                    damage1Bullet = baseDamageShip / 6;
                    break;
                case 4:
                    damage1Bullet = baseDamageShip / 8;
                    break;
                case 5:
                    damage1Bullet = baseDamageShip / 7;
                    break;
            }
        }
    }
}
