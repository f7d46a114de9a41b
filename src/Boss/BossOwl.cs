/*
 * A boss enemy that takes damage through an inherited health manager and runs its attacks as
 * coroutines that start one another. After an optional warning and a DOTween path entry, both
 * hands run the thrown-bullet attack. When the right hand finishes, the body charges a big bullet,
 * and the hands then go back to throwing or, after the first health mark, to the sweeping gun
 * attack, which hands control back again. Crossing a health mark stops every coroutine and tween,
 * plays a shielded hit reaction, raises the attack parameters and restarts the cycle with eye
 * lasers added. Zero health runs the death sequence.
 */
using UnityEngine;
using System.Collections;
using Boss;
using System;
using Boss.Bullet;
using DG.Tweening;

namespace Boss
{
    public class BossOwl : HealthManager
    {
		/// <summary>
		/// Percent of starting health at which a phase change fires, indexed by currentMark; with
		/// 75 and 50 and a start of 1000, marks fall at 750 and 500.
		/// </summary>
		private int[] markHealth 							= new int[] {75,50};								// marker change phase
		public GameObject bulletSunPrefab;
		public GameObject bulletBigSunPrefab;
		public GameObject bulletGunHandPrefab;

		public Transform firePointHandLeft;
		public Transform firePointHandRight;

		public Animator animatorHandLeft;
		public Animator animatorHandRight;
		public Animator animatorEyeLeft;
		public Animator animatorEyeRight;

		public Transform trEyeLeft;
		public Transform trEyeRight;

		public Transform firePointGunHandLeft;
		public Transform firePointGunHandRight;
		public Transform bone2_HandLeft;
		public Transform bone2_HandRight;

		public Animator mainAnimator;
		public Transform firepointBody;

		public GameObject explosionBoss;

        public AudioSource sound_laser;

		/// <summary>
		/// Per-phase attack parameters; IncreaseDifficultly overwrites them at each mark, and the
		/// coroutines read them when they start or on each pass.
		/// </summary>
		private int paraHandAttack1_maxAttack 				= 5;								// số bullet spawn
		private int paraHandAttack1_maxDirection			= 2;
		private float paraHandAttack1_speedBullet	 		= 2.5f;
		private float paraHandAttack1_speedAttack 			= 1f;								// speed animator tay khi tung bullet
		private float paraHandAttack1_delay2Hand			= 1f;								// delay cua tay sau khi attack

		private float paraHandAttack2_timeMakeBullet 		= 2f;
		private float paraHandAttack2_timeUnleash 			= 4f;
		private float paraHandAttack2_timeDelay 			= 0.5f;								// thời gian chờ trước khi nhả đạn tiep theo
		private float paraHandAttack2_speedSmallBullet   	= 2.5f;								// ban ra cua cac vien ball nho

		private float paraEyeAttack_timeWarning 			= 1f;
		private float paraEyeAttack_timeActive 				= 1f;
		private float paraEyeAttack_timeDelay 				= 1f;

		private float paraHandAttack3_rangeAngle 			= 70f;								// range tay cham
		private float paraHandAttack3_timeAttack 			= 1.7f;								// Time de tay cham het range
		private float paraHandAttack3_maxBullet 			= 19f;								//max bullet
		private float paraHandAttack3_delay2Hand 			= 0.5f;								//delay tay khac voi tay kia

        
		/// <summary>
		/// Names given to Animator.Play, so they must match state names in the assigned
		/// controllers.
		/// </summary>
		private const string state_hand_preattack 			= "HandBossPreAttack";		
		private const string state_hand_attack 				= "HandBossAttack";		
		private const string state_hand_idle 				= "HandBossIdle";

		private const string state_hand_preattack2 			= "HandBossPreAttack2";		
		private const string state_hand_attack2	 			= "HandBossAttack2";							

		private const string state_hand_attack3 			= "HandBossAttack3";						

		private const string state_laser_warning 			= "LaserWarning";
		private const string state_laser_endactive 			= "LaserEndActive";
		private const string state_laser_active				= "LaserActive";

        
		private const string state_default 					= "default";

		private const string state_main_updown				= "state_updown";
		private const string state_main_gethit				= "state_gethit";
		private const string state_main_stagger			    = "state_stagger";

