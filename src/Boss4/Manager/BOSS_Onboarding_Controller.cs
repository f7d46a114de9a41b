/*
 * Runs the onboarding boss fight as a chain of DOTween callbacks. Start waits half a second, shows
 * the villain's line and flies the boss in; on arrival the small guns and missile loop start and
 * the boss sways left and right. On its second check the iState counter ends the sway, stops every
 * weapon coroutine and begins the final sequence, where the laser sweeps across the screen while
 * both arm cannons fire and is then switched off. Touching the boss body also deals damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Boss4.Manager
{
    public class BOSS_Onboarding_Controller : MonoBehaviour
    {
        public BOSS_Onboarding_SmallGun SmallGunLeft;
        public BOSS_Onboarding_SmallGun SmallGunRight;
        public BOSS_Onboarding_MainCannon MainCannon;
        public BOSS_Onboarding_CannonAirm[] CannonAirms;

        private Transform m_transform;
        /// <summary>
        /// m_transform moves and tilts the whole boss, while container_transform, its first child,
        /// only bobs, so killing tweens on the boss never stops the hover.
        /// </summary>
        private Transform container_transform;
        private int iState;
        private float minMoveSpeedDuration = 4;
        private float maxMoveSpeedDuration = 6.5f;

        private void Awake()
        {
            m_transform = transform;
            container_transform = m_transform.GetChild(0);
        }

        private void OnEnable()
        {
            
        }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(0.5f);
            OnboardingManager.instance.ShowConversationTextOfVillain(OnboardingManager.instance.GetLocalizedValue("onboarding_introduction_3"));
            Appear();
        }

        private void HoveringLoop()
        {
            // SetSpeedBased turns 0.2 into a speed in units per second, so each 0.2-unit leg
            // between -0.1 and 0.1 takes about one second; the two callbacks recurse without end.
            container_transform.DOLocalMoveY(-0.1f, 0.2f).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(() =>
            {
                container_transform.DOLocalMoveY(0.1f, 0.2f).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    HoveringLoop();
                });
            });
        }

        private void Appear()
        {
            HoveringLoop();
            m_transform.DOMove(new Vector3(0,  3.5f), 8).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                SmallGunFire();
                MoveLeft();
            });
        }

        private void MoveLeft()
        {
            // Clears any tween left on the boss transform so two moves or rotations never fight
            // over it; DOKill(false) does not run their OnComplete callbacks.
            m_transform.DOKill(false);
            var duration = Random.Range(minMoveSpeedDuration, maxMoveSpeedDuration);
            m_transform.DORotate(new Vector3(0, 0, 5), duration).SetSpeedBased(false).SetEase(Ease.InOutSine);
            m_transform.DOMove(new Vector3(Random.Range(-1.5f, -1f), Random.Range(3f, 4f), 0), duration).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                m_transform.DOKill(false);
                // Runs after each left leg: the first check continues to a right leg and the
                // second ends the sway, so the boss goes left, right, left and then into the final
                // state.
                if (CheckState()) return;
                duration = Random.Range(minMoveSpeedDuration, maxMoveSpeedDuration);
                m_transform.DORotate(new Vector3(0, 0, -5), duration).SetSpeedBased(false).SetEase(Ease.InOutSine);
                m_transform.DOMove(new Vector3(Random.Range(1, 1.5f), Random.Range(3f, 4f), 0), duration).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    MoveLeft();
                });
            });
        }

        private void SmallGunFire()
        {
            SmallGunLeft.OnFireState1();
            SmallGunRight.OnFireState1();
            MainCannon.MissileFire();
        }

        private bool CheckState()
        {
            iState++;
            if (iState > 1)
            {
                m_transform.DOKill(false);
                // StopAllCoroutines on each weapon also ends the bullet streams it started,
                // because they run on the same component.
                SmallGunLeft.StopAllCoroutines();
                SmallGunRight.StopAllCoroutines();
                MainCannon.StopAllCoroutines();
                FinalSate();
                return true;
            }
            return false;
        }

        private void FinalSate()
        {
            OnboardingManager.instance.ShowConversationTextOfVillain(OnboardingManager.instance.GetLocalizedValue("onboarding_introduction_4"));
            m_transform.DORotate(Vector3.zero, 6.5f).SetSpeedBased(false).SetEase(Ease.InOutSine);
            m_transform.DOMove(new Vector3(0, 5), 6.5f).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                LaserFire();
            });
        }

        private void LaserFire()
        {
            // MainCannon.LaserFire waits 2 seconds and then charges for 3, so the laser appears
            // about 5 seconds from here, 1.5 seconds before the delayed 4.5-second swing to the
            // left ends.
            MainCannon.LaserFire();

            OnboardingManager.instance.ShowConversationText(OnboardingManager.instance.GetLocalizedValue("onboarding_introduction_5"), false, 2);
            m_transform.DOMove(new Vector3(-1.5f, 5), 4.5f).SetEase(Ease.InOutSine).SetSpeedBased(false).SetDelay(2);
            m_transform.DORotate(new Vector3(0, 0, -15), 4.5f).SetEase(Ease.InOutSine).SetSpeedBased(false).SetDelay(2).OnComplete(() =>
            {
                // CannonAirms needs at least two entries.
                CannonAirms[0].OnFire();
                CannonAirms[1].OnFire();
                
                m_transform.DORotate(new Vector3(0, 0, 20), 3).SetSpeedBased(false).SetEase(Ease.InOutSine);
                // The laser sweeps from x -1.5 to 1.5 over 3 seconds and returns to centre over 3
                // more before StopLaserFire runs.
                m_transform.DOMoveX(1.5f, 3).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    m_transform.DORotate(Vector3.zero, 3).SetSpeedBased(false).SetEase(Ease.InOutSine);
                    m_transform.DOMoveX(0, 3).SetSpeedBased(false).SetEase(Ease.InOutSine).OnComplete(() =>
                    {
                        MainCannon.StopLaserFire();
                    });
                });
            });
        }

        private void OnTriggerEnter2D(Collider2D _other)
        {
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(1000);
            }
            else if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(1000);
            }
        }

        private void OnTriggerStay2D(Collider2D _other)
        {
            // Body contact repeats the 1000 damage every third frame while the collider overlaps,
            // in the same way as the laser.
            if (Time.frameCount % 3 == 0)
            {
                if (_other.tag == "Player")
                {
                    PlayerClient.instance.DecreaHealth(1000);
                }
                else if (_other.tag == "SupportShip")
                {
                    SupportShip.instance.DecreaHealth(1000);
                }
            }
        }
    }
}
