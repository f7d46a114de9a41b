/*
 * Drives a pooled tank enemy whose gun tracks the player and fires single charged shots. It is
 * driven by the Enemy delegates in the same way as the other tank controller. After charging for
 * one second, each cycle restarts the gun animation, spawns one pooled bullet and waits for a
 * delay that depends on the difficulty. StopAttack unregisters the gun, stops the coroutines and
 * despawns the object after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tank3Controller : MonoBehaviour
{
	private Enemy m_enemy;
	public GunChildEnemy GunChild;
	private Transform m_transform, m_target;
	public float rotateSpeed;
	public ParticleSystem[] tireMark;
	[Header ("_____Attack Components_____")]
	public Animator animGun;
	private int hashStopAnim, hashGunAnim;
	public ParticleSystem psEnergyCharge, psMuzzleFlash;
	private Transform FirePoint;
	public GameObject objPrefabBullet;
	private Vector3 tempAngle2bullet = Vector3.zero;
	public AudioSource audioShot;

	void Awake ()
	{
		m_enemy = GetComponent<Enemy> ();
		m_enemy.delegateStartAttack += StartAttack;
		m_enemy.delegateStopAttack += StopAttack;
		// Bullets leave from the muzzle flash's own transform, so moving the flash moves the spawn
		// point.
		FirePoint = psMuzzleFlash.transform;
		// Hashing once here saves converting the strings on every shot.
		hashStopAnim = Animator.StringToHash ("Stop");
		hashGunAnim = Animator.StringToHash ("Tank_3_Gun");
		m_transform = GunChild.transform;
	}

	private void OnEnable ()
	{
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
		for (int i = 0; i < 2; i++) {
			ParticleSystem.MainModule _module = tireMark [i].main;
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
		// Started after OnStopFire's StopAllCoroutines, so the despawn is not cancelled.
		StartCoroutine (delayDestroy ());
	}

	void GunBreak (GunChildEnemy _gunchild)
	{
		LevelManager.instance.totalEnemyKilled++;
		m_enemy.transform.DOKill ();
		// Unlike StopAttack, this leaves the object in the scene and does not despawn it.
		StopAllCoroutines ();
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

				// Gives z = 0 when the target is straight below the gun; see the same calculation
				// in Tank2Controller.
				tempAngle2bullet.z = Mathf.Atan2 (_vec.y, _vec.x) * Mathf.Rad2Deg - 90f;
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
		StartCoroutine (ie_GunRotate ());
	}

	void OnStopFire ()
	{
		LevelManager.instance.listEnemy.Remove (GunChild.transform);
		StopAllCoroutines ();
	}

	IEnumerator ienumAttack ()
	{
		// The full cycle is the 1s charge plus wait4fire: 3.5s by default, 3s on difficulty 1 and
		// 2.5s on difficulty 2.
		YieldInstruction wait4fire = new WaitForSeconds (2.5f);
		YieldInstruction chargeTime = new WaitForSeconds (1f);
		switch (StaticVariable.Choose_difficultly) {
		case 1:
			wait4fire = new WaitForSeconds (2f);
			break;
		case 2:
			wait4fire = new WaitForSeconds (1.5f);
			break;
		}
		yield return new WaitForSeconds (0.5f);
		while (true) {
			psEnergyCharge.Play ();
			// Restarts the gun state on layer 0 from normalized time 0, so each charge plays from
			// the beginning.
			animGun.Play (hashGunAnim, 0, 0f);
			yield return chargeTime;
			// The Stop trigger ends the charge animation right as the shot fires.
			animGun.SetTrigger (hashStopAnim);
			psEnergyCharge.Stop ();
			psMuzzleFlash.Play ();
			audioShot.Play ();
			SimplePool.Spawn (objPrefabBullet, FirePoint.position, FirePoint.rotation);
			yield return wait4fire;
		}
	}
	#endregion
}