		/// <summary>
		/// Count of marks already crossed, from 0 up to markHealth.Length; HandAttackType2 switches
		/// to the gun sweep once it is above 0.
		/// </summary>
		private int currentMark 							= 0; 								// mang danh dau state
		/// <summary>
		/// While true, DecreaHealth returns before touching health; it is raised during the entry
		/// and during each hit reaction.
		/// </summary>
		private bool is_activeShield 						= false;

        public int baseHealth;
		/// <summary>
		/// Float copy of the starting health, so health / StartHealth yields a fractional bar
		/// scale.
		/// </summary>
		private float StartHealth;

		private Transform healthBar_tranform;

		/// <summary>
		/// Set on the killing hit so later hits neither move the bar nor start the death sequence
		/// again.
		/// </summary>
		private bool isDied = false;

        public GameObject WarningBoss;

        public DG.Tweening.DOTweenPath orbitAppear;

		/// <summary>
		/// ResetParameter must run first, because GetAllComponent copies the adjusted baseHealth
		/// into health.
		/// </summary>
		void Awake()
		{
			ResetParameter ();
			GetAllComponent ();
		}

		void Start () {
            StartCoroutine(delayAppear());    
        }

        /// <summary>
        /// The shield stays up until the entry path completes, so the boss takes no damage while
        /// flying in; the 3-second wait happens only when a warning object is assigned.
        /// </summary>
        IEnumerator delayAppear()
        {
            is_activeShield = true;
            if (WarningBoss != null)
            {
                WarningBoss.SetActive(true);
                yield return new WaitForSeconds(3f);
            }
            // Waypoints and settings come from the DOTweenPath component but drive this transform;
            // on completion the first attack cycle starts and the shield drops.
            transform.DOPath(orbitAppear.wps.ToArray(), orbitAppear.duration, orbitAppear.pathType, orbitAppear.pathMode).SetSpeedBased(orbitAppear.isSpeedBased).SetEase(orbitAppear.easeCurve).OnComplete(() =>
            {
                StartCoroutine(HandAttackType1(animatorHandLeft, firePointHandLeft, 0.5f));
                // The right hand starts paraHandAttack1_delay2Hand later (1.5 s against 0.5 s at
                // first), so throws alternate; only its coroutine goes on to HandAttackType2.
                StartCoroutine(HandAttackType1(animatorHandRight, firePointHandRight, 0.5f + paraHandAttack1_delay2Hand));
                MoveRandom();
                is_activeShield = false;
            });
        }

		private void GetAllComponent()
		{
			// healthbar and health come from the base class; the fill is the healthbar's first
			// child's first child.
			healthBar_tranform = healthbar.GetChild (0).GetChild (0);
			StartHealth = health = baseHealth;
		}

		/// <summary>
		/// Gun sweep: the bone is rotated from startAngle to startAngle + 70 while bullets spawn at
		/// a fixed interval. Example: startAngle -10 gives a sweep to 60, and 1.7 / 19 ≈ 0.089 s
		/// between shots, so the 19 shots span the 1.7 s rotation.
		/// </summary>
		IEnumerator HandAttackType3(Animator handAnimator, Transform boneHand,Transform firePointHand, float delay)
		{
			float startAngle  			= UnityEngine.Random.Range(-25,0);
			float targetAngle 			= startAngle + paraHandAttack3_rangeAngle;
			float durationRotatePreAttack = 0.3f;
			float durationRotateEndAttack   = 0.3f;
			float delaySpawnBullet 		= paraHandAttack3_timeAttack / paraHandAttack3_maxBullet;

			ParticleSystem muzzleHand = VELDANIA.Common.Utils.TransformUtils.GetTransformRecursive (boneHand, "muzzle").GetComponent<ParticleSystem>();

			yield return new WaitForSeconds (delay);

			// The animator is turned off so it cannot overwrite the bone rotation the tweens apply
			// each frame.
			handAnimator.enabled = false;

			boneHand.DOLocalRotate(new Vector3(0,0,startAngle), durationRotatePreAttack).SetEase(Ease.Linear);
			yield return new WaitForSeconds(durationRotatePreAttack);
			boneHand.DOLocalRotate(new Vector3(0,0,targetAngle), paraHandAttack3_timeAttack).SetEase(Ease.Linear);
			for(int i = 0;i<paraHandAttack3_maxBullet;i++)
			{
				// Each bullet takes the fire point's current rotation, so the shots fan out as the
				// bone turns.
				SimplePool.Spawn(bulletGunHandPrefab, firePointHand.position, firePointHand.rotation);
				muzzleHand.Play();
				yield return new WaitForSeconds (delaySpawnBullet);
			}

			boneHand.DOLocalRotate(Vector3.zero, durationRotateEndAttack).SetEase(Ease.Linear);
			yield return new WaitForSeconds(durationRotateEndAttack);
			// Control goes back to the animator only after the bone has returned to zero, and
			// leftover bone tweens are killed.
			handAnimator.enabled = true;
			boneHand.DOKill ();
			// Only the right hand restarts the throw cycle, so the pair never starts two cycles at
			// once.
			if(handAnimator.Equals(animatorHandRight))
			{
				StartCoroutine(HandAttackType1 (animatorHandLeft, firePointHandLeft,0.5f));
				StartCoroutine(HandAttackType1 (animatorHandRight, firePointHandRight,0.5f+ paraHandAttack1_delay2Hand));
			}
		}

