/*
 * Stationary robot. OnEnable plays idle without reading any orbit, setMoveType does nothing, and
 * Start only subscribes to gun breaks. Each attack coroutine fires from every fire point at once,
 * every 3.6s. Its countGunBreak keeps the base countdown but leaves the enemy's tweens running
 * when the final state is exposed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELDANIA.App.Enemys.Base;
using UnityEngine.Events;

namespace VELDANIA.App.Enemys
{
	public class Robot_3_Controller : BaseRobotController
	{
		int hashIdle;
		int hashWalk;

		public override void Awake ()
		{
			base.Awake ();
			// The lambda reads hashIdle when it runs, so assigning it below is in time.
			m_enemy.delegateMoveDone += (() => {
				m_animator.speed = 1f;
				m_animator.Play (hashIdle);
			});
			hashIdle = Animator.StringToHash ("Robot_3_Idle");
			hashWalk = Animator.StringToHash ("Robot_3_Walk");
		}

		public override void OnEnable ()
		{
			// Replaces the base OnEnable, so the orbit-driven animator speed and move type are
			// skipped.
			totalgun = 1;
			if (m_target == null) {
				m_target = PlayerClient.instance.transform;
			}
			m_animator.enabled = true;
			m_animator.Play (hashIdle);
			coroutineRotateGuns = StartCoroutine (ie_GunRotate ());
			// Allocated here, before StartAttack writes one entry per gun child.
			coroutineAttacks = new Coroutine[gunChilds.Count];
		}

		public override void Start ()
		{
			for (int i = 0; i < gunChilds.Count; i++) {
				gunChilds [i].delegateGunBreak += GunBreak;
			}
			finalState.delegateGunBreak += GunBreak;
		}

		public override IEnumerator ie_GunRotate ()
		{
			while (true) {
				Vector3 angle2point = containGun.position - m_target.position;
				angle2point.Normalize ();
				Vector3 tempAngle2bullet = new Vector3 (0, 0, Mathf.Atan2 (angle2point.y, angle2point.x) * Mathf.Rad2Deg - 90.0f);
				containGun.rotation = Quaternion.Lerp (containGun.rotation, Quaternion.Euler (tempAngle2bullet), rotateSpeed * Time.deltaTime);
				yield return null;
			}
		}

		public override IEnumerator ienumAttack (int  index)
		{	
			int fireRate = 3;
			YieldInstruction wait4fire = new WaitForSeconds (3.6f);
			yield return new WaitForSeconds (0.5f);
			while (true) {
				// Every running coroutine fires all fire points, so with N gun children each point
				// spawns N bullets per cycle.
				for(int i=0;i<FirePoints.Length;i++){
					audioShot.Play ();
					SimplePool.Spawn (objPrefabBullet, FirePoints[i].position , FirePoints[i].rotation);
				}
				yield return wait4fire;
			}
		}

		public override void countGunBreak ()
		{
			totalgun--;
			// Staged countdown: e.g. two guns give 3, two breaks reach 1 and expose the final
			// state, and its break reaches 0 and counts the kill.
			if (totalgun == 1) {
				StopCoroutine (coroutineRotateGuns);
				m_animator.enabled = false;
				LightPoint.SetActive (false);
				finalState.insideScreen = true;
				LevelManager.instance.listEnemy.Add (finalState.transform);
				finalStateCollider.enabled = true;

			}
			if (totalgun <= 0) {
				LevelManager.instance.totalEnemyKilled++;
			}
		}

		public override void StartAttack ()
		{
			LevelManager.instance.listEnemy.RemoveItem (m_enemy.transform);
			// The core is unhittable until countGunBreak re-enables its collider.
			finalStateCollider.enabled = false;
			for (int i = 0; i < gunChilds.Count; i++) {
				totalgun++;
				coroutineAttacks [i] = StartCoroutine (ienumAttack (i));
				gunChilds [i].insideScreen = true;
				LevelManager.instance.listEnemy.AdditionItem (gunChilds [i].transform);
			}
			LightPoint.SetActive (true);
		}

		public override void StopAttack ()
		{
			StopCoroutine (coroutineRotateGuns);
			for (int i = 0; i < gunChilds.Count; i++) {
				StopCoroutine (coroutineAttacks [i]);
				gunChilds [i].insideScreen = false;
				LevelManager.instance.listEnemy.RemoveItem (gunChilds [i].transform);
			}
			// Returns to the pool one second later.
			StartCoroutine (delayDestroy ());
		}

		/// <summary>
		/// Left empty; neither Start nor OnEnable in this class calls it.
		/// </summary>
		public override void setMoveType ()
		{
			
		}
	}
}
