/*
 * Drives the main cannon, a boss weapon that fires through two attack phases picked by the private
 * state counter. Awake registers the component with the Boss5_HealthManager on the same object,
 * which later calls back through IBoss4. OnFire starts missile volleys in state 1 and a repeating
 * laser in states 2 and 3. UpdateMyState advances the phase and restarts firing. The stop methods
 * end every coroutine on this component together, so any running missile, laser or final-laser
 * loop ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Boss4.Manager
{
	
	public class Boss5_MainCannon : MonoBehaviour, IBoss4 {
		/// Reference to script Boss5_HealthManager
		private Boss5_HealthManager healthManager;
		/// Prefab of missile.
		public GameObject prefab_missile;
		/// Position for bullet spawn.
		public Transform FirePoint;

		public AudioSource audioMissileLauch;
		public AudioSource audioChargeLaser;
		public AudioSource audioImpactLaser;

		private Collider2D m_collider;
		/// Particle System of charge energy.
		public ParticleSystem energyCharge;
		/// Particle System of muzzle flash.
		public ParticleSystem muzzleFlash;
		/// GameObject is a transparent bitmap with laser animation
		public GameObject laserLine;
		/// Coroutine of laser final stage
		private Coroutine coroutineLaserFinal;
		/// Animator trigger name
		private int hashTriggerExitLaser;
		/// <summary>
		/// Attack phase: 1 fires missiles; 2 and 3 fire the laser; any other value falls back to
		/// missiles. Only UpdateMyState raises it.
		/// </summary>
		private int state = 1;

		/// Animator of transparent bitmap
		public Animator LaserAnimator;

		
		/// <summary>
		/// Awake runs before any OnFire, so the health manager, collider and cached "Exit" trigger
		/// hash are ready by the first callback.
		/// </summary>
		private void Awake() {
			healthManager = GetComponent<Boss5_HealthManager>();
			healthManager.registerListener(this);
			hashTriggerExitLaser = Animator.StringToHash("Exit");
			m_collider = GetComponent<Collider2D>();
		}



		
		public void OnFire() {
			
			// Each call starts a new coroutine without stopping the old one, so callers stop
			// firing before firing again.
			switch (state) {
				case 1:
					MissileFire();
					break;
				case 2:
					LaserFire();
					break;
				case 3:
					LaserFire();
					break;
				default:
					MissileFire();
					break;
			}
		}

		
		/// <summary>
		/// StopAllCoroutines also ends any coroutine still waiting inside a delay.
		/// </summary>
		public void OnStopFire() {
			StopAllCoroutines();
			m_collider.enabled = false;
			Boss5_Controller.instance.ChangeStateBoss();
		}
		public void OnDestroyWeapon() {
			Boss5_Controller.instance.UpdateState();
		}

		private void MissileFire() {
			// Only the missile phase sets isHurt and enables the collider; LaserFire leaves both
			// as they are.
			healthManager.isHurt = true;
			m_collider.enabled = true;
			StartCoroutine(ienumMisisleFire());
		}
		/// <summary>
		/// Waits one delayShot, then loops forever: three volleys spaced by delayShot, then a pause
		/// of wait4fire. Each volley is three missiles: one along FirePoint, one 0.3 units right
		/// tilted +40° (2 × deltaAngle), and one 0.3 units left tilted −40°.
		/// </summary>
		private IEnumerator ienumMisisleFire() {
			float deltaAngle = 20f;
			YieldInstruction delayShot = new WaitForSeconds(1f);
			YieldInstruction wait4fire = new WaitForSeconds(3f);
			int fireRate = 3;
			// Difficulty 1 gives 0.75 s and 2.5 s, difficulty 2 gives 0.5 s and 2 s, and any other
			// value keeps 1 s and 3 s. With 1 s and 3 s, one cycle takes 3 × 1 + 3 = 6 s.
			switch(StaticVariable.Choose_difficultly)
			{
				case 1:
				delayShot = new WaitForSeconds(0.75f);
				wait4fire = new WaitForSeconds(2.5f);
				
				break;
				case 2:
				delayShot = new WaitForSeconds(0.5f);
				wait4fire = new WaitForSeconds(2f);
				break;
			}
			yield return delayShot;
			while(true)
			{
				for(int a=0; a<fireRate; a++)
				{
					audioMissileLauch.Play();
					SimplePool.Spawn(prefab_missile, FirePoint.position, FirePoint.rotation);
					SimplePool.Spawn(prefab_missile, FirePoint.position + Vector3.right*0.3f, Quaternion.Euler(0f,0f,FirePoint.eulerAngles.z + 2f*deltaAngle));
					SimplePool.Spawn(prefab_missile, FirePoint.position + Vector3.left*0.3f, Quaternion.Euler(0f,0f,FirePoint.eulerAngles.z - 2f*deltaAngle));
						
						yield return delayShot;
				}
				yield return wait4fire;
			}
		}
		private void LaserFire() {
			StartCoroutine(LaserFireLoop());
		}
		private IEnumerator LaserFireLoop() {
			while(true)
			{
				yield return new WaitForSeconds(Random.Range(2f,5f));
				// Yielding the enumerator runs one full charge-and-fire cycle (about 2.5 s) before
				// the next random 2–5 s wait begins.
				yield return ienumLaserFire();
			}
		}
		/// <summary>
		/// Charges for 1.5 s with flash and sound, then shakes the camera, shows laserLine and
		/// plays the impact sound for 1 s, and ends by firing the animator's Exit trigger.
		/// </summary>
		private IEnumerator ienumLaserFire() {
			
			muzzleFlash.Play();
			audioChargeLaser.Play();
			yield return new WaitForSeconds(1.5f);
			CameraShake.instance.Shake(0.8f, 0.2f, 0.2f);
			audioChargeLaser.Stop();
			audioImpactLaser.Play();
			energyCharge.Play();
			laserLine.SetActive(true);
			yield return new WaitForSeconds(1f);
			muzzleFlash.Stop();
			energyCharge.Stop();
			audioChargeLaser.Stop();
			audioImpactLaser.Stop();
			
			LaserAnimator.SetTrigger(hashTriggerExitLaser);
			
			
			
		}
		public void StopLaserFire() {
			StopAllCoroutines();
			energyCharge.Stop();
			muzzleFlash.Stop();
			audioChargeLaser.Stop();
			audioImpactLaser.Stop();
			LaserAnimator.SetTrigger(hashTriggerExitLaser);
		}
		/// <summary>
		/// Works like the normal laser but faster: after a 1 s lead-in, each cycle charges for 1 s,
		/// fires for 1 s, then rests 0.2–0.8 s. That gives 2.2–2.8 s per shot against about 4.5–7.5
		/// s in LaserFireLoop.
		/// </summary>
		private IEnumerator ienumLaserFinal() {
			yield return new WaitForSeconds(1f);
			
			while(true)
			{
				muzzleFlash.Play();
				audioChargeLaser.Play();
				yield return new WaitForSeconds(1f);
				CameraShake.instance.Shake(0.8f, 0.2f, 0.2f);
				audioChargeLaser.Stop();
				audioImpactLaser.Play();
				energyCharge.Play();
				laserLine.SetActive(true);
				yield return new WaitForSeconds(1f);
				muzzleFlash.Stop();
				energyCharge.Stop();
				audioChargeLaser.Stop();
				audioImpactLaser.Stop();
				LaserAnimator.SetTrigger(hashTriggerExitLaser);
				yield return new WaitForSeconds(Random.Range(0.2f, 0.8f));
			}
		}
		public void OnLaserFinal() {
			StartCoroutine(ienumLaserFinal());
		}
		public void StopLaserFinal() {
			StopAllCoroutines();
			energyCharge.Stop();
			muzzleFlash.Stop();
			audioChargeLaser.Stop();
			audioImpactLaser.Stop();
			LaserAnimator.SetTrigger(hashTriggerExitLaser);
		}

		/// <summary>
		/// Raising state before OnFire makes the next call pick the new phase; for example, state 1
		/// becomes 2 and OnFire starts the laser loop.
		/// </summary>
		public void UpdateMyState() {
			state++;
			healthManager._burnEffect.SetActive(false);
			OnFire();
		}

		public void DeactiveBurnEffect() {
			healthManager._burnEffect.SetActive(false);
		}
	}
}