		/// <summary>
		/// Throw attack, repeated maxAttack times. Timings scale with speedAttack: at 1 the windup
		/// is 1 s and the hold 0.5 s; at 1.5 they become about 0.67 s and 0.33 s.
		/// </summary>
		IEnumerator HandAttackType1(Animator handAnimator, Transform firepointHand, float delay)
		{
			float timePreAttack = 1f / paraHandAttack1_speedAttack;
			float timeCreateBullet = 0.5f / paraHandAttack1_speedAttack;
			float timeAttack = 0.4f;

			GameObject bulletTemp = null;
			yield return new WaitForSeconds (delay);
			for (int i = 0; i < paraHandAttack1_maxAttack; i++) 
			{
				// Playback speed is set to 1 / timePreAttack, so the state runs faster as the
				// windup shortens.
				handAnimator.speed = 1f/ timePreAttack;
				handAnimator.Play (state_hand_preattack, 0, 0);
				yield return new WaitForSeconds (timePreAttack);
				bulletTemp = SimplePool.Spawn (bulletSunPrefab, firepointHand.position, firepointHand.rotation);
				// The bullet is parented to the fire point so it moves with the hand until it is
				// launched.
				bulletTemp.transform.parent = firepointHand;
				yield return new WaitForSeconds (timeCreateBullet);
				handAnimator.speed = 1f/ timeAttack;
				handAnimator.Play (state_hand_attack, 0, 0);
				// A quarter of the 0.4 s swing passes before aiming and launching, and the rest
				// after it.
				yield return new WaitForSeconds (timeAttack * 1f/4f);

				// The angle to the player plus 90 is used only when it lies between 100 and 260;
				// for example 180 aims directly, while 300 falls back to a fixed local rotation of
				// -130.
				float Anlge = StaticFuntion.GetAngle2Vector (PlayerClient.instance.transform.position, firepointHand.position) + 90;
				if (Anlge < 260 && Anlge > 100) 
				{
					firepointHand.rotation = Quaternion.Euler (0f, 0f, Anlge);
				} 
				else 
				{
					firepointHand.localRotation = Quaternion.Euler (0f, 0f, -130f);
				}

				// The spawned sun prefab must carry BulletBigSun; it is launched with this phase's
				// bullet speed and direction count.
				bulletTemp.GetComponent<Boss.Bullet.BulletBigSun> ().SunHandStartMove (0.5f,paraHandAttack1_speedBullet,paraHandAttack1_maxDirection);
				yield return new WaitForSeconds (timeAttack  * 3f/4f);
			}
			handAnimator.speed = 1;
			handAnimator.Play (state_hand_idle, 0, 0);
			// Only the right hand chains into the body attack, which starts after both hands have
			// returned to idle.
			if(handAnimator.Equals(animatorHandRight))
			{
				StartCoroutine (HandAttackType2 ());
			}
		}

