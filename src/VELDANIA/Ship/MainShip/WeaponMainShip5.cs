/*
 * Runs a ship weapon that combines lasers and bullets. The first five children of containLasers
 * are the laser objects, cached with their animators. Below rank B, ieWeaponFire pulses the lasers
 * that ActiveLaserGun picks from StaticVariable.StatusUpgrade. At rank B or higher, or with
 * testSkillrankB set, ieSkillRankB pulses them twice per cycle while ieOnFireNormal fires bullet
 * bursts every 0.15 s. UpgradeWeapon sets damage1Bullet and, outside super, restarts fire through
 * PauseFire and then StartFire. Super forces every laser off and waits for Is_Super to clear
 * before normal fire resumes.
 */
using System.Collections;
using VELDANIA.Ship.Bullet;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.MainShip{
	public class WeaponMainShip5 : BaseShipWeapon {
		/// <summary>
		/// Holds one entry per child of containLasers, so it can be longer than the five cached
		/// below.
		/// </summary>
		private RayLaserController[] lineLasers;

		private Coroutine coroutinePlaySound;

		private AudioSource laserSound;
		private AudioSource audioShot;

		public Transform containLasers;

		/// <summary>
		/// Fixed at five and filled from children 0 to 4, so containLasers needs at least five
		/// children.
		/// </summary>
		private GameObject[] lasersGameobject = new GameObject[5];

		private Animator[] laserAnimators = new Animator[5];

		/// <summary>
		/// Hash of the EndLaser animator state, computed once so disableAllGuns can play the state
		/// by integer.
		/// </summary>
		private int hashEndLaser;

		/// <summary>
		/// A single instance shared by every burst coroutine that Shoot starts.
		/// </summary>
		private YieldInstruction baseDelayShot = new WaitForSeconds(0.035f);

		#region  MONO
		protected override void Awake (){
			base.Awake ();
			getAllComponents ();
		}
		#endregion 
		#region NORMAL
		protected override void getAllComponents() {
			laserSound = containLasers.GetComponent<AudioSource>();
			audioShot = GetComponent<AudioSource>();

			// Sized from the child count before the loop fills it.
			lineLasers = new RayLaserController[containLasers.childCount];
			
			for (int i = 0; i < containLasers.childCount; i++) {
				lineLasers[i] = containLasers.GetChild(i).GetComponent<RayLaserController>();
			}

			for (int i = 0; i < 5; i++) {
				lasersGameobject[i] = containLasers.GetChild(i).gameObject;
				laserAnimators[i] = lasersGameobject[i].GetComponent<Animator>();
			}

			hashEndLaser = Animator.StringToHash("EndLaser");
		}

		public override void StartFire()
		{
			// Both branches start the same pair of coroutines.
			if (testSkillrankB) {
				corouWeaponAddition = StartCoroutine(ieSkillRankB());
				corouWeaponFire = StartCoroutine(ieOnFireNormal());
			}
			else  if (currentrankShip >= rankMainShip.B) 
			{
				corouWeaponAddition = StartCoroutine(ieSkillRankB());
				corouWeaponFire = StartCoroutine(ieOnFireNormal());
			}
			else corouWeaponFire = StartCoroutine(ieWeaponFire());
		}
		protected override IEnumerator ieWeaponFire()
		{
			yield return new WaitForSeconds(StaticVariable.delayReady);
			while (true)
			{
				// One cycle lasts 2.3 s: lasers on for 1.7 s, then the EndLaser animation and 0.6
				// s of rest.
				ActiveLaserGun();
				laserSound.Play();
				yield return new WaitForSeconds(1.7f);
				disableAllGuns();
				yield return new WaitForSeconds(0.6f);
			}
		}
        private IEnumerator ieOnFireNormal()
        {
			
            YieldInstruction wait4fire  = new WaitForSeconds(0.15f);
			yield return new WaitForSeconds(StaticVariable.delayReady);
			while (true) {
				// The level is read on every tick, so a new level changes the next volley.
				Shoot(StaticVariable.StatusUpgrade);
				yield return wait4fire;
			} 			
        }

        private void Shoot(int currentUpgrade)
		{
			
			audioShot.Play();
			// Levels 0–1 spawn 2 bullets at once. Levels 2–3 spawn 3 across one 0.035 s step.
			// Levels 4–5 spawn 5 across two steps (0.07 s), which ends before the next 0.15 s
			// tick. Levels 2 and up are started rather than yielded, so the tick loop does not
			// wait for them.
			switch (currentUpgrade)
			{
				case 0:		
					ieNoUpgrade_Up1_Normal();
					break;
				case 1:	
					ieNoUpgrade_Up1_Normal();
					break;
				case 2:	
					StartCoroutine(ieUpgrade2_3Normal());
					break;
				case 3:	
					StartCoroutine(ieUpgrade2_3Normal());
					break;
				case 4:	
					StartCoroutine(ieUpgrade4_5Normal());
					break;
				case 5:	
					StartCoroutine(ieUpgrade4_5Normal());
					break;
			}
		}

		#endregion
		#region ADDITION

		protected override IEnumerator ieSkillRankB()
		{
			yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
			while (true)
			{
				// One cycle lasts 3.35 s: on for 0.3 s, off for 0.45 s, on for 0.6 s, then 2 s of
				// rest.
				ActiveLaserGun();
				laserSound.Play();
				yield return new WaitForSeconds(0.3f);
                disableAllGuns();
                yield return new WaitForSeconds(0.45f);
				ActiveLaserGun();
				laserSound.Play();
				yield return new WaitForSeconds(0.6f);
                disableAllGuns();
                yield return new WaitForSeconds(2);
			}
		}
		
		#endregion

		#region WEAPONSUPER
		protected override IEnumerator ieWeaponSuper ()
		{      	
			while (StaticVariable.Is_Super) {
				// Checks once per frame. The lasers stay off meanwhile because StartSuper forced
				// them off.
				yield return null;
			}
			StopSuper();
			StartFire();			
		}

		public override void StartSuper()
		{
			// Deactivates the lasers outright, instead of playing EndLaser, before the base super
			// handling begins.
			disableAllGuns(true);
			base.StartSuper();
		} 
		#endregion 
		#region UPGRADE
		protected override void NoUpgrade()
		{
			// The Upgrade methods only activate lasers; disableAllGuns(true) deactivates them. By
			// level: 0 shows laser 0, 1 and 2 show lasers 1 and 2, 3 and 4 show lasers 0 to 2, and
			// 5 shows lasers 1 to 4.
			lasersGameobject[0].SetActive(true);
		}

		protected override void Upgrade1()
		{
			lasersGameobject[1].SetActive(true);
			lasersGameobject[2].SetActive(true);
		}

		protected override void Upgrade2()
		{
			lasersGameobject[1].SetActive(true);
			lasersGameobject[2].SetActive(true);
		}
		protected override void Upgrade3()
		{
			lasersGameobject[0].SetActive(true);
			lasersGameobject[1].SetActive(true);
			lasersGameobject[2].SetActive(true);
		}

		protected override void Upgrade4()
		{
			lasersGameobject[0].SetActive(true);
			lasersGameobject[1].SetActive(true);
			lasersGameobject[2].SetActive(true);
		}

		protected override void Upgrade5()
		{
			lasersGameobject[1].SetActive(true);
			lasersGameobject[2].SetActive(true);
			lasersGameobject[3].SetActive(true);
			lasersGameobject[4].SetActive(true);
		}

		protected void ieNoUpgrade_Up1_Normal()
		{

            // Both bullets spawn at once, with no wait, 0.2 either side of firePoints[0].
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.left	* 0.2f, Quaternion.identity);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.right	* 0.2f, Quaternion.identity);

		}

		protected IEnumerator ieUpgrade2_3Normal()
		{
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.identity);
			// The centre bullet goes first; the side pair follows after one shared delay.
			yield return baseDelayShot;
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.left	* 0.2f, Quaternion.identity);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.right	* 0.2f, Quaternion.identity);
		}

		protected IEnumerator ieUpgrade4_5Normal()
		{
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position, Quaternion.identity);
			yield return baseDelayShot;
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.left	* 0.2f, Quaternion.identity);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.right	* 0.2f, Quaternion.identity);
			yield return baseDelayShot;
            // The outer pair, 0.4 out, comes one step after the inner pair.
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.left	* 0.4f, Quaternion.identity);
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.right	* 0.4f, Quaternion.identity);
		}

		public override void UpgradeWeapon ( int currentUpgrade )
		{
			base.UpgradeWeapon (currentUpgrade);
			// Example: baseDamageShip 10 gives RoundToInt(14) = 14 per bullet at level 1 and 12 at
			// level 3.
			if (currentrankShip == rankMainShip.S) 
			{
				switch (currentUpgrade)
				{
					case 0 :
						// At rank S the multiplier rises and falls between levels; RoundToInt
						// rounds halves to even, so 10 * 1.5 gives 15, while 5 * 1.5 = 7.5 gives
						// 8.
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 2);
						break;
					case 1 :
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 1.4f);
						break;
					case 2 :
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 1.5f);
						break;
					case 3 :
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 1.2f);
						break;
					case 4 :
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 1.3f);
						break;
					case 5 :
						damage1Bullet = Mathf.RoundToInt(baseDamageShip * 1.1f);
						break;
				}
			}
			else
			{
				switch (currentUpgrade)
				{
					case 0 :
						// Below rank S damage is split by the number of bullets per volley: 2, 3
						// or 5.
						damage1Bullet = baseDamageShip / 2;
						break;
					case 1 :
						damage1Bullet = baseDamageShip / 2;
						break;
					case 2 :
						damage1Bullet = baseDamageShip / 3;
						break;
					case 3 :
						damage1Bullet = baseDamageShip / 3;
						break;
					case 4 :
						damage1Bullet = baseDamageShip / 5;
						break;
					case 5 :
						damage1Bullet = baseDamageShip / 5;
						break;
				}
			}
			// Damage changes even during super, but fire restarts only outside it. PauseFire
			// forces every laser off, so the next pulse shows only the new level's set.
			if (StaticVariable.Is_Super) return;
			PauseFire();
			StartFire();
		}
		#endregion 
		
		public override void PauseFire()
		{
			base.PauseFire();
			disableAllGuns(true);			
		}

        private void disableAllGuns(bool forceDisable = false)
        {
            // Forced mode deactivates the objects. Otherwise each animator plays EndLaser from
            // time 0 on layer 0, and the objects stay active.
            if (forceDisable) {
                for (int i = 0; i < lasersGameobject.Length; i++) {
                   lasersGameobject[i].SetActive(false);
                }
            } else {
                for (int i = 0; i < lasersGameobject.Length; i++) {
                   laserAnimators[i].Play(hashEndLaser, 0, 0);
                }
            }
        }

		#region  TESTCASE
		private void ActiveLaserGun()
		{
			// A level outside 0 to 5 activates no laser.
			switch (StaticVariable.StatusUpgrade)
			{
				case 0:	
					NoUpgrade();
					break;
				case 1:	
					Upgrade1();
					break;
				case 2:	
					Upgrade2();
					break;
				case 3:	
					Upgrade3();
					break;
				case 4:	
					Upgrade4();
					break;
				case 5:	
					Upgrade5();
					break;
			}
		}
		#endregion	  
	}
}
