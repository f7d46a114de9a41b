/*
 * Drives a pooled tank enemy whose gun child turns toward the player while firing bullet bursts
 * and flame jets. The Enemy component's start and stop delegates drive the lifecycle. StartAttack
 * plays the tire marks and calls OnFire, which registers the gun with LevelManager and starts the
 * bullet, flame and rotation coroutines. StopAttack ends them and returns the object to SimplePool
 * one second later. A GunBreak event from the gun child counts a kill and halts every coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tank2Controller : MonoBehaviour
{
	private Enemy m_enemy;
	public GunChildEnemy GunChild;
	/// <summary>
	/// m_transform is the gun child's transform, which is the one rotated; m_target caches the
	/// player's transform.
	/// </summary>
	private Transform m_transform, m_target;
	public float rotateSpeed;
	public ParticleSystem[] tireMark;

	[Header("_____Attack Components_____")]
	public Transform[] FirePoints;
	public GameObject objPrefabBullet;
	private Vector3 tempAngle2bullet = Vector3.zero;
	public AudioSource audioShot;

	[Header("_____Fire Gun_____")]
	public GameObject objPrefabFlame;
	public ParticleSystem sparkPart;
	public AudioSource audioFlame;

	void Awake ()
	{
		m_enemy = GetComponent<Enemy> ();
		m_enemy.delegateStartAttack += StartAttack;
		m_enemy.delegateStopAttack += StopAttack;
		m_transform = GunChild.transform;
	}

	private void OnEnable ()
	{
		// m_target stays set across pool reuse, so the player's transform is looked up only when
		// nothing is cached yet.
		if (m_target == null) {
			m_target = PlayerClient.instance.transform;
		}
	}

	private void OnDisable ()
	{
		StopAllCoroutines ();
	}

	void Start ()
	{
		GunChild.delegateGunBreak += GunBreak;
	}

	void StartAttack ()
	{
		// Assumes tireMark holds at least two systems.
		for (int i = 0; i < 2; i++) {
			ParticleSystem.MainModule _module = tireMark [i].main;
			// The marks are simulated in the parent's space, which takes effect when the main
			// module uses Custom simulation space.
			_module.customSimulationSpace = transform.parent;
			tireMark [i].Play ();
		}
		GunChild.insideScreen = true;
		OnFire ();
	}

	void StopAttack ()
	{
		GunChild.insideScreen = false;
		OnStopFire ();
		m_enemy.transform.DOKill ();
		// OnStopFire calls StopAllCoroutines, so delayDestroy must be started after it or it would
		// be cancelled at once.
		StartCoroutine (delayDestroy ());
	}

	void GunBreak (GunChildEnemy _gunchild)
	{
		LevelManager.instance.totalEnemyKilled++;
		m_enemy.transform.DOKill ();
		StopAllCoroutines ();

		// A flame jet cut off mid-burst would leave the spark particles and audio running, so they
		// are stopped here.
		sparkPart.Stop ();
		audioFlame.Stop ();
	}

	IEnumerator delayDestroy ()
	{
		yield return new WaitForSeconds (1f);
		SimplePool.Despawn (gameObject);
	}

	IEnumerator ie_GunRotate ()
	{
		while (true) {
			if (m_target == null) {
				m_target = PlayerClient.instance.transform;
			} else {
				Vector3 _vec = m_transform.position - m_target.position;
				_vec.Normalize ();

				// Example: gun at (0,0) and target at (0,-5) gives _vec (0,1), atan2 90°, so z is
				// 0 when the target is directly below.
				tempAngle2bullet.z = Mathf.Atan2 (_vec.y, _vec.x) * Mathf.Rad2Deg - 90f;
				// Lerp moves a fraction rotateSpeed*deltaTime of the remaining angle each frame,
				// so turning eases in rather than running at a constant speed.
				m_transform.rotation = Quaternion.Lerp (m_transform.rotation, Quaternion.Euler (tempAngle2bullet), rotateSpeed * Time.deltaTime);
			}
			yield return null;
		}
	}

#region ===Attack Modifier===
	void OnFire ()
	{
		LevelManager.instance.listEnemy.Add (GunChild.transform);
		StartCoroutine (ienumAttack ());
		StartCoroutine (ienumFlameAttack ());
		StartCoroutine (ie_GunRotate ());
	}

	void OnStopFire ()
	{
		LevelManager.instance.listEnemy.Remove (GunChild.transform);
		StopAllCoroutines ();

		sparkPart.Stop ();
		audioFlame.Stop ();
	}

	IEnumerator ienumAttack ()
	{
		YieldInstruction wait4fire = new WaitForSeconds (1.2f);
		YieldInstruction delayShot = new WaitForSeconds (1.2f);

		// fireRate counts pairs of shots. The default is 3 pairs, 6 bullets 1.2s apart, then a
		// further 1.2s pause. Difficulty 2 gives 10 bullets 0.8s apart. Any other difficulty keeps
		// the default.
		int fireRate = 3;
		switch (StaticVariable.Choose_difficultly) {
		case 1:
			fireRate = 4;
			delayShot = new WaitForSeconds (1f);
			break;
		case 2:
			fireRate = 5;
			delayShot = new WaitForSeconds (0.8f);
			break;
		}
		yield return new WaitForSeconds (0.5f);
		while (true) {
			for (int i = 0; i < fireRate; i++) {
				audioShot.Play ();
				SimplePool.Spawn (objPrefabBullet, FirePoints [1].position, FirePoints [1].rotation);
				yield return delayShot;

				audioShot.Play ();
				SimplePool.Spawn (objPrefabBullet, FirePoints [1].position, FirePoints [1].rotation);
				yield return delayShot;
			}
				
			yield return wait4fire;
		}
	}

	IEnumerator ienumFlameAttack ()
	{
		YieldInstruction wait4fire = new WaitForSeconds (3f);
		YieldInstruction delayShot = new WaitForSeconds (0.035f);

		int fireRate = 25;
		switch (StaticVariable.Choose_difficultly) {
		case 1:
			wait4fire = new WaitForSeconds (2.5f);
			fireRate = 35;
			break;
		case 2:
			wait4fire = new WaitForSeconds (2f);
			fireRate = 45;
			break;
		}
		yield return new WaitForSeconds (1.5f);
		while (true) {
			sparkPart.Play ();
			audioFlame.Play ();

			for (int i = 0; i < fireRate; i++) {
				// Each flame piece is spawned with a random ±3° spread around FirePoints[0]. The
				// default 25 pieces at 0.035s take about 0.9s, followed by a 3s pause.
				SimplePool.Spawn (objPrefabFlame, FirePoints [0].position, Quaternion.Euler (0, 0, FirePoints [0].eulerAngles.z + Random.Range (-3f, 3f)));
				yield return delayShot;
			}
				
			sparkPart.Stop ();
			audioFlame.Stop ();

			yield return wait4fire;
		}
	}
#endregion
}
