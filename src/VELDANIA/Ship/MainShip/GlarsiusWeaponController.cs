/*
 * Fires this ship's pooled bullets in three modes driven by flags in StaticVariable. ieWeaponFire
 * loops without end, firing a volley every 0.15 seconds sized by StaticVariable.StatusUpgrade and
 * idling while Is_Super is set. ieWeaponSuper runs while Is_Super holds, firing fast fanned
 * volleys of the first prefab and starting ieWeaponSuperAddition for bursts of the second prefab
 * from the two side fire points; when the flag clears it calls StopSuper and then StartFire.
 * ieSkillRankB repeats smaller side bursts forever, and UpgradeWeapon lowers per-bullet damage as
 * volleys grow.
 */
using UnityEngine;
using System.Collections.Generic;
namespace VELDANIA.Ship.MainShip
{
    public class GlarsiusWeaponController : BaseShipWeapon
    {

        /// <summary>
        /// Shared by every firing method and set at the start of each volley, so the later bullets
        /// of a staggered volley spawn at the position captured then, even if the ship has moved.
        /// </summary>
        Vector3 firepointPos;
        /// <summary>
        /// Two slots, filled from firePoints[1] and firePoints[2] before each side burst.
        /// </summary>
        Vector3[] firepointPosNormal = new Vector3[2];
        /// <summary>
        /// One reused wait object gives the 0.02 second stagger inside volleys without allocating a
        /// new one each time.
        /// </summary>
        YieldInstruction baseDelayShot = new WaitForSeconds(0.02f);

        public ParticleSystem MuzzleSpecials;
        AudioSource audioShot;
        protected override void Awake()
        {
            base.Awake();
            audioShot = GetComponent<AudioSource>();
        }
        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            // Volley damage stays about level as bullet count grows: with base damage 25, levels 0
            // and 1 give 2 bullets of 12, levels 2 and 3 give 4 of 6, and levels 4 and 5 give 6 of
            // 4, roughly 24 each.
            switch (currentUpgrade)
            {
                case 0:
                    damage1Bullet = baseDamageShip / 2;
                    break;
                case 1:
                    damage1Bullet = baseDamageShip / 2;
                    break;
                case 2:
                    damage1Bullet = baseDamageShip / 4;
                    break;
                case 3:
                    damage1Bullet = baseDamageShip / 4;
                    break;
                case 4:
                    damage1Bullet = baseDamageShip / 6;
                    break;
                case 5:
                    damage1Bullet = baseDamageShip / 6;
                    break;
                // Any other level keeps whatever damage was set before.
                default:
                    break;
            }
        }

