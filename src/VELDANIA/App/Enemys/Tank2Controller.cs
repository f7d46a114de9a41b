/*
 * Tank that runs two attacks at once. ienumAttack fires pooled bullets from FirePoints[1], and
 * ienumFlameAttack, added by OnFire, sprays flame pieces from FirePoints[0] with spark particles
 * and flame audio. Stopping the coroutines mid-stream would leave those effects running, so
 * OnStopFire and GunBreak stop them after the base logic.
 */
using VELDANIA.App.Enemys.Base;
using System.Collections;
using UnityEngine;

namespace VELDANIA.App.Enemys
{
    public class Tank2Controller : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Transform[] FirePoints; // create an array contain 2 FirePoint of the parent  gunchild

        public GameObject objPrefabBullet;

        public AudioSource audioShot;

        [Header("_____Fire Gun_____")]
        public GameObject objPrefabFlame;

        /// <summary>
        /// only stop
        /// </summary>
        public ParticleSystem sparkPart;
        public AudioSource audioFlame;

        public override void GunBreak(GunChildEnemy _gunchild)
        {
            // The base method does not use its argument; it counts the kill, updates the enemy
            // list and stops all coroutines.
            base.GunBreak(GunChild);
            sparkPart.Stop();
            audioFlame.Stop();
        }

        public override void OnFire()
        {
            base.OnFire();

            StartCoroutine(ienumFlameAttack());
        }

        public override void OnStopFire()
        {
            base.OnStopFire();
            sparkPart.Stop();
            audioFlame.Stop();
        }

        /// <summary>
        /// Every class maybe have different ienumAttack 
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ienumAttack()
        {
            YieldInstruction wait4fire = new WaitForSeconds(1.2f), delayShot = new WaitForSeconds(1.2f);

            // Each pass of the inner loop fires twice, so a burst is 2 × fireRate shots. At
            // difficulty 1 that is 8 shots 1 s apart, then a 1.2 s pause.
            int fireRate = 3;
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    fireRate = 4;
                    delayShot = new WaitForSeconds(1f);
                    break;
                case 2:
                    fireRate = 5;
                    delayShot = new WaitForSeconds(0.8f);
                    break;
            }

            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot.Play();
                    SimplePool.Spawn(objPrefabBullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;

                    audioShot.Play();
                    SimplePool.Spawn(objPrefabBullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }

        IEnumerator ienumFlameAttack()
        {
            YieldInstruction wait4fire = new WaitForSeconds(3f), delayShot = new WaitForSeconds(0.035f);

            int fireRate = 25;
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    wait4fire = new WaitForSeconds(2.5f);
                    fireRate = 35;
                    break;
                case 2:
                    wait4fire = new WaitForSeconds(2f);
                    fireRate = 45;
                    break;
            }

            // The flames start 1.5 s after OnFire, one second after the bullet coroutine begins.
            yield return new WaitForSeconds(1.5f);

            while (true)
            {
                sparkPart.Play();
                audioFlame.Play();

                // Flames leave every 0.035 s. At difficulty 0, 25 flames take about 0.9 s and are
                // followed by a 3 s pause; at difficulty 2, 45 take about 1.6 s, then 2 s.
                for (int i = 0; i < fireRate; i++)
                {
                    // Each flame gets a random tilt of ±3° around the nozzle's angle, which widens
                    // the stream.
                    SimplePool.Spawn(objPrefabFlame,
                        FirePoints[0].position,
                        Quaternion.Euler(0, 0, FirePoints[0].eulerAngles.z + UnityEngine.Random.Range(-3f, 3f)));

                    yield return delayShot;
                }

                sparkPart.Stop();
                audioFlame.Stop();

                yield return wait4fire;
            }
        }
    }
}
