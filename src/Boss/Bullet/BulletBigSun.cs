/*
 * A large bullet with a three-step life. MakeBullet plays its create animation, then StartMoving
 * or SunHandStartMove detaches it and flies it to targetPoint. On arrival, unleashBullet emits
 * waves of small pooled bullets from the children of the current fire point set before returning
 * this object to the pool. SunHandStartMove first picks one of several fire point sets, spins it
 * randomly and offsets the target height.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Boss.Bullet{
    public class BulletBigSun : MonoBehaviour
    {
        public GameObject smallSunPrefab;
        public Animator _animator;
        public Transform firepoints;
        public Transform targetPoint;
        public float speedMove;
        public AnimationCurve curveMove;
        public int maxSpawnSmallBullet;
        
        private const string state_make_bullet = "BigSun_Create";
        private const string state_unleash = "BigSun_Unleash";

        public Transform[] firePointDirect;
        public AudioSource sound_move;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        /// <summary>
        /// An animator speed of 1 over timeMake ties the create state's playback to the requested
        /// time; 0.5 gives speed 2.
        /// </summary>
        public void MakeBullet(float timeMake)
        {
            _animator.speed = 1f / timeMake;
            _animator.Play(state_make_bullet,0,0);
        }

        public void StartMoving(float timeUnleash,float speedSmallBullet)
        {
            // Detaching lets the bullet fly independently of whatever spawned it.
            transform.parent = null;
            if (sound_move != null)
            {
                sound_move.Play();
            }
            // speedMove is in units per second because the move is speed based; unleashing starts
            // only on arrival.
            transform.DOMove(targetPoint.position, speedMove).SetSpeedBased(true).SetEase(curveMove).OnComplete(() =>
            {
                StartCoroutine(unleashBullet(timeUnleash,speedSmallBullet));
            });
        }

        IEnumerator unleashBullet(float timeUnleash,float speedSmallBullet)
        {
            _animator.speed = 1f / timeUnleash;
            _animator.Play(state_unleash,0,0);
            
            // For example, timeUnleash 2 with 4 waves gives 0.5 seconds between waves. Each wave
            // fires one small bullet per firepoints child, each set to speedSmallBullet.
            float delaySpawn= timeUnleash / maxSpawnSmallBullet;
            for (int i = 0; i < maxSpawnSmallBullet; i++)
            {
                for (int a = 0; a < firepoints.childCount; a++)
                {
                    SimplePool.Spawn(smallSunPrefab, firepoints.GetChild(a).position, firepoints.GetChild(a).rotation).GetComponent<BulletDirect>().speed = speedSmallBullet;
                }

                yield return new WaitForSeconds(delaySpawn);
            }
            
            // The bullet returns to the pool after its last wave instead of being destroyed.
            SimplePool.Despawn(gameObject);
        }

        public void SunHandStartMove(float timeUnleash,float speedSmallBullet,int totalDirection)
        {
            // totalDirection is one-based: 1 selects firePointDirect[0].
            firepoints = firePointDirect[totalDirection - 1];
            transform.parent = null;
            // A spin of 0 to 359 degrees varies the burst angle.
            firepoints.localRotation=Quaternion.Euler(0,0,Random.Range(0,360));
            if (sound_move != null)
            {
                sound_move.Play();
            }
            // The target's y is shifted by up to one unit either way.
            transform.DOMove(targetPoint.position+new Vector3(0,Random.Range(-1f,1f),0), speedMove).SetSpeedBased(true).SetEase(curveMove).OnComplete(() =>
            {
                StartCoroutine(unleashBullet(timeUnleash,speedSmallBullet));
            });
        }
    }
}