        protected override System.Collections.IEnumerator ieWeaponFire()
        {
            YieldInstruction delay = new WaitForSeconds(0.15f);
            // Firing starts only after the shared ready delay.
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                // During super mode this loop waits frame by frame and resumes normal volleys as
                // soon as the flag clears.
                if (!StaticVariable.Is_Super)
                {
                    Shoot(StaticVariable.StatusUpgrade);
                    yield return delay;
                }
                else
                {
                    yield return null;
                }
            }
        }
        protected override System.Collections.IEnumerator ieWeaponSuper()
        {
            var delay = new WaitForSeconds(0.02f);
            // The side bursts run alongside this loop and stop on the same flag.
            StartCoroutine(ieWeaponSuperAddition());
            while (StaticVariable.Is_Super)
            {
                audioShot.pitch = Random.Range(0.3f, 0.5f);
                audioShot.Play();
                // The position is captured once per cycle and used for all ten bullets.
                firepointPos = firePoints[0].position;
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.15f, firePoints[0].rotation);
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.15f, firePoints[0].rotation);
                yield return baseDelayShot;
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.3f, firePoints[0].rotation);
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.3f, firePoints[0].rotation);
                yield return baseDelayShot;
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.45f, firePoints[0].rotation);
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.45f, firePoints[0].rotation);
                yield return baseDelayShot;
                // The outer two pairs lean outward by 5 degrees each, fanning the volley.
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.6f, Quaternion.Euler(0f, 0f, firePoints[0].eulerAngles.z + 5f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.6f, Quaternion.Euler(0f, 0f, firePoints[0].eulerAngles.z - 5f));
                yield return baseDelayShot;
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.75f, Quaternion.Euler(0f, 0f, firePoints[0].eulerAngles.z + 5f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.75f, Quaternion.Euler(0f, 0f, firePoints[0].eulerAngles.z - 5f));
                // One cycle takes 4 * 0.02 + 0.02 = 0.1 seconds and fires ten bullets.
                yield return delay;

            }
            // Normal firing is handed back only after the flag clears and the last cycle has
            // finished.
            StopSuper();
            StartFire();
        }
        System.Collections.IEnumerator ieWeaponSuperAddition()
        {
            YieldInstruction wait4fire = new WaitForSeconds(0.5f);
            YieldInstruction delayShot = new WaitForSeconds(0.03f);
            // Side bursts begin twice the ready delay after super mode starts.
            yield return new WaitForSeconds(StaticVariable.delayReady * 2f);
            // The flag is checked only after a full burst and its half-second pause, so a started
            // burst always finishes.
            while (StaticVariable.Is_Super)
            {
                FindVisibleObjects();
                // Copies the side fire points at firePoints[1] and firePoints[2] into the two-slot
                // array.
                for (int i = 0; i < firePoints.Count - 1; i++)
                {
                    firepointPosNormal[i] = firePoints[i + 1].position;
                }
                MuzzleSpecials.Play();
                for (var i = 0; i < 10; i++)
                {
                    
                    // Each pair fires from the two side points, nudged up or down by up to 0.2
                    // units, with mirrored random angle ranges of -20 to 10 and -10 to 20 degrees.
                    SimplePool.Spawn(baseBulletPrefabs[1], firepointPosNormal[0] + Vector3.up * Random.Range(-0.2f, 0.2f), Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z + Random.Range(-20f, 10f)));
                    SimplePool.Spawn(baseBulletPrefabs[1], firepointPosNormal[1] + Vector3.up * Random.Range(-0.2f, 0.2f), Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z + Random.Range(-10f, 20f)));
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }
        private void Shoot(int currentUpgrade)
        {
            // The sound plays even when the level matches no case and nothing is fired.
            audioShot.pitch = Random.Range(0.3f, 0.5f);
            audioShot.Play();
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

        /// <summary>
        /// Two bullets, 0.15 units to each side of the main fire point.
        /// </summary>
        protected override void NoUpgrade()
        {
            firepointPos = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.15f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.15f, firePoints[0].rotation);
        }

        protected override void Upgrade1()
        {
            firepointPos = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.15f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.15f, firePoints[0].rotation);
        }

        protected override void Upgrade2()
        {
            // Running as a coroutine lets the volley stagger its pairs without blocking the fire
            // loop.
            StartCoroutine(ieUpgrade2_3());
        }

        protected override void Upgrade3()
        {
            StartCoroutine(ieUpgrade2_3());
        }

        protected override void Upgrade4()
        {
            StartCoroutine(ieUpgrade4_5());
        }

        protected override void Upgrade5()
        {
            StartCoroutine(ieUpgrade4_5());
        }

        /// <summary>
        /// Four bullets in two pairs, 0.15 and 0.3 units out, 0.02 seconds apart.
        /// </summary>
        protected System.Collections.IEnumerator ieUpgrade2_3()
        {
            firepointPos = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.15f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.15f, firePoints[0].rotation);
            yield return baseDelayShot;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.3f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.3f, firePoints[0].rotation);
        }

        /// <summary>
        /// Six bullets in three pairs, 0.15, 0.3 and 0.45 units out, over 0.04 seconds.
        /// </summary>
        protected System.Collections.IEnumerator ieUpgrade4_5()
        {
            firepointPos = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.15f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.15f, firePoints[0].rotation);
            yield return baseDelayShot;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.3f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.3f, firePoints[0].rotation);
            yield return baseDelayShot;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.left * 0.45f, firePoints[0].rotation);
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPos + Vector3.right * 0.45f, firePoints[0].rotation);
        }
        #region Skill Rank
        protected override System.Collections.IEnumerator ieSkillRankB()
        {

            YieldInstruction wait4fire = new WaitForSeconds(2.5f);
            YieldInstruction delayShot = new WaitForSeconds(0.03f);
            yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
            // This loop does not check Is_Super and has no exit, so it runs until the coroutine is
            // stopped.
            while (true)
            {
                FindVisibleObjects();
                for (int i = 0; i < firePoints.Count - 1; i++)
                {
                    firepointPosNormal[i] = firePoints[i + 1].position;
                }
                MuzzleSpecials.Play();
                // Six pairs per burst with narrower outer spreads than super mode, followed by a
                // 2.5 second pause.
                for (var i = 0; i < 6; i++)
                {
                    SimplePool.Spawn(baseBulletPrefabs[1], firepointPosNormal[0] + Vector3.up * Random.Range(-0.2f, 0.2f), Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z + Random.Range(-20f, 5f)));
                    SimplePool.Spawn(baseBulletPrefabs[1], firepointPosNormal[1] + Vector3.up * Random.Range(-0.2f, 0.2f), Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z + Random.Range(-5f, 20f)));
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }
        #endregion
    }
}