		IEnumerator HandAttackType2()
		{
			yield return new WaitForSeconds(paraHandAttack2_timeDelay);
			// Killing the transform tweens stops the MoveRandom chain, so the boss holds still
			// while charging; MoveRandom starts again at the end.
			transform.DOKill ();
			animatorHandLeft.speed = 1;
			animatorHandLeft.Play (state_hand_preattack2, 0, 0.0f);
			animatorHandRight.speed = 1;
			animatorHandRight.Play (state_hand_preattack2,0,0.0f);
			yield return new WaitForSeconds (0.5f);
			// The big bullet is held on the body fire point while it grows for timeMakeBullet
			// seconds, then released by StartMoving.
			GameObject bulletTemp = SimplePool.Spawn(bulletBigSunPrefab, firepointBody.position, firepointBody.rotation);
			BulletBigSun script = bulletTemp.GetComponent<BulletBigSun>();
			script.transform.parent = firepointBody;
			script.MakeBullet (paraHandAttack2_timeMakeBullet);
			yield return new WaitForSeconds (paraHandAttack2_timeMakeBullet);
			animatorHandLeft.Play (state_hand_attack2,0,0.0f);
			animatorHandRight.Play (state_hand_attack2,0,0.0f);
			script.StartMoving (paraHandAttack2_timeUnleash,paraHandAttack2_speedSmallBullet);
			// Waits for the length of whatever state the left hand animator reports.
			yield return new WaitForSeconds(animatorHandLeft.GetCurrentAnimatorStateInfo(0).length);

			// Before the first mark the hands throw again; afterwards they switch to the gun
			// sweep.
			if (currentMark <= 0) 
			{
				StartCoroutine (HandAttackType1 (animatorHandLeft, firePointHandLeft, 0.5f));
				StartCoroutine (HandAttackType1 (animatorHandRight, firePointHandRight, 0.5f + paraHandAttack1_delay2Hand));
			} 
			else 
			{
				StartCoroutine (HandAttackType3 (animatorHandLeft, bone2_HandLeft, firePointGunHandLeft, 0.5f));
				StartCoroutine (HandAttackType3 (animatorHandRight, bone2_HandRight, firePointGunHandRight, 0.5f + paraHandAttack3_delay2Hand));
			}
			MoveRandom ();
        }

		/// <summary>
		/// Picks a point with x from -1.5 to 1.5 and y from 1 to 4, then chains itself on
		/// completion. This keeps the boss drifting until a DOKill on the transform breaks the
		/// chain. SetSpeedBased turns 0.3 into units per second, so a 3-unit move takes 10 s.
		/// </summary>
		void MoveRandom()
		{
			Vector3 posTarget = new Vector3 (UnityEngine.Random.Range (-1.5f, 1.5f), UnityEngine.Random.Range (1f, 4f), 0f);
			transform.DOMove (posTarget, 0.3f, false).SetSpeedBased ().SetEase(Ease.Linear).OnComplete (MoveRandom);
		}

		/// <summary>
		/// Runs until StopAllCoroutines ends it. The eyes are aimed once at the start of each pass
		/// and do not track during it; each pass is warning, active, end, hide, then a pause.
		/// </summary>
		IEnumerator laserEyeAttack()
		{
			while (true) 
			{
				trEyeLeft.gameObject.SetActive (true);
				trEyeRight.gameObject.SetActive (true);
				trEyeLeft.rotation = Quaternion.Euler (
					0f, 0f,
                    StaticFuntion.GetAngle2Vector ((Vector2)PlayerClient.instance.transform.position, (Vector2)trEyeLeft.position) - 90
				);

				trEyeRight.rotation = Quaternion.Euler (
					0f, 0f,
					StaticFuntion.GetAngle2Vector ((Vector2)PlayerClient.instance.transform.position, (Vector2)trEyeRight.position) - 90
				);
                PlayAnimatorInTime(animatorEyeRight, state_laser_warning, paraEyeAttack_timeWarning, 1f);
                PlayAnimatorInTime(animatorEyeLeft, state_laser_warning, paraEyeAttack_timeWarning, 1f);
				yield return new WaitForSeconds (paraEyeAttack_timeWarning);

                sound_laser.Play();
                PlayAnimatorInTime(animatorEyeRight, state_laser_active, 1f, 1f);
                PlayAnimatorInTime(animatorEyeLeft, state_laser_active, 1f, 1f);
                yield return new WaitForSeconds (paraEyeAttack_timeActive);
                PlayAnimatorInTime(animatorEyeRight, state_laser_endactive, 1f, 1f);
                PlayAnimatorInTime(animatorEyeLeft, state_laser_endactive, 1f, 1f);
				// The end phase waits for the right eye's state length before hiding both eyes.
				yield return new WaitForSeconds (getCurrentDurationAnimator (animatorEyeRight));
				trEyeLeft.gameObject.SetActive (false);
				trEyeRight.gameObject.SetActive (false);
				yield return new WaitForSeconds (paraEyeAttack_timeDelay);
			}
		}

