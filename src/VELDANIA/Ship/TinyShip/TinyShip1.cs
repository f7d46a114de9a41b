/*
 * Tiny ship with two guns that sweep back and forth in opposite directions and fire short bursts.
 * After delayReady, StartFire starts rotateback on each gun, one toward -10 and the other toward
 * 10 degrees. Each completed tween starts the next sweep, and on the first gun it also starts a
 * threadShoot burst from both guns. OnDisable stops coroutines and kills both tweens, which ends
 * the sweep chain.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace VELDANIA.Ship.TinyShip
{
    public class TinyShip1 : BaseTinyShip
    {
        public Transform[] FirePoints;
        public GameObject m_bullet;
        private float amplitude;
        private int totalbullet;
        private float fireRate = 0.5f;
        private float maxAmplitude = 5.0f;

        protected override void OnEnable()
        {
            base.OnEnable();
            // One tenth of the base damage: 300 gives 30 per bullet.
            damage1Bullet = baseDamageShip / 10;
            StartCoroutine(StartFire());
        }

        IEnumerator StartFire()
        {
            yield return new WaitForSeconds(StaticVariable.delayReady);
            rotateback(FirePoints[0], -10);
            rotateback(FirePoints[1], 10);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
            FirePoints[0].DOKill();
            FirePoints[1].DOKill();
        }

        IEnumerator threadShoot()
        {
            WaitForSeconds delay = new WaitForSeconds(fireRate);
            for (int i = 0; i < 5; i++)
            {
                // One random offset within ±5 degrees is shared by both guns for each shot.
                amplitude = Random.Range(-maxAmplitude, maxAmplitude);
                // Spawned 0.35 units ahead along the gun's facing.
                SimplePool.Spawn(m_bullet, FirePoints[0].position + FirePoints[0].up * 0.35f, Quaternion.Euler(0, 0, FirePoints[0].rotation.eulerAngles.z + amplitude));
                SimplePool.Spawn(m_bullet, FirePoints[1].position + FirePoints[1].up * 0.35f, Quaternion.Euler(0, 0, FirePoints[1].rotation.eulerAngles.z + amplitude));
                // Five shots 0.02–0.05 s apart, so a burst lasts 0.1–0.25 s and fits inside one
                // 0.9 s sweep.
                yield return new WaitForSeconds(Random.Range(0.02f, 0.05f));
            }
            yield return delay;
        }

        /// <summary>
        /// Each call for the first gun fires a burst from both guns; each call turns to the given
        /// angle over 0.9 seconds, then calls itself again with the angle flipped. This makes an endless sweep between -10 and 10 degrees
        /// with a burst at each turn.
        /// </summary>
        void rotateback(Transform _tranform, float anglerotate)
        {
            if (_tranform == FirePoints[0])
                StartCoroutine(threadShoot());
            // Killing the gun's current tween first keeps tweens from stacking on the same
            // transform.
            _tranform.DOKill();
            _tranform.DOLocalRotate(new Vector3(0, 0, anglerotate), 0.9f).OnComplete(() =>
            {
                rotateback(_tranform, -anglerotate);
            });
        }

        IEnumerator CheckTotalBullet()
        {
            totalbullet = 0;
            yield return new WaitForSeconds(5.0f);
            yield return StartCoroutine(CheckTotalBullet());
        }
    }
}
