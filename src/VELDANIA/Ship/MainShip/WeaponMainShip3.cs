/*
 * Runs a ship weapon from coroutines and an upgrade hook. After a ready delay, ieWeaponFire runs
 * Shoot to completion and then pauses 0.2 s, over and over. Shoot is a burst of mirrored bullet
 * pairs that gets longer with StaticVariable.StatusUpgrade. While StaticVariable.Is_Super holds,
 * ieWeaponSuper fires a fan every 0.5 s; when it clears, it ends super mode and restarts normal
 * fire. UpgradeWeapon and Shoot compute the pair count the same way, so the two must change
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.MainShip{
	public class WeaponMainShip3 : BaseShipWeapon {
		public GameObject superBulletPrefab;
		public GameObject addtionBulletPrefab;
		/// <summary>
		/// Seconds between shots from ieSkillRankB; the first shot comes this long after the ready
		/// delay.
		/// </summary>
		private float firerateAdditionWeapon = 2f;
		#region  MONO
		protected override void Awake (){
			base.Awake ();
			getAllComponents ();
		}
		protected override void Start()
		{
			base.Start();
			// Set after base.Start, so this 0.08 s replaces any value the base assigns there.
			// Shoot reads it each time it builds its delay.
			baseFireRate = 0.08f;
		}
		#endregion 
		#region NORMAL

		protected override void getAllComponents() {
		}

		protected override IEnumerator ieWeaponFire ()
		{
			YieldInstruction delay = new WaitForSeconds(0.2f);
			yield return new WaitForSeconds(StaticVariable.delayReady);
			while (true)
			{
				// Yielding the nested enumerator makes Unity finish the whole burst before the 0.2
				// s pause starts, so bursts never overlap.
				yield return Shoot();
				yield return delay;
			}
		}

		private IEnumerator Shoot()
		{
			YieldInstruction delay = new WaitForSeconds(this.baseFireRate);
			// Pairs per burst. StatusUpgrade 0 gives 4 and 2 gives 3 + 4 = 7. StatusUpgrade 1
			// gives RoundToInt(1.5) = 2, so 6, because halves round to even.
			int maxbullet = Mathf.RoundToInt(StaticVariable.StatusUpgrade * 1.5f)  + 4 ;		
			for (int i = 0 ; i < maxbullet ; i++)
			{					
				// With int arguments Random.Range leaves out the maximum, so the tilt is a whole
				// number from -6 to 5 degrees. The right-hand bullet gets the opposite tilt.
				float angle = Random.Range(-6,6);
				float deltaPosition = Random.Range(0.1f , 0.3f);
                SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.up * deltaPosition + Vector3.left * 0.135f, Quaternion.Euler(0f, 0f, angle));
				SimplePool.Spawn(baseBulletPrefabs[0], firePoints[0].position + Vector3.up * deltaPosition + Vector3.right * 0.135f, Quaternion.Euler(0f, 0f, -angle));
				SoundController.instance.playShot3();
				// A burst lasts pairs times baseFireRate; for example, 7 pairs at 0.08 s take 0.56
				// s.
				yield return delay;						
			}
		}

		#endregion

		#region WEAPONSUPER

		protected override IEnumerator ieWeaponSuper ()
		{
			var delay = new WaitForSeconds(0.5f);
			// The flag is checked before each volley, so if super has already ended, no volley
			// fires.
			while (StaticVariable.Is_Super)
			{    
				SoundController.instance.playShot3();
                // One bullet goes straight ahead, then ten mirrored pairs follow. Each pair's tilt
                // in degrees is 100 times its sideways offset, from ±5 at 0.05 to ±50 at 0.5.
                SimplePool.Spawn(superBulletPrefab , transform.position, Quaternion.identity);

                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.05f	, Quaternion.Euler(0f, 0f, 5));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.05f	, Quaternion.Euler(0f, 0f, -5));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.1f	, Quaternion.Euler(0f, 0f, 10));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.1f	, Quaternion.Euler(0f, 0f, -10));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.15f	, Quaternion.Euler(0f, 0f, 15));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.15f	, Quaternion.Euler(0f, 0f, -15));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.2f	, Quaternion.Euler(0f, 0f, 20));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.2f	, Quaternion.Euler(0f, 0f, -20));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.25f	, Quaternion.Euler(0f, 0f, 25));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.25f	, Quaternion.Euler(0f, 0f, -25));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.3f	, Quaternion.Euler(0f, 0f, 30));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.3f	, Quaternion.Euler(0f, 0f, -30));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.35f	, Quaternion.Euler(0f, 0f, 35));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.35f	, Quaternion.Euler(0f, 0f, -35));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.4f	, Quaternion.Euler(0f, 0f, 40));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.4f	, Quaternion.Euler(0f, 0f, -40));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.45f	, Quaternion.Euler(0f, 0f, 45));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.45f	, Quaternion.Euler(0f, 0f, -45));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * 0.5f	, Quaternion.Euler(0f, 0f, 50));
                SimplePool.Spawn(superBulletPrefab ,transform.position + Vector3.left * -0.5f	, Quaternion.Euler(0f, 0f, -50));      

                yield return delay;
			}	
			// Super state is ended first, and only then are the normal coroutines started again.
			StopSuper();
			StartFire();
		}

		#endregion 

		#region ADDITION

		protected override IEnumerator ieSkillRankB()
		{
			yield return new WaitForSeconds(StaticVariable.delayReady);
			while (true)
			{
				yield return new WaitForSeconds(firerateAdditionWeapon);
                SimplePool.Spawn(addtionBulletPrefab ,transform.position, Quaternion.identity);
			}
		}
		
		#endregion

		#region UPGRADE
		public override void UpgradeWeapon ( int currentUpgrade ){
			base.UpgradeWeapon (currentUpgrade);
			// Reads StaticVariable.StatusUpgrade rather than the parameter, matching Shoot.
			// Subtracting 3 gives a divisor of 1 at StatusUpgrade 0 and 4 at StatusUpgrade 2.
			int maxbullet = Mathf.RoundToInt(StaticVariable.StatusUpgrade * 1.5f)  + 4 ;		
            damage1Bullet = baseDamageShip / (maxbullet - 3);
		}
		#endregion 
	}
}
