/*
 * OnFire starts a coroutine that fires one arm cannon: ten pooled bullets 0.2 seconds apart, each
 * with random spread, so one burst lasts about two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
    public class BOSS_Onboarding_CannonAirm : MonoBehaviour
    {
        public GameObject prefab_bullet;
        public Transform FirePoint;
        public ParticleSystem MuzzleFlash;
        public AudioSource audioSignal;

        public void OnFire() => StartCoroutine(ienumOnFire());

        private IEnumerator ienumOnFire()
        {
            int fireRate = 10;
            YieldInstruction delayShot = new WaitForSeconds(0.2f);
            for (int i = 0; i < fireRate; i++)
            {
                // The signal sound plays on shots 0 and 5 only.
                if (i % 5 == 0)
                {
                    audioSignal.Play();
                }
                MuzzleFlash.Play();
                // The same random offset is used for x and y, so spawn points lie on a diagonal
                // through FirePoint; the heading is random within ±70 degrees.
                SimplePool.Spawn(prefab_bullet, FirePoint.position + (Vector3)Vector2.one * Random.Range(-0.3f, 0.3f), Quaternion.Euler(0, 0, Random.Range(-70f, 70f)));
                yield return delayShot;
            }
        }

    }
}
