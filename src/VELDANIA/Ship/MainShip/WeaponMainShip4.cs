using System.Collections;
using VELDANIA.Ship.Bullet;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.MainShip{
	/// <summary>
	/// Ship weapon that uses pooled spread bullets below rank S and lightning lines for upgrades
	/// at rank S, the top rank.
	/// </summary>
	public class WeaponMainShip4 : BaseShipWeapon {
		/// <summary>
		/// Lightning line objects used at indices 0 to 4, so the list needs at least five entries.
		/// Each entry needs a weaponlightning component for ResetThunder.
		/// </summary>
		public List<GameObject> lineThunders;
		public GameObject superBulletPrefab;

		private Transform firePointSuper;
		private AudioSource audioShot;

		#region  MONO

		protected override void Awake() {
			base.Awake ();
			getAllComponents();
		}
		#endregion 

		#region NORMAL

		protected override void getAllComponents() {
			// base.Awake runs before this, and firePoints must already hold an entry at index 0.
			firePointSuper = firePoints[0];
			audioShot = GetComponent<AudioSource>();
		}

		public override void StartFire() {
			// Hides any line left on by an earlier upgrade or skill before the new coroutines
			// decide which lines to show.
			for (int i = 0; i < lineThunders.Count; i++) lineThunders[i].SetActive(false);
			// The test flag and a rank of at least B start the same pair of coroutines. The >=
			// check follows the declaration order of rankMainShip.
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

        private IEnumerator ieOnFireNormal()
        {
			
            YieldInstruction wait4fire  = new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(StaticVariable.delayReady);
			while (true) {
				// The level is read on every tick, so an upgrade changes the next volley without
				// restarting the coroutine.
				Shoot(StaticVariable.StatusUpgrade);
				yield return wait4fire;
			} 			
        }

		/// <summary>
		/// Below rank B nothing repeats here: after the ready delay it only applies the upgrade
		/// once, which shows lines at rank S.
		/// </summary>
		protected override IEnumerator ieWeaponFire ()
		{
			yield return new WaitForSeconds(StaticVariable.delayReady);
			UpgradeWeapon(StaticVariable.StatusUpgrade);
		}
		#endregion

		#region WEAPONSUPER

		protected override IEnumerator ieWeaponSuper ()
		{
			var wait4Super = new WaitForSeconds(0.4f);
			while (StaticVariable.Is_Super)
			{  
				// The wait comes before the spawn, so the first super bullet appears after 0.4 s.
				// One more bullet spawns after any wait during which Is_Super turned false.
				yield return wait4Super;				 
                SimplePool.Spawn(superBulletPrefab ,firePointSuper.position, Quaternion.identity);              
			}	
			StopSuper();
			StartFire();
		}

		#endregion 

		#region ADDITION

		protected override IEnumerator ieSkillRankB()
		{
			yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
			lineThunders[2].SetActive(false);
			lineThunders[3].SetActive(false);
			lineThunders[4].SetActive(false);
			lineThunders[0].SetActive(true);
			lineThunders[1].SetActive(true);
			lineThunders[0].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[1].GetComponent<weaponlightning>().ResetThunder();
		}
		
		#endregion

		#region  NORMAL
		private void Shoot(int currentUpgrade)
		{
			// The sound plays on every call, even for a level outside 0 to 5, which spawns no
			// bullet.
			audioShot.Play();

			// Levels work in pairs. Levels 0–1 fire 2 bullets from firePoints[1]. Levels 2–3 fire
			// 4 from firePoints[2] and [3]. Levels 4–5 fire 6 from all three points.
			switch (currentUpgrade)
			{
				case 0:		
					NoUpgrade_Up1_Normal();
					break;
				case 1:	
					NoUpgrade_Up1_Normal();
					break;
				case 2:	
					Upgrade2_3Normal();
					break;
				case 3:	
					Upgrade2_3Normal();
					break;
				case 4:	
					Upgrade4_5Normal();
					break;
				case 5:	
					Upgrade4_5Normal();
					break;
			}
		}

		protected void NoUpgrade_Up1_Normal()
		{

            // Each point fires two bullets 3.5 degrees either side of its own z rotation. For
            // example, a point at 90 degrees fires at 86.5 and 93.5.
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z +	3.5f));

		}

		protected void Upgrade2_3Normal()
		{
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z +	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0f, 0f, firePoints[3].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0f, 0f, firePoints[3].eulerAngles.z +	3.5f));
		}

		protected void Upgrade4_5Normal()
		{
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[1].position, Quaternion.Euler(0f, 0f, firePoints[1].eulerAngles.z +	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[2].position, Quaternion.Euler(0f, 0f, firePoints[2].eulerAngles.z +	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0f, 0f, firePoints[3].eulerAngles.z -	3.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firePoints[3].position, Quaternion.Euler(0f, 0f, firePoints[3].eulerAngles.z +	3.5f));
		}
		#endregion

		#region UPGRADE
		protected override void NoUpgrade()
		{
			// Only turns lines on. Lines are hidden in StartFire, PauseFire, ieSkillRankB and
			// Upgrade4.
			lineThunders[0].SetActive(true);
			lineThunders[1].SetActive(true);
			lineThunders[0].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[1].GetComponent<weaponlightning>().ResetThunder();
		}

		protected override void Upgrade1()
		{
			NoUpgrade();
		}

		protected override void Upgrade2()
		{
			lineThunders[0].SetActive(true);
			lineThunders[1].SetActive(true);
			lineThunders[2].SetActive(true);
			lineThunders[0].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[1].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[2].GetComponent<weaponlightning>().ResetThunder();
		}

		protected override void Upgrade3()
		{
			Upgrade2();	
		}

		protected override void Upgrade4()
		{
			lineThunders[0].SetActive(true);
			lineThunders[1].SetActive(true);
			lineThunders[2].SetActive(false);
			lineThunders[3].SetActive(true);
			lineThunders[4].SetActive(true);
			lineThunders[0].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[1].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[3].GetComponent<weaponlightning>().ResetThunder();
			lineThunders[4].GetComponent<weaponlightning>().ResetThunder();
		}

		protected override void Upgrade5()
		{
			Upgrade4();	
		}

		public override void UpgradeWeapon ( int currentUpgrade ){
			base.UpgradeWeapon (currentUpgrade);
			// During super only the base update runs, so neither lines nor per-bullet damage
			// change. A level outside 0 to 5 changes nothing either. Example below rank S:
			// baseDamageShip 30 at level 4 gives 5 per bullet, or 30 per six-bullet volley.
			if (StaticVariable.Is_Super) return;
			switch (currentUpgrade)
			{
				case 0 :
					// Rank S changes the lines; other ranks split damage by bullet count: 2, 4 or
					// 6 bullets per shot.
					if (currentrankShip == rankMainShip.S) NoUpgrade() ;
					else damage1Bullet = baseDamageShip / 2 ;
					break;
				case 1 :
					if (currentrankShip == rankMainShip.S) Upgrade1() ;
					else damage1Bullet = baseDamageShip / 2 ;
					break;
				case 2 :
					if (currentrankShip == rankMainShip.S) Upgrade2() ;
					else damage1Bullet = baseDamageShip / 4 ;
					break;
				case 3 :
					if (currentrankShip == rankMainShip.S) Upgrade3() ;
					else damage1Bullet = baseDamageShip / 4 ;
					break;
				case 4 :
					if (currentrankShip == rankMainShip.S) Upgrade4() ;
					else damage1Bullet = baseDamageShip / 6 ;
					break;
				case 5 :
					if (currentrankShip == rankMainShip.S) Upgrade5() ;
					else damage1Bullet = baseDamageShip / 6 ;
					break;
			}
		}
		#endregion 

		public override void PauseFire() {
			base.PauseFire();
			// Runs after the base pause and hides every line, so none stays visible while fire is
			// paused.
			for (int i = 0; i < lineThunders.Count; i++) lineThunders[i].SetActive(false);
		}
	}
}