		/// <summary>
		/// Speed equals durationDef / timePlay; with durationDef 1 and a 0.75 s warning, speed
		/// becomes about 1.33 so the state finishes in the shorter time.
		/// </summary>
		private void PlayAnimatorInTime(Animator _animator, string state, float timePlay, float durationDef)
		{
			_animator.speed = durationDef / timePlay;
            _animator.Play(state,0,0);
		}

		private float getCurrentDurationAnimator(Animator _animator)
		{
			return _animator.GetCurrentAnimatorStateInfo (0).length;
		}

		public override void DecreaHealth (int damageBullet)
		{
			if (is_activeShield)
			{
				return;
			}
			// Damage is subtracted even when the bar is hidden, but the bar, death and mark checks
			// run only when it is shown and the boss is alive.
			health -= damageBullet;
			if (!HideHealthBar && !isDied) 
			{
				if (!healthbar.gameObject.activeSelf)
					healthbar.gameObject.SetActive (true);
				// Example: 300 health left of 400 gives an x scale of 0.75.
				healthBar_tranform.localScale = new Vector3 (health / StartHealth, 1, 1);
				if (health <= 0) 
				{
					healthbar.gameObject.SetActive (false);
					isDied = true;
					// Stopping every coroutine ends the attacks and laser loop before the death
					// sequence starts.
					StopAllCoroutines ();
					StartCoroutine (delayDestroy ());
					return;
				}
				// Skipped on the killing hit, so IncreaseDifficultly's StopAllCoroutines cannot
				// stop delayDestroy.
				checkMarkHealth ();
			} 
			else if (health <= 0) 
			{
			}
		}

		/// <summary>
		/// Death sequence: clears bullets still held on the fire points, disables contact, staggers
		/// for 3 s, then spawns explosions, gold and score and reports the kill.
		/// </summary>
		IEnumerator delayDestroy()
		{
			transform.DOKill ();
			// Only the first child of each fire point is destroyed, which is where a held bullet
			// sits.
			if (firePointHandLeft.childCount > 0) 
			{
				Destroy (firePointHandLeft.GetChild (0).gameObject);
			}
			if (firePointHandRight.childCount > 0) 
			{
				Destroy (firePointHandRight.GetChild (0).gameObject);
			}
			if(firepointBody.childCount > 0)
			{
				Destroy (firepointBody.GetChild (0).gameObject);
			}
			// The player's shield is switched on only in single-boss play outside endless mode.
			if(MultilBossManager.instance == null && StaticVariable.playmode != PlayMode.ENDLESS)
			{
				PlayerClient.instance.UsingShield = true;
			}
			// Turning off the collider stops contact damage during the stagger.
			GetComponent<Collider2D> ().enabled = false;
			trEyeLeft.gameObject.SetActive (false);
			trEyeRight.gameObject.SetActive (false);
			animatorHandLeft.Play (state_hand_idle, 0,0);
			animatorHandRight.Play (state_hand_idle, 0, 0);
			mainAnimator.Play (state_main_stagger, 0, 0);
			GeneralData.instance.SpawnExplosion ("Explosion_Big", transform.position);
			yield return new WaitForSeconds (3f);
			Instantiate (explosionBoss, mainAnimator.transform.position, Quaternion.identity);
			GeneralData.instance.SpawnExplosion ("Explosion_Big", mainAnimator.transform.position);
            CameraShake.instance.ShakeOnce();
			LevelManager.instance.SpawnGold (mainAnimator.transform.position, 0, 15, 25);
			LevelManager.instance.SpawnGold (mainAnimator.transform.position, 1, 7, 14);
			LevelManager.instance.SpawnGold (mainAnimator.transform.position, 2, 1, 3);
			LevelManager.instance.totalEnemyKilled++;
			EndGameManager.instance.AddScore (500);
			// In endless mode the object stays active after reporting; otherwise it is
			// deactivated.
			if(StaticVariable.playmode == PlayMode.ENDLESS)
			{
				LevelManager.instance.BossEndLessDied ();
			}else
			{
				if (MultilBossManager.instance != null) 
				{
					MultilBossManager.instance.reportBossDied ();
				} 
				else 
				{
					LevelManager.instance.DoneLevel ();
				}
				this.gameObject.SetActive (false);
			}
		}

