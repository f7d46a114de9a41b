/*
 * Walking robot whose guns fire fanned bursts, while the base class handles aiming and gun breaks.
 * setMoveType picks the walk or move-back clip from the orbit direction. When the Enemy reports
 * the move done, the animator returns to normal speed and plays idle. Attack start and stop keep
 * the same gun counting and target-list bookkeeping as the other robots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELDANIA.App.Enemys.Base;
using UnityEngine.Events;

namespace VELDANIA.App.Enemys
{
	public class Robot_2_Controller : BaseRobotController
	{
		int hashIdle;
		int hashWalk;

		public override void Awake ()
		{
			base.Awake ();
			hashIdle = Animator.StringToHash ("Robot_2_Idle");
			m_enemy.delegateMoveDone += (() => {
				// Undoes the orbit-based speed that OnEnable and Start set.
				m_animator.speed = 1f;
				m_animator.Play (hashIdle);
			});
		}

		public override void setMoveType ()
		{
			Vector3[] wps = m_enemy._Orbit.MainOrbit.wps.ToArray ();
			// A start at or below the end means upward travel: flip the body child and use the
			// move-back clip.
			if (wps [0].y <= wps [wps.Length - 1].y) {
				m_moveType = MoveType.MoveBack;
				hashWalk = Animator.StringToHash ("Robot_2_MoveBack");
				transform.GetChild (0).rotation = Quaternion.Euler (0, 0, 180);
			} else {
				hashWalk = Animator.StringToHash ("Robot_2_Walk");
			}
			m_animator.Play (hashWalk);
		}

		public override IEnumerator ie_GunRotate ()
		{
			while (true) {
				Vector3 angle2point = containGun.position - m_target.position;
				angle2point.Normalize ();
				Vector3 tempAngle2bullet = new Vector3 (0, 0, Mathf.Atan2 (angle2point.y, angle2point.x) * Mathf.Rad2Deg - 90.0f);
				// Eased per-frame aim: local up ends pointing from the target toward the gun.
				containGun.rotation = Quaternion.Lerp (containGun.rotation, Quaternion.Euler (tempAngle2bullet), rotateSpeed * Time.deltaTime);
				yield return null;
			}
		}

		public override IEnumerator ienumAttack (int  index)
		{	

			int fireRate = 3;
			YieldInstruction delayShot = new WaitForSeconds (0.45f);
			YieldInstruction wait4fire = new WaitForSeconds (2.6f);
			// Every gun starts after 0.5s, with no stagger by index.
			yield return new WaitForSeconds (0.5f);
			while (true) {
				for (int i = 0; i < fireRate; i++) {
					// One random offset per volley keeps the three-bullet fan even. E.g. a fire
					// point at 180° with offset 5 gives 185°, 207° and 163°.
					float randomAngle = Random.Range (-20f, 20f);
					audioShot.Play ();
					SimplePool.Spawn (objPrefabBullet, FirePoints [index].position, Quaternion.Euler (new Vector3 (0, 0, FirePoints [index].eulerAngles.z + randomAngle)));
					SimplePool.Spawn (objPrefabBullet, FirePoints [index].position, Quaternion.Euler (new Vector3 (0, 0, FirePoints [index].eulerAngles.z + randomAngle + 22)));
					SimplePool.Spawn (objPrefabBullet, FirePoints [index].position, Quaternion.Euler (new Vector3 (0, 0, FirePoints [index].eulerAngles.z + randomAngle - 22)));
					// Three volleys 0.45s apart, then a 2.6s pause, make a 3.95s cycle.
					yield return delayShot;
				}
				yield return wait4fire;
			}
		}

		public override void StartAttack ()
		{
			LevelManager.instance.listEnemy.RemoveItem (m_enemy.transform);
			// The core stays unhittable until countGunBreak re-enables it after the gun children
			// break.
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
			finalState.insideScreen = false;
			// Returns to the pool one second later through delayDestroy.
			StartCoroutine (delayDestroy ());
		}

	}

}
