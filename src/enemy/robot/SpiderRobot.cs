/*
 * Enemy that alternates between walking its additional orbit paths and stopping to sweep a laser.
 * StartAttack begins the first path. Each finished path increments current_orbit and runs
 * laserGunActive, which turns the body to a random side and plays the laser warning, active and
 * end clips while sweeping to the other side. It then starts the next path, wrapping around the
 * orbit list. A gun break freezes everything and counts a kill. StopAttack despawns it once below
 * the screen. Disabling resets the animators and orbit index for pool reuse.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.Events;

namespace enemy.robot
{
	public class SpiderRobot : MonoBehaviour
	{
		private Enemy m_enemy;

		public GunChildEnemy GunChild;
		public Animator _mainAnimator;
		public Animator _bodyAnimator;
		public Animator[] _laserAnimator;
		public GameObject containLaserGun;
		public Transform tr_body;
		/// <summary>
		/// Laser animator state names passed to Play.
		/// </summary>
		const string state_laser_warning = "LaserWarning";
		const string state_laser_preactive = "LaserPreActive";
		const string state_laser_endactive = "LaserEndActive";
		const string state_laser_active = "LaserActive";
		const string state_default = "default";

		const string state_body_preattack = "BodyPreAttack";
		const string state_body_attack = "BodyAttack";
		const string state_body_endattack = "BodyEndAttack";
		const string state_body_idle = "BodyIdle";

		/// <summary>
		/// Count of finished paths; the next path index is this modulo totalOrbit.
		/// </summary>
		int current_orbit;
		int totalOrbit;

		public AudioSource sound_laserActive;

		void Awake ()
		{
			m_enemy = GetComponent<Enemy> ();
			m_enemy.delegateStartAttack += StartAttack;
			m_enemy.delegateStopAttack += StopAttack;
		}

		void Start ()
		{
			GunChild.delegateGunBreak += GunBreak;
		}

		void OnEnable ()
		{
			StartCoroutine(delayfirstFrame());
		}

		void OnDisable ()
		{
			ResetState ();
		}

		IEnumerator delayfirstFrame ()
		{
			// Waits one frame, then cancels any tweens on the transform and caches the orbit count
			// used to wrap current_orbit.
			yield return null;
			transform.DOKill (false);
			totalOrbit = m_enemy._Orbit.AdditonOrbit.Count;
		}

		void StartAttack ()
		{
			transform.DOKill (false);
			GunChild.insideScreen = true;
			// Path 0 runs first; each completion then advances to the next path.
			StartLocalMoving(m_enemy._Orbit.AdditonOrbit[0]);
		}

		void StopAttack ()
		{
			// Despawns only after the robot has passed below the screen edge; otherwise this call
			// does nothing.
			if (transform.position.y < -GeneralData.ScreenRangeY) {
				transform.DOKill (false);
				StopAllCoroutines ();
				GunChild.insideScreen = false;
				SimplePool.Despawn(gameObject);
			}

		}

		void GunBreak (GunChildEnemy _gunchild)
		{
			transform.DOKill (false);
			StopAllCoroutines ();
			_mainAnimator.enabled = false;
			_bodyAnimator.enabled = false;
			// Straightens the body and hides the lasers; the object stays spawned.
			tr_body.localRotation = Quaternion.Euler (0, 0, 0);
			for(int a=0;a<_laserAnimator.Length;a++) _laserAnimator [a].Play (state_laser_endactive);
			containLaserGun.SetActive (false);
			LevelManager.instance.totalEnemyKilled++;
		}

		void ResetState ()
		{
			transform.DOKill (false);
			StopAllCoroutines ();
			_mainAnimator.enabled = false;
			// Layer 0 at normalized time 0 restarts the default clip, so a reused instance starts
			// clean.
			for(int a=0;a<_laserAnimator.Length;a++) _laserAnimator [a].Play (state_default,0,0);
			current_orbit = 0;
		}

		IEnumerator delayDespawn (float timedelay)
		{
			yield return new WaitForSeconds (timedelay);
			SimplePool.Despawn(gameObject);
		}

		IEnumerator laserGunActive ()
		{
			containLaserGun.SetActive (true);
			for(int a=0;a<_laserAnimator.Length;a++) _laserAnimator [a].Play (state_default);
			// Both animators stop while DOTween drives the body rotation.
			_mainAnimator.enabled = false;
			_bodyAnimator.enabled = false;
			float time_warning = 0.5f;
			float time_active = 1.3f;
			float time_delay = Random.Range (0.3f, 0.7f);
			// The side is chosen at random: e.g. 17° becomes -17° on a coin flip, and the sweep
			// later goes to the mirrored angle.
			float target_Angle = Random.Range (15f, 20f);
			if (Random.Range (0, 2) == 0)
				target_Angle = -target_Angle;
			tr_body.DOLocalRotate (new Vector3 (0, 0, target_Angle), time_delay).SetEase(Ease.Linear);
			yield return new WaitForSeconds (time_delay);
			containLaserGun.SetActive (true);
			for(int a=0;a<_laserAnimator.Length;a++) 
			{
				_laserAnimator [a].Play (state_laser_warning, 0, 0);
				// A speed of 1 / 0.5 = 2 plays the warning clip twice as fast during the 0.5s
				// warning.
				_laserAnimator [a].speed = 1 / time_warning;
			}
			yield return new WaitForSeconds (time_warning);
			for(int a=0;a<_laserAnimator.Length;a++) 
			{
				_laserAnimator [a].speed = 1;
				_laserAnimator [a].Play (state_laser_active, 0, 0);
			}
			// Sweeps from +angle to -angle over the 1.3s active phase, e.g. 17° to -17°.
			tr_body.DOLocalRotate (new Vector3 (0, 0, -target_Angle), time_active).SetEase(Ease.Linear);
			sound_laserActive.Play ();
			yield return new WaitForSeconds (time_active);
			for(int a=0;a<_laserAnimator.Length;a++) _laserAnimator [a].Play (state_laser_endactive,0,0);
			tr_body.DOLocalRotate (new Vector3 (0, 0, 0), 0.15f).SetEase(Ease.Linear);
			yield return new WaitForSeconds (0.5f);
			_bodyAnimator.enabled = true;
			_bodyAnimator.Play (state_body_idle, 0, 0);

			containLaserGun.SetActive (false);
			// E.g. with 3 paths, current_orbit is 1 after the first path, so path 1 runs; after
			// the third path it is 3 and wraps to path 0.
			StartLocalMoving (m_enemy._Orbit.AdditonOrbit[current_orbit % totalOrbit]);
		}

		public void StartLocalMoving (DG.Tweening.DOTweenPath _Orbit)
		{
			_bodyAnimator.enabled = true;
			_mainAnimator.enabled = true;
			// Animator speed equals the path duration, e.g. duration 2 gives speed 2.
			_mainAnimator.speed = _Orbit.duration;
			// ToPath turns the transform along the path, with (0,0,1) as forward and (-1,0,0) as
			// up; otherwise both branches build the same tween.
			if (_Orbit.orientType == OrientType.ToPath) {
				transform.DOLocalPath (_Orbit.wps.ToArray (), _Orbit.duration, _Orbit.pathType, PathMode.TopDown2D, _Orbit.pathResolution)
					.SetOptions (_Orbit.isClosedPath)
					.SetDelay (_Orbit.delay)
					.SetLoops (_Orbit.loops, _Orbit.loopType)
					.SetSpeedBased (_Orbit.isSpeedBased)
					.SetLookAt (0,new Vector3(0,0,1), new Vector3(-1,0,0))
					.SetEase (_Orbit.easeCurve)
					.OnComplete (() => {
						// A tween with infinite loops never completes, so the laser phase follows
						// only finite paths.
						current_orbit++;
						StartCoroutine(laserGunActive());
					});
			} else {
				transform.DOLocalPath (_Orbit.wps.ToArray (), _Orbit.duration, _Orbit.pathType, PathMode.TopDown2D, _Orbit.pathResolution)
					.SetOptions (_Orbit.isClosedPath)
					.SetDelay (_Orbit.delay)
					.SetLoops (_Orbit.loops, _Orbit.loopType)
					.SetSpeedBased (_Orbit.isSpeedBased)
					.SetEase (_Orbit.easeCurve)
					.OnComplete (() => {
						current_orbit++;
						StartCoroutine(laserGunActive());
					});
			}


		}

	}

}
