/*
 * Drives one small side turret of the boss, with two firing phases chosen by state. isRight picks
 * the phase-2 pattern, so the same class serves both turrets. Bursts run as separate coroutines
 * next to the sweeping or aiming coroutines, so firing and turning overlap in time. Like the main
 * cannon, it registers with its Boss5_HealthManager in Awake. OnStopFire and StopAllCoroutines end
 * every pattern at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Boss4.Manager
{
	public class Boss5_SmallGunLeft : MonoBehaviour, IBoss4 {
		
		/// Reference to script Boss5_HealthManager
		private Boss5_HealthManager healthManager;
		/// Reference to script Boss5_Controller
		public Boss5_Controller m_controller;
		/// Prefab of bullet type I.
		public GameObject prefab_bullet_1;
		/// List of transform is bullets' spawn point.
		public Transform[] _Guns;
		/// Boolean is true if this is right turrent.
		public bool isRight;

		/// Audio source of "boom boom ..." sound
		public AudioSource audioShot1;
		/// Audio source of "bizzz bizzz bizzz" sound
		public AudioSource audioShot2;

		private Collider2D m_collider;

		/// Prefab of bullet for right turrent at stage 4.
		public GameObject prefab_bullet_right;
		/// Prefab of bullet for left turrent at stage 4.
		public GameObject prefab_bullet_left;

		private int state = 1;
		
		private void Awake() {
			healthManager = GetComponent<Boss5_HealthManager>();
			healthManager.registerListener(this);
			m_collider = GetComponent<Collider2D>();
		}
		private void OnEnable() {
			
			
		}

		
		/// <summary>
		/// Both phases need the hit collider on and isHurt set. Any state other than 2 reuses the
		/// phase-1 pattern.
		/// </summary>
		public void OnFire() {
			healthManager.isHurt = true;
			m_collider.enabled = true;
			switch(state)
			{
				case 1:
				OnFireState1();
				break;
				case 2:
				OnFireState2();
				break;
				default:
				OnFireState1();
				break;
			}
			
		}

		
		public void OnStopFire() {
			StopAllCoroutines();
			m_collider.enabled = false;
			Boss5_Controller.instance.ChangeStateBoss();
		}

		public void OnDestroyWeapon() {
			Boss5_Controller.instance.UpdateState();
		}
		
		
		private void OnFireState1() {
			StartCoroutine(ienumState1());
		}
		/// <summary>
		/// Resets every gun to 0° and then loops: gun 0 starts a 10-shot burst, gun 1 starts one
		/// 0.5 s later, and both fire 0.12 s apart (1.2 s per burst). This overlaps the roughly 2 s
		/// sweep, so the shots fan across it. After a 1.5 s pause the same happens sweeping the
		/// other way.
		/// </summary>
		private IEnumerator ienumState1() {
			YieldInstruction wait4fire = new WaitForSeconds(1.5f);
			for(int a=0; a<_Guns.Length; a++)
			{
				_Guns[a].localRotation = Quaternion.Euler(0f,0f,0f);
			}
			
			
			while(true)
			{
				StartCoroutine( ienumSpawnBullet(prefab_bullet_1, _Guns[0], 0f, 0.12f, 10));
				StartCoroutine( ienumSpawnBullet(prefab_bullet_1, _Guns[1], 0.5f, 0.12f, 10));
				yield return rotateToLeft();
				yield return wait4fire;
				StartCoroutine( ienumSpawnBullet(prefab_bullet_1, _Guns[0], 0f, 0.12f, 10));
				StartCoroutine( ienumSpawnBullet(prefab_bullet_1, _Guns[1], 0.5f, 0.12f, 10));
				yield return rotateToRight();
				yield return wait4fire;
			}
			
		}
		/// <summary>
		/// Runs for t = 2 × 15 / 15 = 2 s, turning at up to 15°/s, so it can cover 30°. That is
		/// exactly the gap from −20° to the +10° target here, so the sweep finishes on time.
		/// </summary>
		private IEnumerator rotateToRight() {
			float angle = 15f;
			float speed = 15f;
			float t = 2*angle/speed;
			while( t >0f)
			{
				t -= Time.deltaTime;
				for(int a=0; a<_Guns.Length; a++)
				{
					_Guns[a].localRotation = Quaternion.RotateTowards(_Guns[a].localRotation, Quaternion.Euler(0f,0f,angle - 5f), speed*Time.deltaTime);
				}
				
				yield return null;
			}
		}
		/// <summary>
		/// Same 2 s budget towards −20°. From the starting 0° it arrives after about 1.33 s and
		/// stays there for the rest of the time.
		/// </summary>
		private IEnumerator rotateToLeft() {
			float angle = 15f;
			float speed = 15f;
			float t = 2*angle/speed;
			while( t >0f)
			{
				t -= Time.deltaTime;
				for(int a=0; a<_Guns.Length; a++)
				{
					_Guns[a].localRotation = Quaternion.RotateTowards(_Guns[a].localRotation, Quaternion.Euler(0f,0f,-angle - 5f), speed*Time.deltaTime);
				}
				
				yield return null;
			}
		}
		/// <summary>
		/// Waits _delay, then fires _fireRate shots spaced _delayShot apart, each spawned 0.3 units
		/// behind the gun along its −up axis. A zero _amplitudeAngle keeps the gun's own rotation;
		/// otherwise the angle is gun 0's z plus a random offset within ±_amplitudeAngle, whichever
		/// transform is passed.
		/// </summary>
		private IEnumerator ienumSpawnBullet(GameObject _prefab, Transform FirePoint, float _delay, float _delayShot, int _fireRate, float _amplitudeAngle = 0f, int _audioIndex = 0) {
			yield return new WaitForSeconds(_delay);
			YieldInstruction delayShot = new WaitForSeconds(_delayShot);
			for(int i=0; i<_fireRate; i++)
			{
				
				audioShot1.Play();
				SimplePool.Spawn(_prefab, FirePoint.position + FirePoint.up*-0.3f, _amplitudeAngle == 0f ? FirePoint.rotation : Quaternion.Euler(0f,0f,_Guns[0].eulerAngles.z + Random.Range(-_amplitudeAngle, _amplitudeAngle)));
				yield return delayShot;
			}
		}

		public void UpdateMyState() {
			state++;
			// Resets health to 125% of BaseHealth, rounded; for example, BaseHealth 100 gives 125.
			healthManager.health = Mathf.RoundToInt(healthManager.BaseHealth*1.25f);
			healthManager.isHurt=true;
			OnFire();
		}

		private void OnFireState2() {
			if(isRight)
			{
				StartCoroutine(ienumFireState2nd_Right());
			}
			else
			{
				StartCoroutine(ienumFireState2nd_Left());
			}
			// Aiming runs next to the firing pattern, so bursts follow the turning guns.
			StartCoroutine(rotateFollowPlayer());
		}

		/// <summary>
		/// Every delay2Shot, all three guns start bursts staggered by 0, 0.5 and 1 s, with shots
		/// 0.1 s apart and ±10° spread. With 18 shots (difficulty 2), the last burst ends at 1 +
		/// 1.8 = 2.8 s, inside the 4 s cycle.
		/// </summary>
		private IEnumerator ienumFireState2nd_Right() {
			YieldInstruction delay2Shot = new WaitForSeconds(5f);
			int fireRate = 10;
			switch(StaticVariable.Choose_difficultly)
			{
				case 1:
				delay2Shot = new WaitForSeconds(4.5f);
				fireRate = 14;
				break;
				case 2:
				delay2Shot = new WaitForSeconds(4f);
				fireRate = 18;
				break;
			}
			while(true)
			{
				StartCoroutine( ienumSpawnBullet(prefab_bullet_right, _Guns[0], 0f, 0.1f, fireRate,10f,1));
				StartCoroutine( ienumSpawnBullet(prefab_bullet_right, _Guns[1], 0.5f, 0.1f, fireRate,10f, 1));
				StartCoroutine( ienumSpawnBullet(prefab_bullet_right, _Guns[2], 1f, 0.1f, fireRate,10f, 1));
				yield return delay2Shot;
			}
		}
		/// <summary>
		/// Fires the guns one after another, each burst shooting 0.05 s apart with ±8° spread, with
		/// delay2Shot between bursts and wait4fire after the third. At the default settings, one
		/// cycle is 3 × 0.75 + 2 × 1 + 4 = 8.25 s.
		/// </summary>
		private IEnumerator ienumFireState2nd_Left() {
			float amplitudeAngle = 8f;
			int fireRate = 15;
			YieldInstruction delayShot = new WaitForSeconds(0.05f);
			YieldInstruction delay2Shot = new WaitForSeconds(1f);
			YieldInstruction wait4fire = new WaitForSeconds(4f);
			switch(StaticVariable.Choose_difficultly)
			{
				case 1:
				wait4fire = new WaitForSeconds(3.5f);
				delay2Shot = new WaitForSeconds(0.75f);
				fireRate = 20;
				break;
				case 2:
				wait4fire = new WaitForSeconds(3f);
				delay2Shot = new WaitForSeconds(0.5f);
				fireRate = 25;
				break;
			}
			while(true)
			{
				for(int i=0;i<fireRate;i++)
				{
					audioShot2.Play();
					SimplePool.Spawn( prefab_bullet_left, _Guns[0].position + _Guns[0].transform.up*-0.3f, Quaternion.Euler(0f,0f,_Guns[0].eulerAngles.z + Random.Range(-amplitudeAngle, amplitudeAngle)));
					yield return delayShot;
				}
				yield return delay2Shot;
				for(int i=0;i<fireRate;i++)
				{
					audioShot2.Play();
					SimplePool.Spawn( prefab_bullet_left, _Guns[1].position + _Guns[1].transform.up*-0.3f,  Quaternion.Euler(0f,0f,_Guns[1].eulerAngles.z + Random.Range(-amplitudeAngle, amplitudeAngle)));
					yield return delayShot;
				}
				yield return delay2Shot;
				for(int i=0;i<fireRate;i++)
				{
					audioShot2.Play();
					SimplePool.Spawn(prefab_bullet_left, _Guns[2].position + _Guns[2].transform.up*-0.3f, Quaternion.Euler(0f,0f,_Guns[2].eulerAngles.z + Random.Range(-amplitudeAngle, amplitudeAngle)));
					yield return delayShot;
				}
				yield return wait4fire;
			}
		}

		private IEnumerator rotateFollowPlayer() {
			// Re-reads the player transform whenever the cached one compares equal to null, as a
			// destroyed Unity object does.
			Transform m_target = PlayerClient.instance.transform;
			Vector3 tempAngle2bullet = Vector3.zero;
			float rotateSpeed = 2f;
			while(true)
			{
				if(m_target == null)
				{
					m_target = PlayerClient.instance.transform;
				}
				else
				{
					
					// The vector points from the player to gun 0, and the −90° turns the gun's −up
					// (the firing side) towards the player. For example, a player straight below
					// gives atan2 = 90°, so z = 0.
					tempAngle2bullet = ( _Guns[0].position - m_target.position);
					tempAngle2bullet.Normalize();
					tempAngle2bullet = new Vector3(0f,0f,Mathf.Atan2(tempAngle2bullet.y,tempAngle2bullet.x) * Mathf.Rad2Deg -90f);
					// Limits the aim to ±60°, and each frame moves the guns a fraction (2 ×
					// deltaTime) of the way there, so tracking eases in. Guns 1 and 2 copy gun 0's
					// rotation.
					tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -60f, 60f);
					_Guns[0].rotation = Quaternion.Lerp(_Guns[0].rotation, Quaternion.Euler(tempAngle2bullet),rotateSpeed * Time.deltaTime);
					_Guns[1].rotation = _Guns[0].rotation;
					_Guns[2].rotation = _Guns[0].rotation;
				}
				yield return null;
			}
		}

		public void DeactiveBurnEffect() {
			healthManager._burnEffect.SetActive(false);
		}
		/// <summary>
		/// Unlike DeactiveBurnEffect, this stops the particle system but keeps the object active.
		/// </summary>
		public void StopBurnEffect() {
			healthManager._burnEffect.GetComponent<ParticleSystem>().Stop();
		}
	}
}
