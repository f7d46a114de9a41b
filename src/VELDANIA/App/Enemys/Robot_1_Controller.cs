/*
 * Wheeled robot whose guns fire single bullets on staggered timers while it moves along its orbit.
 * The wheel clip depends on whether the orbit climbs or descends. The animator freezes when the
 * Enemy reports the move done. Starting the attack also starts two tire-mark trails and the light
 * point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using VELDANIA.App.Enemys.Base;
using UnityEngine.Events;

namespace VELDANIA.App.Enemys
{
	public class Robot_1_Controller : BaseRobotController
	{

		public override void Awake ()
		{
			base.Awake ();
			// Turning off the animator freezes the wheel animation once the path ends.
			m_enemy.delegateMoveDone += (() => {
				m_animator.enabled = false;
			});
		}

		public override void setMoveType ()
		{
			Vector3[] wps = m_enemy._Orbit.MainOrbit.wps.ToArray ();
			// When the first waypoint is no higher than the last, the robot drives upward, so the
			// body child is flipped 180° and the backward wheel clip plays.
			if (wps[0].y<=wps[wps.Length-1].y) {
				m_moveType = MoveType.MoveBack;
				transform.GetChild (0).rotation = Quaternion.Euler (0, 0, 180);
				hashMove = Animator.StringToHash ("Robot_1_WheelBack");
			} else {
				hashMove = Animator.StringToHash ("Robot_1_Wheel");
			}
			m_animator.Play (hashMove);
		}

		public override IEnumerator ie_GunRotate ()
		{
			while (true) {
				Vector3 angle2point = containGun.position - m_target.position;
				angle2point.Normalize ();
				Vector3 tempAngle2bullet = new Vector3 (0, 0, Mathf.Atan2 (angle2point.y, angle2point.x) * Mathf.Rad2Deg - 90.0f);
				// Lerp by rotateSpeed * deltaTime eases the gun toward its target each frame; a
				// factor of 1 or more snaps it there.
				containGun.rotation = Quaternion.Lerp (containGun.rotation, Quaternion.Euler (tempAngle2bullet), rotateSpeed * Time.deltaTime);
				yield return null;
			}
		}

		public override IEnumerator ienumAttack (int  index)
		{
			YieldInstruction delay1 = new WaitForSeconds (0.5f);
			YieldInstruction delay2 = new WaitForSeconds (2f);
			YieldInstruction delayShot = new WaitForSeconds (3f);
			// Even guns wait 0.5s and odd guns 2s, so neighbouring guns fire 1.5s apart on the
			// shared 3s cycle.
			if (index % 2 == 0) {
				yield return delay1;
			} else {
				yield return delay2;
			}
			while (true) {
				audioShot.Play ();
				SimplePool.Spawn (objPrefabBullet, FirePoints [index].position, FirePoints [index].rotation);
				yield return delayShot;
			}
		}

		public override void StartAttack ()
		{
			// The hull stops being a target, and the core collider stays off until countGunBreak
			// re-enables it.
			LevelManager.instance.listEnemy.RemoveItem (m_enemy.transform);
			finalStateCollider.enabled = false;
			for (int i = 0; i < gunChilds.Count; i++) {
				totalgun++;
				coroutineAttacks [i] = StartCoroutine (ienumAttack (i));
				gunChilds [i].insideScreen = true;
				LevelManager.instance.listEnemy.AdditionItem (gunChilds [i].transform);
			}

			for (int i = 0; i < 2; i++) {
				// Needs at least two tire marks; simulating in the parent's space keeps the marks
				// placed relative to the parent as the robot moves.
				var rendEmis = tireMark [i].main;
				rendEmis.customSimulationSpace = transform.parent;

				tireMark [i].Play ();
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
			StartCoroutine (delayDestroy ());
		}

	}

}
