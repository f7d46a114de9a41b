/*
 * Four fire points shoot two bullet patterns, each started by its own public method. This weapon
 * does not register with a health manager. OnStopFire only stops running coroutines; it leaves
 * colliders, the controller and its own enabled flag untouched.
 */
using System.Collections;
using UnityEngine;
using Boss4.Manager;

namespace Boss4.Manager
{
    public class Boss6_SmallGuns : MonoBehaviour, IBoss4
    {
        public Transform[] FirePoints;
        public GameObject prefab_bullet_1;
        public GameObject prefab_bullet_2;
        public AudioSource audioMissileLauch;
        public AudioSource audioSignal;
        
        void Awake(){
        }

        public void OnDestroyWeapon(){
        }

        public void OnFire(){
            
        }

        public void OnStopFire(){
            StopAllCoroutines();
        }

        public void OnFireStateOne(){
            StartCoroutine(ienumFireStateOne());
        }

        /// <summary>
        /// Fires in the order 0, 2, 1, 3, five times over: 20 shots 0.5 s apart, about 10 s per
        /// call. Calling again before it ends runs a second sequence alongside the first.
        /// </summary>
        IEnumerator ienumFireStateOne(){
            int fireRate = 5;
            YieldInstruction delayShot = new WaitForSeconds(0.5f);

            for (int i = 0; i < fireRate; ++i){
                SimplePool.Spawn(prefab_bullet_1, FirePoints[0].position, FirePoints[0].rotation);
                yield return delayShot;
                SimplePool.Spawn(prefab_bullet_1, FirePoints[2].position, FirePoints[2].rotation);
                yield return delayShot;
                SimplePool.Spawn(prefab_bullet_1, FirePoints[1].position, FirePoints[1].rotation);
                yield return delayShot;
                SimplePool.Spawn(prefab_bullet_1, FirePoints[3].position, FirePoints[3].rotation);
                yield return delayShot;
            }
        }

        public void OnFireStateTwo(){
            StartCoroutine(ienumFireStateTwo());
        }

        IEnumerator ienumFireStateTwo(){
            YieldInstruction delayShot = new WaitForSeconds(0.1f);
            // Both sounds are null-checked, so this pattern works with no audio assigned.
            if(audioMissileLauch != null) audioMissileLauch.Play();
            // One shot from each fire point in order 0 to 3, 0.1 s apart. The signal plays with
            // the last shot, with no final wait.
            SimplePool.Spawn(prefab_bullet_2, FirePoints[0].position, FirePoints[0].rotation);
            yield return delayShot;
            SimplePool.Spawn(prefab_bullet_2, FirePoints[1].position, FirePoints[1].rotation);
            yield return delayShot;
            SimplePool.Spawn(prefab_bullet_2, FirePoints[2].position, FirePoints[2].rotation);
            yield return delayShot;
            SimplePool.Spawn(prefab_bullet_2, FirePoints[3].position, FirePoints[3].rotation);
            if(audioSignal != null) audioSignal.Play();
        }
    }

}
