/*
 * Drives the boss's main cannon through two coroutines: a missile loop that runs until it is
 * stopped, and a timed laser sequence with charge effects, camera shake and a separate stop call.
 * The controller starts the missiles, later stops them with StopAllCoroutines, then calls
 * LaserFire and finally StopLaserFire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
    public class BOSS_Onboarding_MainCannon : MonoBehaviour
    {
        public GameObject prefab_missile;
        public Transform FirePoint;
        public AudioSource audioMissileLauch;
        public AudioSource audioChargeLaser;
        public AudioSource audioImpactLaser;
        public ParticleSystem partEnergyCharge;
        public ParticleSystem partMuzzleLaser;
        public GameObject laserLine;
        public Animator LaserAnimator;
        int hashTriggerExitLaser;

        void Awake()
        {
            // Cached once so StopLaserFire can set the Exit trigger without hashing the name on
            // each call.
            hashTriggerExitLaser = Animator.StringToHash("Exit");
        }

        public void MissileFire() => StartCoroutine(ienumMisisleFire());

        private IEnumerator ienumMisisleFire()
        {
            var deltaAngle = 20f;
            YieldInstruction delayShot = new WaitForSeconds(1);
            YieldInstruction wait4fire = new WaitForSeconds(3);
            int fireRate = 3;
            yield return delayShot;
            // Each cycle is three volleys one second apart followed by a three-second pause, six
            // seconds in all, and it ends only when the component's coroutines are stopped.
            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioMissileLauch.Play();
                    SimplePool.Spawn(prefab_missile, FirePoint.position, FirePoint.rotation);
                    // Side missiles start 0.3 units off FirePoint and turn 2 × 20 = 40 degrees
                    // either way from its angle.
                    SimplePool.Spawn(prefab_missile, FirePoint.position + Vector3.right * 0.3f, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 2 * deltaAngle));
                    SimplePool.Spawn(prefab_missile, FirePoint.position + Vector3.left * 0.3f, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z - 2 * deltaAngle));
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }

        public void LaserFire() => StartCoroutine(ienumLaserFire());

        private IEnumerator ienumLaserFire()
        {
            yield return new WaitForSeconds(2);
            audioChargeLaser.Play();
            partEnergyCharge.Play();
            yield return new WaitForSeconds(3);
            // Sets the onboarding manager's isHurt flag at the moment the laser appears, 5 seconds
            // after LaserFire is called.
            Singleton<OnboardingManager>.instance.isHurt = true;
            CameraShake.instance.Shake(5f, 0.2f, 0.2f);
            audioChargeLaser.Stop();
            audioImpactLaser.Play();
            partEnergyCharge.Stop();
            laserLine.SetActive(true);
        }

        public void StopLaserFire()
        {
            // Also cancels a laser sequence that is still waiting to fire.
            StopAllCoroutines();
            partEnergyCharge.Stop();
            audioChargeLaser.Stop();
            partMuzzleLaser.Stop();
            LaserAnimator.SetTrigger(hashTriggerExitLaser);
        }
    }
}
