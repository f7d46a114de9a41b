/*
 * Runs the boss's two small guns. OnFireState1 starts an endless cycle: a ten-shot stream from
 * each gun while both guns sweep between -20 and +10 degrees, then a 1.5-second pause, and the
 * same again in the other direction. Streams run as separate coroutines, so firing and turning
 * overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
    public class BOSS_Onboarding_SmallGun : MonoBehaviour
    {
        public GameObject prefab_bullet_1;
        public Transform[] _Guns;
        public ParticleSystem[] MuzzleFlashs;
        public AudioSource audioShot;

        public void OnFireState1() => StartCoroutine(ienumState1());
        private IEnumerator ienumState1()
        {
            YieldInstruction wait4fire = new WaitForSeconds(1.5f);

            for (int i = 0; i < _Guns.Length; i++)
            {
                // Resets the guns so the first sweep starts from 0 degrees.
                _Guns[i].localRotation = Quaternion.Euler(0, 0, 0);
            }

            while (true)
            {
                // Gun 1 starts half a second after gun 0, and each stream is ten shots 0.12
                // seconds apart, 1.2 seconds in all; _Guns and MuzzleFlashs need at least two
                // entries.
                StartCoroutine(ienumSpawnBullet(prefab_bullet_1, _Guns[0], 0f, 0.12f, 10, MuzzleFlashs[0]));
                StartCoroutine(ienumSpawnBullet(prefab_bullet_1, _Guns[1], 0.5f, 0.12f, 10, MuzzleFlashs[1]));

                yield return rotateToLeft();
                yield return wait4fire;

                StartCoroutine(ienumSpawnBullet(prefab_bullet_1, _Guns[0], 0f, 0.12f, 10, MuzzleFlashs[0]));
                StartCoroutine(ienumSpawnBullet(prefab_bullet_1, _Guns[1], 0.5f, 0.12f, 10, MuzzleFlashs[1]));

                yield return rotateToRight();
                yield return wait4fire;
            }
        }

        private IEnumerator rotateToRight()
        {
            var angle = 15f;
            var speed = 15f;
            // 2 × 15 / 15 = 2 seconds, and at 15 degrees per second that covers the 30 degrees
            // from -20 to the +10 target.
            float t = (2 * angle / speed);
            while (t > 0)
            {
                t -= Time.deltaTime;
                for (int i = 0; i < _Guns.Length; i++)
                {
                    _Guns[i].localRotation = Quaternion.RotateTowards(_Guns[i].localRotation, Quaternion.Euler(0, 0, angle - 5), speed * Time.deltaTime);
                }
                yield return null;
            }
        }

        private IEnumerator rotateToLeft()
        {
            var angle = 15f;
            var speed = 15f;
            // The first left sweep starts at 0, so it reaches the -20 target after about 1.3
            // seconds and holds there for the rest of the time.
            float t = (2 * angle / speed);
            while (t > 0)
            {
                t -= Time.deltaTime;
                for (int i = 0; i < _Guns.Length; i++)
                {
                    _Guns[i].localRotation = Quaternion.RotateTowards(_Guns[i].localRotation, Quaternion.Euler(0, 0, -angle - 5), speed * Time.deltaTime);
                }
                yield return null;
            }
        }

        private IEnumerator ienumSpawnBullet(GameObject _prefab, Transform FirePoint, float _delay, float _delayShot, int _fireRate, ParticleSystem _muzzle, float _amplitudeAngle = 0, int _audioIndex = 0)
        {
            yield return new WaitForSeconds(_delay);
            YieldInstruction delayShot = new WaitForSeconds(_delayShot);
            for (int i = 0; i < _fireRate; i++)
            {
                audioShot.Play();
                _muzzle.Play();
                // Bullets appear 0.5 units behind the gun along its up axis and keep the gun's
                // rotation when _amplitudeAngle is 0, as in every call here; otherwise they spread
                // randomly around gun 0's angle.
                SimplePool.Spawn(_prefab, FirePoint.position + FirePoint.up * - 0.5f,
                _amplitudeAngle == 0 ? FirePoint.rotation : Quaternion.Euler(0, 0, _Guns[0].eulerAngles.z + Random.Range(-_amplitudeAngle, _amplitudeAngle)));
                yield return delayShot;
            }
        }
    }
}
