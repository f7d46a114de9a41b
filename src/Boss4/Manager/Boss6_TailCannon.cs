/*
 * Tail turret that, once OnFire is called, locks onto the player, enables its collider and fires
 * paired bullets in repeating bursts. Update aims only after OnFire has set the target, turning
 * within ±60° of zero. OnStopFire stops the bursts, disables the collider, has the
 * Boss6_Controller singleton update its state and disables this component, which also halts
 * aiming.
 */
using System.Collections;
using UnityEngine;
using Boss4.Manager;

namespace Boss4.Manager
{
    public class Boss6_TailCannon : MonoBehaviour, IBoss4
    {
        private Boss6_HealthManager healthManager;
        private Transform m_Transform;
        private Transform m_Target;
        public Transform[] FirePoints;
        public ParticleSystem[] Muzzles;
        public GameObject prefab_bullet;
        public AudioSource audioShot;

        Vector3 tempAngle2bullet = Vector3.zero;
        public float rotateSpeed = 2f;
        float limitAngle = 60f;

        void Awake(){
            m_Transform = transform;
            healthManager = GetComponent<Boss6_HealthManager>();
            healthManager.registerListener(this);
        }

        public void OnFire(){
            m_Target = PlayerClient.instance.transform;
            GetComponent<Collider2D>().enabled = true;
            StartCoroutine(ienumOnFire());
        }

        public void OnStopFire(){
            StopAllCoroutines();

            GetComponent<Collider2D>().enabled = false;
            Singleton<Boss6_Controller>.instance.UpdateState();

            this.enabled = false;
        }

        public void OnDestroyWeapon(){

        }

        void Update(){
            // m_Target stays null until OnFire, so the tail keeps its pose until then.
            if(m_Target != null){
                Vector3 point2Target = m_Transform.position - m_Target.position;
                point2Target.Normalize();
                tempAngle2bullet = new Vector3(0f, 0f, Mathf.Atan2(point2Target.y, point2Target.x) * Mathf.Rad2Deg - 90f);
                // Example: a player straight below gives 0°; one straight to the right gives 90°,
                // which is clamped to 60°.
                tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle, limitAngle);
                m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
            }
        }


        IEnumerator ienumOnFire(){
            // Ten paired shots per burst. Difficulty 1 or 2 shortens the gap between shots and the
            // pause between bursts; any other value keeps 1 s and 4 s.
            int FireRate = 10;
            YieldInstruction delayShot = new WaitForSeconds(1f);
            YieldInstruction wait4fire = new WaitForSeconds(4f);
            switch(StaticVariable.Choose_difficultly){
                case 1:
                    delayShot = new WaitForSeconds(0.8f);
                    wait4fire = new WaitForSeconds(3.5f);
                    break;
                case 2:
                    delayShot = new WaitForSeconds(0.5f);
                    wait4fire = new WaitForSeconds(3f);
                    break;
            }

            yield return new WaitForSeconds(3f);

            // Repeats until stopped, after a 3 s lead-in. At default difficulty each round is 10 ×
            // 1 + 4 = 14 s; at difficulty 2 it is 10 × 0.5 + 3 = 8 s.
            while(true){
                for (int i = 0; i < FireRate; ++i){
                    audioShot.Play();
                    Muzzles[0].Play();
                    Muzzles[1].Play();
                    SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }

    }

}
