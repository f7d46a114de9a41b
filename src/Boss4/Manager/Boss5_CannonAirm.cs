/*
 * A boss weapon part that, once OnFire is called, becomes hittable and runs one of two endless
 * attack patterns chosen by isRight. The right pattern turns the part toward the player while
 * firing pooled bullets from random fire points. The left pattern shows GunLeft and sweeps it
 * between +15 and -15 degrees while spawning prefab_blame objects. Attack timings and counts are
 * read from StaticVariable.Choose_difficultly when each attack coroutine starts. OnStopFire ends
 * every coroutine, sound and particle, disables the collider and asks Boss5_Controller to change
 * state, and OnDestroyWeapon asks it to update state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
    public class Boss5_CannonAirm : MonoBehaviour , IBoss4
    {
        private Boss5_HealthManager healthManager;
        private Transform m_transform;
        public GameObject prefab_bullet_right;
        public bool isRight;
        public Transform[] FirePoints;
        //Left
        public GameObject GunLeft;
        public ParticleSystem EmberParticle;
        public AudioSource audioShot;
        private Collider2D m_collider;
        public GameObject prefab_blame;
        private Coroutine coroutineBlameFire;

        void Awake()
        {
            // A Boss5_HealthManager must sit on the same GameObject, because this component
            // registers itself as its IBoss4 listener here.
            healthManager = GetComponent<Boss5_HealthManager>();
            healthManager.registerListener(this);

            // The transform is cached because the rotation coroutines read and write it every
            // frame.
            m_transform = transform;
            m_collider = GetComponent<Collider2D>();
        }

        public void OnFire()
        {
            healthManager.isHurt = true;
            // The collider is on only between OnFire and OnStopFire, so hits register only while
            // this part is attacking.
            m_collider.enabled = true;
            // Only one pattern runs per instance, so the tracking coroutine and the left-side
            // sweeps never fight over the rotation.
            if (isRight)
            {
                OnFireRight();
                StartCoroutine(rotateFollowPlayer());
            }
            else
            {
                OnFireLeft();
                GunLeft.SetActive(true);
            }
        }

        public void OnStopFire()
        {
            // This stops every coroutine started on this component, including the tracking loop,
            // the firing loops and coroutineBlameFire.
            StopAllCoroutines();
            audioShot.Stop();
            // Only the left pattern plays EmberParticle, so a right-side instance may leave it
            // unassigned.
            if (EmberParticle != null)
            {
                EmberParticle.Stop();
            }
            m_collider.enabled = false;
            Singleton<Boss5_Controller>.instance.ChangeStateBoss();
        }

        public void OnDestroyWeapon()
        {
            Singleton<Boss5_Controller>.instance.UpdateState();
        }

        /// <summary>
        /// The angle comes from the vector pointing from the player to the cannon. With the player
        /// straight below, direction is (0,1): Atan2 gives 90, and minus 90 gives 0. With the
        /// player to the right, direction is (-1,0): 180 - 90 = 90, which the clamp cuts to 60.
        /// </summary>
        IEnumerator rotateFollowPlayer()
        {
            Transform m_target = PlayerClient.instance.transform;
            Vector3 tempAngle2bullet = Vector3.zero;
            float rotateSpeed = 2f;
            while (true)
            {
                // If the player transform has been destroyed, it is fetched again and rotation is
                // skipped that frame.
                if (m_target == null)
                {
                    m_target = PlayerClient.instance.transform;
                }
                else
                {
                    Vector3 direction = m_transform.position - m_target.position;
                    direction.Normalize();
                    tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);

                    tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -60, 60);
                    // Lerping by 2*deltaTime closes a share of the remaining angle each frame, so
                    // the turn eases out instead of snapping.
                    m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                }
                yield return null;
            }
        }

        void OnFireRight()
        {
            StartCoroutine(ienumOnFireRight());
        }

        IEnumerator ienumOnFireRight()
        {
            // Difficulty 0, or any value other than 1 and 2, gives 5 shots 0.3 s apart. Level 1
            // gives 6 shots at 0.23 s and level 2 gives 7 at 0.16 s. The 3 s gap between bursts is
            // the same at every level.
            YieldInstruction delayShot = new WaitForSeconds(0.3f);
            YieldInstruction wait4Fire = new WaitForSeconds(3);
            int fireRate = 5;

            float _amplitudeAngle = 10;

            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    delayShot = new WaitForSeconds(0.23f);
                    fireRate = 6;
                    break;
                case 2:
                    delayShot = new WaitForSeconds(0.16f);
                    fireRate = 7;
                    break;
            }
            
            yield return new WaitForSeconds(3f);

            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot.Play();

                    // FirePoints must not be empty. Each shot picks a random point and adds up to
                    // ±10 degrees to that point's z angle.
                    int r = UnityEngine.Random.Range(0, FirePoints.Length);
                    SimplePool.Spawn(prefab_bullet_right, FirePoints[r].position, Quaternion.Euler(0, 0, FirePoints[r].eulerAngles.z + UnityEngine.Random.Range(-_amplitudeAngle, _amplitudeAngle)));

                    yield return delayShot;
                }
                yield return wait4Fire;
            }
        }

        void OnFireLeft()
        {
            StartCoroutine(ienumOnFireLeft());
        }

        IEnumerator ienumOnFireLeft()
        {
            // The defaults are 3 sweeps, 1 s apart, with 4.5 s pauses. Level 1 gives 4 sweeps, 0.8
            // s and 4 s, and level 2 gives 5 sweeps, 0.6 s and 3.5 s. The first attack also waits
            // one wait4fire.
            WaitForSeconds wait4fire = new WaitForSeconds(4.5f);
            WaitForSeconds delay = new WaitForSeconds(1);
            int fireRate = 3;

            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    wait4fire = new WaitForSeconds(4);
                    delay = new WaitForSeconds(0.8f);
                    fireRate = 4;
                    break;
                case 2:
                    wait4fire = new WaitForSeconds(3.5f);
                    delay = new WaitForSeconds(0.6f);
                    fireRate = 5;
                    break;
            }

            yield return wait4fire;
            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    EmberParticle.Play();
                    // Particles, spawning and sound start together. Yielding the two rotation
                    // coroutines runs them one after the other, then all three effects stop before
                    // the delay. The stored handle lets only the spawn loop be stopped.
                    coroutineBlameFire = StartCoroutine(ienumOnSpawnBlame());

                    audioShot.Play();
                    yield return rotateToRight();
                    yield return rotateToLeft();

                    EmberParticle.Stop();
                    StopCoroutine(coroutineBlameFire);
                    audioShot.Stop();
                    yield return delay;
                }

                yield return wait4fire;
            }
        }

        IEnumerator ienumOnSpawnBlame()
        {
            // The loop spawns at GunLeft with ±3 degrees of jitter, about 25 per second at most,
            // until its handle is stopped.
            YieldInstruction delay = new WaitForSeconds(0.04f);
            while (true)
            {
                SimplePool.Spawn(prefab_blame, GunLeft.transform.position, Quaternion.Euler(0, 0, GunLeft.transform.eulerAngles.z + UnityEngine.Random.Range(-3f, 3f)));
                yield return delay;
            }
        }

        IEnumerator rotateToRight()
        {
            // The time t = 2*15/40 = 0.75 s at 40 degrees per second allows 30 degrees of travel,
            // enough to swing from -15 to +15. RotateTowards stops at the target, so any time left
            // over holds still.
            float currentAngle = m_transform.eulerAngles.z;
            float angle = 15;
            float speed = 40;
            float t = 2 * angle / speed;
            while (t > 0)
            {
                t -= Time.deltaTime;
                m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, Quaternion.Euler(0, 0, angle), speed * Time.deltaTime);
                yield return null;
            }
        }

        IEnumerator rotateToLeft()
        {
            float currentAngle = m_transform.eulerAngles.z;
            float angle = 15;
            float speed = 40;
            // This mirrors rotateToRight, moving toward -15 degrees within the same 0.75 s.
            float t = 2 * angle / speed;

            while (t > 0)
            {
                t -= Time.deltaTime;
                m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, Quaternion.Euler(0, 0, -angle), speed * Time.deltaTime);
                yield return null;
            }
        }

        public void DeactiveBurnEffect()
        {
            // SetActive(false) hides the burn object at once.
            healthManager._burnEffect.SetActive(false);
        }

        public void StopBurnEffect()
        {
            // Stop only ends emission, so particles already emitted fade out. _burnEffect must
            // carry a ParticleSystem.
            healthManager._burnEffect.GetComponent<ParticleSystem>().Stop();
        }
    }
}
