/*
 * Drives the main cannon, which turns toward the player while enabled and has two firing phases.
 * OnFireFirstState fires a one-off missile salvo from both fire points. UpdateMyState later
 * re-arms the cannon with full health, the hurt flag set, the collider on and the warning line
 * shown, then starts the looping second phase. OnStopFire ends both phases, hides the warning
 * line, stops any playing muzzle effects, notifies the Boss6_Controller singleton and disables the
 * component.
 */
using System.Collections;
using UnityEngine;
using Boss4.Manager;

namespace Boss4.Manager
{
    public class Boss6_MainCannon : MonoBehaviour, IBoss4
    {
        private Boss6_HealthManager healthManager;
        public Transform[] FirePoints;
        public GameObject prefab_missile_1;
        public GameObject prefab_bullet_2;
        public AudioSource audioSignal;
        private Transform m_transform;
        private Transform m_target;
        Vector3 tempAngle2bullet;
        public ParticleSystem[] Muzzles;
        public GameObject objOrientWarningLine;
        float rotateSpeed = 2f;

        void Awake(){
            healthManager = GetComponent<Boss6_HealthManager>();
            healthManager.registerListener(this);
            m_transform = transform;
        }

        void Start(){
            m_target = PlayerClient.instance.transform;
        }

        public void OnFire(){
             
        }

        public void OnStopFire(){
            StopAllCoroutines();

            GetComponent<Collider2D>().enabled = false;

            Singleton<Boss6_Controller>.instance.UpdateState();
            objOrientWarningLine.SetActive(false);
            // Muzzles may be mid-charge when the phase is cut off, so each one that is playing is
            // stopped.
            for (int i = 0; i < Muzzles.Length; ++i){
                if(Muzzles[i].isPlaying) Muzzles[i].Stop();
            }
            this.enabled = false;
        }

        public void OnDestroyWeapon(){

        }

        public void UpdateMyState(){
            objOrientWarningLine.SetActive(true);
            healthManager._burnEffect.SetActive(false);
            healthManager.health = healthManager.BaseHealth;
            healthManager.isHurt = true;
            GetComponent<Collider2D>().enabled = true;

            OnFireSecondState();
        }

        void Update(){
            if(m_target == null) m_target = PlayerClient.instance.transform;
            else {
                Vector3 point2Target = m_transform.position - m_target.position;
                point2Target.Normalize();
                // This aim has no angle clamp, so the cannon can face any direction.
                tempAngle2bullet = new Vector3(0f, 0f, Mathf.Atan2(point2Target.y, point2Target.x) * Mathf.Rad2Deg - 90f);
                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
            }
        }


        public void OnFireFirstState(){
            StartCoroutine(ienumOnFireFirstState());
        }

        IEnumerator ienumOnFireFirstState(){
            // Eight missile pairs by default. Difficulty 1 gives 10 and difficulty 2 gives 12; any
            // other value keeps 8.
            int fireRate = 8;
            YieldInstruction delayShot = new WaitForSeconds(0.2f);

            switch(StaticVariable.Choose_difficultly){
                case 1:
                fireRate = 10;
                break;
                case 2:
                fireRate = 12;
                break;
            }

            for (int i = 0; i < fireRate; ++i){
                // The signal plays at the start and at the midpoint of the salvo. With 8 shots,
                // fireRate / 2 is 4, so it plays at i = 0 and 4; with 12 shots, at 0 and 6.
                if(i % (fireRate / 2) == 0) audioSignal.Play();
                SimplePool.Spawn(prefab_missile_1, FirePoints[0].position, FirePoints[0].rotation);
                SimplePool.Spawn(prefab_missile_1, FirePoints[1].position, FirePoints[1].rotation);
                yield return delayShot;
            }
        }

        void OnFireSecondState(){
            StartCoroutine(ienumOnFireSecondState());
        }

        IEnumerator ienumOnFireSecondState(){
            int fireRate = 5;
            YieldInstruction delayShot = new WaitForSeconds(2f);
            YieldInstruction decay = new WaitForSeconds(0.5f);
            YieldInstruction wait4fire = new WaitForSeconds(4f);
            switch(StaticVariable.Choose_difficultly){
                case 1:
                    delayShot = new WaitForSeconds(1.5f);
                    wait4fire = new WaitForSeconds(3.5f);
                    break;
                case 2:
                    delayShot = new WaitForSeconds(1f);
                    wait4fire = new WaitForSeconds(3f);
                    break;
            }

            // A 6 s lead-in after re-arming, before the first shot.
            yield return new WaitForSeconds(6f);

            // Loops until stopped. Each burst is five charge-and-fire cycles (0.5 s muzzle charge,
            // two shots, then delayShot), followed by wait4fire. At default difficulty one round
            // takes 5 × (0.5 + 2) + 4 = 16.5 s.
            while(true){
                for (int i = 0; i < fireRate; ++i){
                    Muzzles[0].Play();
                    Muzzles[1].Play();
                    yield return decay;
                    // The muzzle effects play only during the 0.5 s charge and are stopped as the
                    // shells spawn.
                    Muzzles[0].Stop();
                    Muzzles[1].Stop();
                    SimplePool.Spawn(prefab_bullet_2, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(prefab_bullet_2, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }
    }

}
