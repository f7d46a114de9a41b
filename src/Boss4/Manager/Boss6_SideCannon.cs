/*
 * Launches a quick stream of five missiles from one fire point on OnFire. It shuts down through
 * the same stop path as the turrets: coroutines stopped, collider off, Boss6_Controller singleton
 * notified, component disabled.
 */
using System.Collections;
using UnityEngine;
using Boss4.Manager;

namespace Boss4.Manager
{
    public class Boss6_SideCannon : MonoBehaviour, IBoss4
    {
        private Boss6_HealthManager healthManager;
        public Transform FirePoint;
        public GameObject prefab_represent_missile;
        public AudioSource audioMissileLauch;
        public AudioSource audioSignal;
        
        void Awake(){
            healthManager = GetComponent<Boss6_HealthManager>();
            healthManager.registerListener(this);
        }

        public void OnFire(){
            StartCoroutine(ienumOnFire());
        }

        public void OnStopFire(){
            StopAllCoroutines();

            GetComponent<Collider2D>().enabled = false;
            Singleton<Boss6_Controller>.instance.UpdateState();

            this.enabled= false;
        }

        public void OnDestroyWeapon(){

        }

        /// <summary>
        /// The launch sound plays at the start, then one missile leaves every 0.15 s (about 0.75 s
        /// in all). The signal sound plays once the last delay has passed.
        /// </summary>
        IEnumerator ienumOnFire(){
            YieldInstruction delay = new WaitForSeconds(0.15f);
            int fireRate = 5;

            audioMissileLauch.Play();

            for (int i = 0; i < fireRate; ++i){
                SimplePool.Spawn(prefab_represent_missile, FirePoint.position, FirePoint.rotation);
                yield return delay;
            }
            audioSignal.Play();
        }
    }

}