		private void checkMarkHealth()
		{
			// Only the next mark is tested per hit, so a single hit that passes both thresholds
			// advances one phase and the next hit advances the other. Example: start 1000 and
			// health 740 moves currentMark from 0 to 1.
			if (currentMark < markHealth.Length && health <= ((float)markHealth[currentMark]/100f) * StartHealth) {
				currentMark++;
				IncreaseDifficultly ();
				// One random reward item is spawned at the boss, followed by gold and an
				// explosion.
				int rand = UnityEngine.Random.Range (1, 7);
                switch (rand) {
				case 1:						// spawn auto target
                        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], this.transform.position, Quaternion.identity);
					break;
				case 2:						// main
					// A random entry from MainShipPossible selects the index into ListItemPrefabs.
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[UnityEngine.Random.Range
						(0,GeneralData.instance.MainShipPossible.Count)]], this.transform.position, Quaternion.identity);
					break;
				case 3:						// tiny
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[UnityEngine.Random.Range
						(0,GeneralData.instance.TinyShipPossible.Count)]], this.transform.position, Quaternion.identity);
					break;
				case 4:						// spawn shield
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], this.transform.position, Quaternion.identity);
					break;
				case 5:						// spawn clean bullet
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], this.transform.position, Quaternion.identity);
					break;
				case 6:						// spawn repair
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], this.transform.position, Quaternion.identity);
					break;
				case 7:						// spawn nitro
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[12], this.transform.position, Quaternion.identity);
					break;
				}
				LevelManager.instance.SpawnGold (this.transform.position, 0, 14,20);
				LevelManager.instance.SpawnGold (this.transform.position, 1, 7,11);
				LevelManager.instance.SpawnGold (this.transform.position, 2, 5,9);
				GeneralData.instance.SpawnExplosion ("Explosion_Big", this.transform.position);
			}
		}

		/// <summary>
		/// Raises the shield, plays the hit state for its reported length, returns to the bobbing
		/// state, waits, and then runs the action that lowers the shield.
		/// </summary>
		IEnumerator getHitEffect(float delayChangeState, Action action)
		{
			is_activeShield = true;
			mainAnimator.Play (state_main_gethit, 0, 0);

			yield return new WaitForSeconds(mainAnimator.GetCurrentAnimatorStateInfo (0).length);
			mainAnimator.Play (state_main_updown, 0, 0);

			yield return new WaitForSeconds(delayChangeState);

			action ();
		}

		private void IncreaseDifficultly()
		{
			// Stops every running attack and laser loop, and the MoveRandom chain through DOKill,
			// before the new phase starts.
			StopAllCoroutines ();
			transform.DOKill ();
			if (firePointHandLeft.childCount > 0) 
			{
				Destroy (firePointHandLeft.GetChild (0).gameObject);
			}
			if (firePointHandRight.childCount > 0) 
			{
				Destroy (firePointHandRight.GetChild (0).gameObject);
			}
			if(firepointBody.childCount > 0)
			{
				Destroy (firepointBody.GetChild (0).gameObject);
			}
			// Needed because a gun sweep stopped mid-way leaves its hand animator disabled.
			animatorHandLeft.enabled = true;
			animatorHandRight.enabled = true;
			animatorHandLeft.Play (state_hand_idle, 0, 0);
			animatorHandRight.Play (state_hand_idle, 0, 0);
			trEyeLeft.gameObject.SetActive (false);
			trEyeRight.gameObject.SetActive (false);

			StartCoroutine (getHitEffect (3f, () =>
				{
					is_activeShield = false;
					// currentMark was already incremented, so this is 1 after the first mark and 2
					// after the second.
					switch(currentMark)
					{
					case 1:
					{	
						paraHandAttack1_maxAttack 		= 5;
						paraHandAttack1_maxDirection 	= 3;
						paraHandAttack1_speedBullet 	= 2.7f;
						paraHandAttack1_speedAttack 	= 1.5f;
						paraHandAttack1_delay2Hand 		= 0.3f;

						paraHandAttack2_timeMakeBullet  = 1.5f;
						paraHandAttack2_timeUnleash		= 3.5f;
						paraHandAttack2_timeDelay 		= 0.5f;
						paraHandAttack2_speedSmallBullet= 2.7f;

						paraEyeAttack_timeWarning 		= 1f;
						paraEyeAttack_timeActive 		= 1f;
						paraEyeAttack_timeDelay			= 1f;

						// The cycle restarts with the new values, and the laser loop is added from
						// this phase on.
						StartCoroutine(HandAttackType1(animatorHandLeft, firePointHandLeft,0.5f));
						StartCoroutine(HandAttackType1(animatorHandRight, firePointHandRight,0.5f+ paraHandAttack1_delay2Hand));
						StartCoroutine(laserEyeAttack());
						MoveRandom ();
					}
						break;
					case 2:
					{
						paraHandAttack1_maxAttack 		= 5;
						paraHandAttack1_maxDirection 	= 4;
						paraHandAttack1_speedBullet 	= 3f;
						paraHandAttack1_speedAttack 	= 1.7f;
						paraHandAttack1_delay2Hand 		= 0.5f;

						paraHandAttack2_timeMakeBullet  = 1f;
						paraHandAttack2_timeUnleash		= 3.5f;
						paraHandAttack2_timeDelay 		= 0.2f;
						paraHandAttack2_speedSmallBullet= 3f;

						paraEyeAttack_timeWarning 		= 0.75f;
						paraEyeAttack_timeActive 		= 1.1f;
						paraEyeAttack_timeDelay			= 0.8f;

						StartCoroutine(HandAttackType1(animatorHandLeft, firePointHandLeft,0.5f));
						StartCoroutine(HandAttackType1(animatorHandRight, firePointHandRight,0.5f+ paraHandAttack1_delay2Hand));
						StartCoroutine(laserEyeAttack());
						MoveRandom ();
					}
						break;
					}
				}));
		}
		#region COLLISION
		void OnTriggerEnter2D(Collider2D _other)
		{
			// Touching the player or support ship deals a fixed 500 damage, chosen by the other
			// collider's tag.
			if(_other.tag == "Player")
			{
				PlayerClient.instance.DecreaHealth (500);
			}
			else if(_other.tag == "SupportShip")
			{
				
                SupportShip.instance.DecreaHealth(500);
            }
        }
		#endregion

		private void ResetParameter()
		{
			// Endless health grows 3% per second since the level started: after 100 s, 900 × 4 ×
			// 65 gives 234000.
			if(StaticVariable.playmode == PlayMode.ENDLESS)
			{
				float pre_endless = 900f * (1f + 0.03f * (Time.time - LevelManager.instance.timestartLevel));
				baseHealth = Mathf.RoundToInt (pre_endless*65f);
				return;
			}
			if(StaticVariable.playmode == PlayMode.ARENA)
			{
				baseHealth = Mathf.RoundToInt (2000000);
				return;
			}
			// Otherwise the inspector value is scaled by difficulty: 1000 becomes 1500 on 1 and
			// 2000 on 2; other values leave it unchanged.
			switch (StaticVariable.Choose_difficultly) {
			case 0:
				break;
			case 1:
				baseHealth = Mathf.RoundToInt (baseHealth*1.5f);
				break;
			case 2:
                baseHealth = Mathf.RoundToInt (baseHealth*2f);
				break;
			}
		}
	}
}
