/*
 * Drives a twin-gun weapon plus a hit-scan laser. Normal fire sends a mirrored fan from two fire
 * points every 0.25 s, with the pair count set by the global upgrade level. Super mode repeats a
 * 10-pair fan and runs laser bursts alongside it. Each laser flash picks a random visible target
 * and raycasts toward it from the third fire point. Whatever the ray hits takes base damage, and
 * the line renderers track that spot each frame until StopLaser ends the flash. A separate
 * coroutine runs longer laser bursts forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    public class ValskyrieWeaponController : BaseShipWeapon
    {
        public LineRenderer[] m_laser;
        private Transform m_target;
        public ParticleSystem dustPart;
        Transform tfDust;
        public ParticleSystem part_spark_laser;
        public AudioSource[] audioShot;
        private YieldInstruction delayShot = new WaitForSeconds(0.02f);

        /// <summary>
        /// Fire point positions are cached at the start of a volley, but the spread angles are
        /// still read live from the fire points for each pair.
        /// </summary>
        private Vector3[] firepointPos = new Vector3[2];
        /// <summary>
        /// This is the laser's maximum reach in world units; anything further along the ray is not
        /// hit.
        /// </summary>
        private float rayCastLength = 12f;
        Coroutine coroutineOrientTarget;
        /// <summary>
        /// A one-slot buffer, so the raycast reports at most one hit and allocates nothing per
        /// flash.
        /// </summary>
        private RaycastHit2D[] hit2D = new RaycastHit2D[1];
        private Vector2 targetHit2D;
        private Vector2 deltaHit2D;
        private int amountHit2D;

        protected override void Awake()
        {
            base.Awake();
            tfDust = dustPart.transform;
            // Laser raycasts consider only colliders on these two layers.
            this.WhatToHit = LayerMask.GetMask("enemy", "MetalBox");
        }

        /// <summary>
        /// Each divisor equals the number of pairs ieBaseUpgrade fires at the same level (3 to 8).
        /// A full volley of 2×n bullets therefore totals twice baseDamageShip; for example, a base
        /// of 240 gives 80 per bullet at level 0 and 30 at level 5. Laser damage does not use this
        /// value.
        /// </summary>
        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            switch (currentUpgrade)
            {
                case 0:// no upgrade
                    this.damage1Bullet = this.baseDamageShip / 3;
                    break;
                case 1:// upgrade lv1
                    this.damage1Bullet = this.baseDamageShip / 4;
                    break;
                case 2://upgrade lv2
                    this.damage1Bullet = this.baseDamageShip / 5;
                    break;
                case 3:// upgrade lv3
                    this.damage1Bullet = this.baseDamageShip / 6;
                    break;
                case 4://upgrade lv4
                    this.damage1Bullet = this.baseDamageShip / 7;
                    break;
                case 5://upgrade lv5
                    this.damage1Bullet = this.baseDamageShip / 8;
                    break;
                default:
                    break;
            }

        }

        protected override IEnumerator ieWeaponFire()
        {
            YieldInstruction delay = new WaitForSeconds(0.25f);
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                if(!StaticVariable.Is_Super)
                {
                    Shoot(StaticVariable.StatusUpgrade);
                    yield return delay;
                }
                else
                    yield return null;
            }
        }

        private void Shoot(int currentUpgrade)
        {
            switch(currentUpgrade)
            {
                case 0:// no upgrade
                    NoUpgrade();
                    break;
                case 1:// upgrade lv1
                    Upgrade1();
                    break;
                case 2://upgrade lv2
                    Upgrade2();
                    break;
                case 3:// upgrade lv3
                    Upgrade3();
                    break;
                case 4://upgrade lv4
                    Upgrade4();
                    break;
                case 5://upgrade lv5
                    Upgrade5();
                    break;
            }

        }

        /// <summary>
        /// Each cycle fires 10 pairs, 0.02 s apart, then pauses 0.01 s. Fire point 0 turns +5° per
        /// pair and fire point 1 turns −5°, both reaching 45°. The laser coroutine runs alongside
        /// until Is_Super clears.
        /// </summary>
        protected override IEnumerator ieWeaponSuper()
        {
            YieldInstruction delay = new WaitForSeconds(0.01f);
            StartCoroutine(ieWeaponSuperAddition());
            while (StaticVariable.Is_Super)
            {
                firepointPos[0] = firePoints[0].position;
                firepointPos[1] = firePoints[1].position;
                this.audioShot[0].Play();
                for (int i = 0; i < 10; i++)
                {
                    SimplePool.Spawn(baseBulletPrefabs[0], firepointPos[0], Quaternion.Euler(0, 0, firePoints[0].eulerAngles.z + 5 * i));
                    SimplePool.Spawn(baseBulletPrefabs[0], firepointPos[1], Quaternion.Euler(0, 0, firePoints[1].eulerAngles.z - 5 * i));
                    yield return this.delayShot;
                }
                yield return delay;
            }

            StopSuper();
            StartFire();
        }

        private IEnumerator ieWeaponSuperAddition()
        {
            YieldInstruction wait4fire = new WaitForSeconds(0.5f);
            YieldInstruction duration = new WaitForSeconds(0.1f);
            // Laser bursts only begin 1.5 times the ready delay into super mode.
            yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);

            while (StaticVariable.Is_Super)
            {
                // Each burst is six 0.1 s flashes followed by a 0.5 s rest. When the visible list
                // is empty, that flash fires no laser.
                for (int i = 0; i < 6; i++)
                {
                    // Each flash calls FindVisibleObjects before reading visibleTargets, so the
                    // random pick uses a freshly built list.
                    FindVisibleObjects();
                    if (visibleTargets.Count > 0)
                    {
                        ActiveLaser();
                        DetectDustAngle();
                    }
                    yield return duration;
                    // StopLaser runs whether or not this flash hit anything.
                    StopLaser();
                }
                yield return wait4fire;
            }

        }


        /// <summary>
        /// Each level passes its pair count to the one shared volley routine.
        /// </summary>
        protected override void NoUpgrade()
        {
            StartCoroutine(ieBaseUpgrade(3));
        }

        protected override void Upgrade1()
        {
            StartCoroutine(ieBaseUpgrade(4));
        }

        protected override void Upgrade2()
        {
            StartCoroutine(ieBaseUpgrade(5));
        }

        protected override void Upgrade3()
        {
            StartCoroutine(ieBaseUpgrade(6));
        }

        protected override void Upgrade4()
        {
            StartCoroutine(ieBaseUpgrade(7));
        }

        protected override void Upgrade5()
        {
            StartCoroutine(ieBaseUpgrade(8));
        }


        /// <summary>
        /// Spawns amount mirrored pairs 0.02 s apart, with pair i turned 5·i degrees. An amount of
        /// 3 gives 0°, 5° and 10° on each side.
        /// </summary>
        protected IEnumerator ieBaseUpgrade(int amount)
        {
            firepointPos[0] = firePoints[0].position;
            firepointPos[1] = firePoints[1].position;
            this.audioShot[0].Play();
            for (int i = 0; i < amount; i++)
            {
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos[0], Quaternion.Euler(0, 0, firePoints[0].eulerAngles.z + 5 * i));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPos[1], Quaternion.Euler(0, 0, firePoints[1].eulerAngles.z - 5 * i));
                yield return this.delayShot;
            }
        }

        /// <summary>
        /// Runs without end: after twice the ready delay, it fires bursts of ten 0.1 s laser
        /// flashes separated by 2.5 s.
        /// </summary>
        protected override IEnumerator ieSkillRankB()
        {
            YieldInstruction wait4fire = new WaitForSeconds(2.5f);
            YieldInstruction duration = new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(StaticVariable.delayReady * 2);

            while (true)
            {
                for (int i = 0; i < 10; i++)
                {
                    FindVisibleObjects();
                    if (visibleTargets.Count > 0)
                    {
                        ActiveLaser();
                        DetectDustAngle();
                    }
                    yield return duration;
                    StopLaser();
                }
                yield return wait4fire;
            }
        }

        /// <summary>
        /// If the ray hits nothing, there is no damage, line or spark. m_target then stays the
        /// randomly chosen target, and DetectDustAngle still aims at it.
        /// </summary>
        private void ActiveLaser()
        {
            this.m_target = visibleTargets[Random.Range(0, visibleTargets.Count)];
            this.targetHit2D = this.m_target.position;
            this.audioShot[1].pitch = Random.Range(0.7f, 1.1f);
            this.audioShot[1].Play();
            // The ray is aimed at the chosen target but takes the one hit the buffer holds on the
            // masked layers. It is that hit object, not necessarily the chosen target, that takes
            // damage and becomes m_target.
            amountHit2D = Physics2D.RaycastNonAlloc(firePoints[2].position, targetHit2D - (Vector2)firePoints[2].position, hit2D, rayCastLength, WhatToHit);
            if (amountHit2D > 0)
            {

                this.targetHit2D = hit2D[0].point;
                this.m_target = hit2D[0].transform;
                hit2D[0].transform.GetComponent<HealthManager>().DecreaHealth(getDamageBullet());
                for (int a = 0; a < m_laser.Length; a++)
                {
                    m_laser[a].gameObject.SetActive(true);
                    // The hit point is converted to firePoints[2]'s local space before it is
                    // written as the line's end point.
                    m_laser[a].SetPosition(1, firePoints[2].InverseTransformPoint(targetHit2D));
                }
                this.part_spark_laser.transform.position = this.targetHit2D;
                this.part_spark_laser.Play();

                // This is the offset from the hit object's pivot to the hit point. orientTarget
                // subtracts it from the object's live position every frame, so the beam end stays
                // on the same spot as the object moves. For example, a pivot at (2,5) and a hit at
                // (2,4.5) give a delta of (0,0.5), and a pivot that later moves to (3,5) puts the
                // end at (3,4.5).
                deltaHit2D = (Vector2)this.m_target.position - this.targetHit2D;
                coroutineOrientTarget = StartCoroutine(orientTarget(this.m_target, deltaHit2D));
            }
        }

        private void DetectDustAngle()
        {
            // Subtracting 90° turns the atan2 angle, which is measured from +X, into a z rotation
            // that points the dust's local up axis along the direction. A target straight above
            // gives 90 − 90 = 0.
            Vector3 dir = (this.m_target.position - this.firePoints[2].position).normalized;
            var rot = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);
            tfDust.rotation = Quaternion.Euler(rot);
            dustPart.Play();
        }

        private void StopLaser()
        {
            for (int a = 0; a < m_laser.Length; a++)
            {
                m_laser[a].gameObject.SetActive(false);
            }
            // This stops the follow loop, which otherwise never ends on its own.
            if (coroutineOrientTarget != null)
                StopCoroutine(coroutineOrientTarget);
        }

        private IEnumerator orientTarget(Transform _target, Vector2 _delta)
        {
            while (true)
            {
                for (int a = 0; a < m_laser.Length; a++)
                {
                    m_laser[a].SetPosition(1, firePoints[2].InverseTransformPoint((Vector2)_target.position - _delta));
                }

                yield return null;
            }
        }

        /// <summary>
        /// Every laser hit deals the ship's full base damage, whatever the upgrade level.
        /// </summary>
        private int getDamageBullet()
        {
            return BaseMainShip.instance.baseDamageShip;
        }

    }
}
