/*
 * A second boss weapon part that uses the same IBoss4 start and stop calls as Boss5_CannonAirm,
 * with isRight choosing the pattern. The right pattern uses DOTween to swing to a random angle,
 * fires a 12-shot burst, and schedules the next swing from the tween's completion callback. The
 * left pattern turns toward the player and fires five-bullet fans in timed volleys. OnStopFire and
 * PauseFireRight therefore kill both the coroutines and the tweens on the transform, because the
 * right loop lives in tween callbacks rather than in a coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Boss4.Manager
{
    public class Boss5_CannonWing : MonoBehaviour, IBoss4
    {
        private Boss5_HealthManager healthManager;
        private Transform tf_player;
        private Transform m_transform;
        public bool isRight;
        public GameObject prefab_bullet_right;
        public GameObject prefab_bullet_left;
        public Transform FirePoint;
        public AudioSource audioShot;
        private Collider2D m_collider;

        void Awake()
        {
            healthManager = GetComponent<Boss5_HealthManager>();
            healthManager.registerListener(this);

            m_transform = transform;
            m_collider = GetComponent<Collider2D>();
        }

        public void OnFire()
        {
            healthManager.isHurt = true;
            // The collider is enabled only while firing, and OnStopFire turns it off again.
            m_collider.enabled = true;
            if (isRight)
            {
                OnFireRight();
            }
            else
            {
                OnFireLeft();
                StartCoroutine(rotateFollowPlayer());
            }
        }

        public void OnStopFire()
        {
            StopAllCoroutines();
            // StopAllCoroutines alone would leave the tween chain running. DOKill without
            // completing also skips OnComplete, so firing cannot restart.
            m_transform.DOKill();
            m_collider.enabled = false;
            Singleton<Boss5_Controller>.instance.ChangeStateBoss();
        }

        public void OnDestroyWeapon()
        {
            Singleton<Boss5_Controller>.instance.UpdateState();
        }

        /// <summary>
        /// This uses the same aim as Boss5_CannonAirm, but with no clamp and half the turn rate, so
        /// the part can face any direction.
        /// </summary>
        IEnumerator rotateFollowPlayer()
        {
            Transform m_target = PlayerClient.instance.transform;
            Vector3 tempAngle2bullet = Vector3.zero;
            float rotateSpeed = 1f;
            while (true)
            {
                if (m_target == null)
                {
                    m_target = PlayerClient.instance.transform;
                }
                else
                {
                    Vector3 direction = m_transform.position - m_target.position;
                    direction.Normalize();
                    tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
                    m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                }
                yield return null;
            }
        }

        void OnFireRight()
        {
            // This is the pause before each swing: 4 s by default, 3 s at level 1 and 2 s at level
            // 2.
            float delay = 4;
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    delay = 3;
                    break;
                case 2:
                    delay = 2;
                    break;
            }

            int randomAngle = UnityEngine.Random.Range(0, 2);
            // The random sign picks one of two ranges, so the target is 10 to 45 degrees to either
            // side and never within 10 degrees of zero. Speed-based 60 means 60 degrees per
            // second, so a swing from 0 to 30 takes 0.5 s after the delay.
            float targetAngle = randomAngle == 0 ? UnityEngine.Random.Range(-45f, -10f) : UnityEngine.Random.Range(10f, 45f);
            m_transform.DORotate(new Vector3(0, 0, targetAngle), 60).SetSpeedBased(true).SetEase(Ease.InOutSine).SetDelay(delay).OnComplete(() =>
            {
                // The burst starts and the next swing is scheduled at the same moment. The burst
                // lasts about 12 × 0.08 ≈ 0.96 s, which fits inside the next tween's delay of at
                // least 2 s, so the cannon holds still while firing.
                StartCoroutine(ienumOnFireRight());
                OnFireRight();
            });
        }



        IEnumerator ienumOnFireRight()
        {
            YieldInstruction delayShot = new WaitForSeconds(0.08f);

            int fireRate = 12;
            // The sound plays once per burst, and every shot follows FirePoint's current rotation.
            audioShot.Play();
            for (int i = 0; i < fireRate; i++)
            {
                SimplePool.Spawn(prefab_bullet_right, FirePoint.position, FirePoint.rotation);
                yield return delayShot;
            }
        }

        public void PauseFireRight()
        {
            // This does the same teardown as OnStopFire but leaves the collider on and does not
            // notify the controller. Within this class, only OnFire starts firing again.
            StopAllCoroutines();
            m_transform.DOKill();
        }

        void OnFireLeft()
        {
           

            StartCoroutine(ienumOnFireLeft());
        }

        IEnumerator ienumOnFireLeft()
        {
            // The defaults are 6 volleys 1 s apart. Level 1 gives 7 at 0.85 s and level 2 gives 8
            // at 0.7 s. The 5 s pause and the 3 s wind-up are the same at every level.
            YieldInstruction delayShot = new WaitForSeconds(1f);
            YieldInstruction wait4Fire = new WaitForSeconds(5);

            int fireRate = 6;
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    delayShot = new WaitForSeconds(0.85f);
                    fireRate = 7;
                    break;
                case 2:
                    delayShot = new WaitForSeconds(0.7f);
                    fireRate = 8;
                    break;
            }
            float _amplitudeAngle = 30;

            yield return new WaitForSeconds(3);

            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot.Play();
                    // One offset is shared by all five bullets, so the -30 to +30 fan shifts as a
                    // whole. An offset of 10 gives angles of -20, -5, 10, 25 and 40 around
                    // FirePoint.
                    float randomAngle = UnityEngine.Random.Range(-15f, 15f);
                    SimplePool.Spawn(prefab_bullet_left, FirePoint.position, Quaternion.Euler(0,0, FirePoint.eulerAngles.z + randomAngle));
                    SimplePool.Spawn(prefab_bullet_left, FirePoint.position, Quaternion.Euler(0,0, FirePoint.eulerAngles.z + 15 +randomAngle));
                    SimplePool.Spawn(prefab_bullet_left, FirePoint.position, Quaternion.Euler(0,0, FirePoint.eulerAngles.z + 30 +randomAngle));
                    SimplePool.Spawn(prefab_bullet_left, FirePoint.position, Quaternion.Euler(0,0, FirePoint.eulerAngles.z - 15 +randomAngle));
                    SimplePool.Spawn(prefab_bullet_left, FirePoint.position, Quaternion.Euler(0,0, FirePoint.eulerAngles.z - 30 +randomAngle));

                    yield return delayShot;
                }

                yield return wait4Fire;
            }
        }

        public void DeactiveBurnEffect()
        {
            // This hides the burn object at once, while StopBurnEffect only halts emission.
            healthManager._burnEffect.SetActive(false);
        }

        public void StopBurnEffect()
        {
            healthManager._burnEffect.GetComponent<ParticleSystem>().Stop();
        }
    }
}
