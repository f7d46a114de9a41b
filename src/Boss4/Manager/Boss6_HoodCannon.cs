/*
 * Aims a three-barrel turret at the player and fires one three-shot volley on request. Update
 * turns the parent of the middle fire point toward the player and copies that rotation to the
 * other barrels' parents. OnFire runs the volley coroutine. OnStopFire ends the volley, disables
 * the collider, has the Boss6_Controller singleton update its state and disables this component,
 * which also stops the aiming.
 */
using System.Collections;
using UnityEngine;
using Boss4.Manager;

namespace Boss4.Manager
{
public class Boss6_HoodCannon : MonoBehaviour, IBoss4
    {
        private Boss6_HealthManager healthManager;
        public ParticleSystem[] MuzzleFlashs;
        public Transform[] FirePoints;
        private Transform m_target;
        public GameObject prefab_bullet;
        public AudioSource audioShot;
        
        Vector3 tempAngle2bullet = Vector3.zero;
        public float rotateSpeed = 3f;
        /// <summary>
        /// Largest turn in degrees, either side of zero, that the barrels may take.
        /// </summary>
        float limitAngle = 45f;

        void Awake(){
            healthManager = GetComponent<Boss6_HealthManager>();
            healthManager.registerListener(this);
        }

        void Start(){
        }

        public void OnFire(){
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

        /// <summary>
        /// Fires barrels 0, 1 and 2 in turn, 0.2 s apart, each with camera shake, muzzle flash and
        /// sound, so the volley spans about 0.6 s.
        /// </summary>
        IEnumerator ienumOnFire(){
            YieldInstruction delayShot = new WaitForSeconds(0.2f);

            CameraShake.instance.Shake(0.2f, 0.2f, 0.05f);
            MuzzleFlashs[0].Play();
            audioShot.Play();
            SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
            yield return delayShot;

            CameraShake.instance.Shake(0.2f, 0.2f, 0.05f);
            MuzzleFlashs[1].Play();
            audioShot.Play();
            SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
            yield return delayShot;

            CameraShake.instance.Shake(0.2f, 0.2f, 0.05f);
            MuzzleFlashs[2].Play();
            audioShot.Play();
            SimplePool.Spawn(prefab_bullet, FirePoints[2].position, FirePoints[2].rotation);
            yield return delayShot;
        }

        IEnumerator rotateFollowPlayer(){
            while(true){
                if(m_target == null) m_target = PlayerClient.instance.transform;
                else {
                    Vector3 point2Target = FirePoints[1].parent.position - m_target.position;
                    point2Target.Normalize();
                    tempAngle2bullet = new Vector3(0f, 0f, Mathf.Atan2(point2Target.y, point2Target.x) * Mathf.Rad2Deg - 90f);
                    tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle + transform.eulerAngles.z, limitAngle + transform.eulerAngles.z);
                    FirePoints[1].parent.rotation = Quaternion.Lerp(FirePoints[1].parent.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                    FirePoints[0].parent.rotation = FirePoints[1].parent.rotation;
                    FirePoints[2].parent.rotation = FirePoints[1].parent.rotation;
                }
                yield return null;
            }
        }

        void Update(){
            // The player transform is looked up lazily, so aiming begins on the frame after it is
            // found.
            if(m_target == null) m_target = PlayerClient.instance.transform;
            else {
                Vector3 point2Target = FirePoints[1].parent.position - m_target.position;
                point2Target.Normalize();
                // This is the angle of the vector from the player to the barrel, minus 90°. A
                // player straight below gives 0°, and one straight to the right gives 180 − 90 =
                // 90°.
                tempAngle2bullet = new Vector3(0f, 0f, Mathf.Atan2(point2Target.y, point2Target.x) * Mathf.Rad2Deg - 90f);
                // The raw angle runs from −270° to 90°. The right-hand case above is clamped to
                // 45°, and a player up and to the right (−135 − 90 = −225°) is clamped to −45°.
                tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle, limitAngle);
                // Lerp moves only rotateSpeed × deltaTime of the way each frame, about 0.05 at 60
                // fps, so the turret eases toward the aim instead of snapping.
                FirePoints[1].parent.rotation = Quaternion.Lerp(FirePoints[1].parent.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                FirePoints[0].parent.rotation = FirePoints[1].parent.rotation;
                FirePoints[2].parent.rotation = FirePoints[1].parent.rotation;
            }
        }
    }
}
