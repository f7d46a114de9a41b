/*
 * Bunker that fires a pair of bullets, one from each of two fire points, in bursts whose timing
 * depends on difficulty. StartAttack and StopAttack pass on to the base OnFire and OnStopFire, and
 * ienumAttack supplies the firing loop. Each shot also shakes the camera, plays a sound, and plays
 * the recoil animation and both muzzle effects. When the gun child breaks, one kill is counted,
 * the child is removed from the level's enemy list and all coroutines stop. Example on Crazy: a 2
 * s lead-in, two shots 0.2 s apart, then a 2 s wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.App.Enemys;
using VELDANIA.App.Enemys.Base;

namespace VELDANIA.App.Enemys
{
    public class BunkerType3 : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Animator recoilAnimator;
        public Transform[] FirePoints;
        public ParticleSystem[] Muzzles;
        public GameObject prefab_bullet;
        public AudioSource audioShot;

        /// <summary>
        /// The recoil state's hash is worked out once in Awake, so no string lookup is needed on
        /// each shot.
        /// </summary>
        private int hashRecoil;

        public override void Awake()
        {
            base.Awake();
            hashRecoil = Animator.StringToHash("Recoil");
        }

        public override void GunBreak(GunChildEnemy _gunchild)
        {
            LevelManager.instance.totalEnemyKilled++;
            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);
            base.StopAllCoroutines();
        }

        public override IEnumerator ienumAttack()
        {
            int fireRate = 2;
            // These first values are replaced by the switch below; its default case covers Normal.
            YieldInstruction delayShot = new WaitForSeconds(.3f);
            // The wait objects are built once and reused on every pass, so the loop creates no new
            // ones each time.
            YieldInstruction wait4fire = new WaitForSeconds(3);
            switch (StaticVariable.Choose_difficultly)
            {
                case StaticVariable.DifficultlyType.Hard:
                    delayShot = new WaitForSeconds(.25f);
                    wait4fire = new WaitForSeconds(2.5f);
                    break;
                case StaticVariable.DifficultlyType.Crazy:
                    delayShot = new WaitForSeconds(.2f);
                    wait4fire = new WaitForSeconds(2f);
                    break;
                default:
                    delayShot = new WaitForSeconds(.3f);
                    wait4fire = new WaitForSeconds(3);
                    break;
            }

            yield return new WaitForSeconds(2);

            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    CameraShake.instance.Shake(0.15f, 0.15f, 0.05f);
                    audioShot.Play();
                    recoilAnimator.Play(hashRecoil, 0, 0);
                    Muzzles[0].Play();
                    Muzzles[1].Play();
                    // Unlike FixedBunker1 and FixedBunker2, these bullets are not given a parent.
                    SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }
        public override void StartAttack()
        {
            OnFire();
        }

        public override void StopAttack()
        {
            // The gun child is marked as off screen before firing stops.
            GunChild.insideScreen = false;
            OnStopFire();
        }
    }

}
