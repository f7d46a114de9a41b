/*
 * Tank that fires one charged shot per cycle. The energy-charge particles and the gun animation
 * start, and after a one-second charge the animation gets its Stop trigger. The muzzle flash and
 * sound then play, and one pooled bullet spawns at the muzzle flash. Difficulty sets only the
 * pause after the shot.
 */
using VELDANIA.App.Enemys.Base;
using System.Collections;
using UnityEngine;

namespace VELDANIA.App.Enemys
{
    public class Tank3Controller : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Animator animGun;
        private int hashStopAnim;
        private int hashGunAnim;

        /// <summary>
        /// only stop
        /// </summary>
        public ParticleSystem psEnergyCharge;
        public ParticleSystem psMuzzleFlash;

        Transform FirePoint;

        public GameObject objPrefabBullet;

        public AudioSource audioShot;

        public override void Awake()
        {
            base.Awake();

            // The muzzle flash's transform doubles as the fire point; it is set after base.Awake
            // has run.
            FirePoint = psMuzzleFlash.transform;
            hashStopAnim = Animator.StringToHash("Stop");
            hashGunAnim = Animator.StringToHash("Tank_3_Gun");
        }

        /// <summary>
        /// Every class maybe have different ienumAttack 
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ienumAttack()
        {
            YieldInstruction wait4fire = new WaitForSeconds(2.5f);
            YieldInstruction chargeTime = new WaitForSeconds(1f);

            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    wait4fire = new WaitForSeconds(2.1f);

                    break;
                case 2:
                    wait4fire = new WaitForSeconds(1.7f);
                    break;
            }

            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                psEnergyCharge.Play();
                // Playing on layer 0 at normalized time 0 restarts the gun animation from its
                // first frame each cycle.
                animGun.Play(hashGunAnim, 0, 0);

                yield return chargeTime;
                animGun.SetTrigger(hashStopAnim);

                psEnergyCharge.Stop();
                psMuzzleFlash.Play();
                audioShot.Play();

                SimplePool.Spawn(objPrefabBullet, FirePoint.position, FirePoint.rotation);

                // A full cycle is the 1 s charge plus the pause: 3.5 s at difficulty 0 and 2.7 s
                // at difficulty 2.
                yield return wait4fire;
            }
        }
    }
}
