/*
 * Drives a six-legged boss that walks a cycle of DOTween paths and stops after each entry path to
 * run a randomly chosen, timed attack pattern. MoveToOrbit starts a path tween and the leg gait.
 * Its completion callback, MoveDoneOrbit, either picks the next path or, after an entry path,
 * switches legs and body to idle tweens and calls BossAttack. The chosen attack coroutine ends by
 * calling MoveToOrbit again. Attack patterns combine tail laser, poison tail and two gun
 * coroutines, scaled by the para_* fields that IncreaseDifficultly sets from currentMark.
 * DecreaHealth drives a five-segment health bar; SpawnItem advances currentMark at health
 * thresholds, and zero health runs BossDied once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Derives from HealthManager, which supplies the health, healthbar and HideHealthBar members used
/// here; DecreaHealth overrides its damage handling.
/// </summary>
public class BossScorpion : HealthManager
{
	//Bullet

	public GameObject BulletGun2Prefab;
	public GameObject BulletPoisonPrefabs;
	public GameObject BulletGun1Prefab;
	public GameObject BulletSplitPrefab;

	//Transfrom

	public Transform AllLeg;
	/// <summary>
	/// First child of the boss; BodyIdle bobs it, and BossMove rewinds that bob before walking.
	/// </summary>
	private Transform parentBoss;

	public Transform Tail_1;
	public Transform Tail_2;
	public Transform Gun1;
	/// <summary>
	/// Both entries are used by index (0 and 1). Each gun's first child is rotated as the first
	/// bone, and its grandchild as the second bone; the grandchild holds the animator, and its
	/// first child is the fire point.
	/// </summary>
	public Transform[] Gun2 = new Transform[2];
	public Transform[] BigClaw = new Transform[2];

	//Animator

	private Animator Gun1_Animator;
	private Animator Tail_1_Animator;
	private Animator Tail_2_Animator;
	/// <summary>
	/// Filled in AllLeg child order, so index i in LegAnimator, LegTransform and AngleLegDefault is
	/// the same leg. FirstMove and BossMove address indices 0 to 5 directly, so AllLeg needs at
	/// least six children.
	/// </summary>
	private List<Animator> LegAnimator = new List<Animator>();
	private Animator[] Gun2Animator = new Animator[2];
	private Animator[] BigClawAnimator = new Animator[2];

	//Value
	private List<Transform> LegTransform = new List<Transform>();
	/// <summary>
	/// Rest z angle of each leg, captured once at startup; BossMove snaps legs back to it and
	/// LegIdle swings around it.
	/// </summary>
	private List<float> AngleLegDefault = new List<float>();

	/// <summary>
	/// State names passed to Animator.Play; they must match the states in the tail, leg, gun and
	/// claw controllers.
	/// </summary>
	private const string key_TailIdle_1 = "Tail_idle_1";
	private const string key_TailIdle_2 = "Tail_idle_2";
	private const string key_TailPreActive = "Tail_pre_active";
	private const string key_TailActiveLaser = "Tail_active_laser";
	private const string key_TailStopLaser = "Tail_stop_laser";
	private const string key_TailSpwanPoison = "Tail_spawn_poison";
	private const string key_LaserActive = "LaserActive";
	private const string key_LaserEnd = "LaserEnd";

	private const string key_Leg_walkFoward = "walkloop";
	private const string key_Leg_walkLeft = "walk_left";
	private const string key_Leg_walkRight = "walk_right";
	private const string key_Leg_walkBack = "walkback";

	private const string key_Gun2_Attack = "Gun2Attack";
	private const string key_Gun1_Attack = "Gun1Attack";

	private const string key_BigClaw_Attack = "BigClaw_Attack";
	private const string key_BigClaw_Idle = "BigClaw_Idle";
	private const string key_default = "default";
	/// <summary>
	/// Idle leg swing in degrees and idle body bob in local units (downward).
	/// </summary>
	private float deltaAngleIdle = 10f;
	private float deltaPositionIdle = -0.2f;

	//UI
	[Header("UI")]
	private Transform healthBar_tranform_1;
	/// <summary>
	/// Five stacked bar segments, children 0 to 4 of the health bar's first child; segment 1 tracks
	/// the top fifth of StartHealth and segment 5 the bottom fifth.
	/// </summary>
	private Transform healthBar_tranform_2;
	private Transform healthBar_tranform_3;
	private Transform healthBar_tranform_4;
	private Transform healthBar_tranform_5;

	/// <summary>
	/// One fifth of StartHealth, the amount of health each bar segment represents.
	/// </summary>
	[Header("Data")]
	private float healthEachBar;
	private float StartHealth;

	/// <summary>
	/// Particle systems under the laser charge effect; only SetParticleLaserLoop touches them.
	/// </summary>
	private List<ParticleSystem> ParticleLaserPreActive = new List<ParticleSystem>();

	public GameObject ExplosionBossDie;
	/// <summary>
	/// Gun2_Bone1_minAngle is also used as the upper bound of the Tail_2 swing range.
	/// </summary>
	private const float Gun2_Bone1_minAngle = -10;
	private const float Gun2_Bone1_maxAngle = 40;
	private const float Gun2_Bone2_minAngle = 0;
	private const float Gun2_Bone2_maxAngle = 40;

	/// <summary>
	/// Descending fractions of StartHealth; currentMark indexes the next one to cross. With
	/// StartHealth 1000, the first drop fires at 900 health or less, the next at 850, and so on.
	/// </summary>
	private float[] MarkSpawnItem = new float[] { 0.9f, 0.85f, 0.8f, 0.75f, 0.7f, 0.65f, 0.6f, 0.5f, 0.4f, 0.3f, 0.25f, 0.2f, 0.15f, 0.1f};
	/// <summary>
	/// Number of thresholds already passed; IncreaseDifficultly also reads it as the difficulty
	/// tier.
	/// </summary>
	private int currentMark;

	/// <summary>
	/// Paths the boss walks; MoveDoneOrbit links them into a cycle of entry, turn and exit legs.
	/// </summary>
	public DOTweenPath path_TurnLeft;
	public DOTweenPath path_TurnRight;
	public DOTweenPath path_InLeft;
	public DOTweenPath path_InRight;
	public DOTweenPath path_OutLeft;
	public DOTweenPath path_OutRight;
	public DOTweenPath path_InTop;

	public AudioSource s_laserCharging;
	public AudioSource s_laserActive;
	public AudioSource s_laserImpact;

	/// <summary>
	/// Renderers of segments 2 to 5; each starts gray and turns white once the segment above it has
	/// emptied.
	/// </summary>
	private SpriteRenderer[] spriteHealthBars;

	/// <summary>
	/// Additive increases to bullet counts and delays, set per difficulty tier by
	/// IncreaseDifficultly.
	/// </summary>
	private int para_gun1 = 0;
	private int para_gun2 = 0;
	private int para_poison = 0;
	private int para_gun2_type3_addbullet = 0;
	private float para_gun2_type3_delay = 0;

	/// <summary>
	/// Percent chance (0 to 100) that BossAttack picks one of the hard patterns 7 to 9.
	/// </summary>
	private int ProbabilititesAttackTypeHard = 0;

	/// <summary>
	/// Guards BossDied so the death sequence runs only once.
	/// </summary>
	private bool died = false;

	/// <summary>
	/// GetAllComponent must run first; FirstMove and the tail idles read the animators and
	/// transforms it caches.
	/// </summary>
	void Start()
	{
		GetAllComponent();
		StartCoroutine(FirstMove(2f));
		// Tail_1 sways between 10 and 35 degrees, and Tail_2 between -35 and -10.
		TailIdle(Tail_1, 2, 10, 35);
		TailIdle(Tail_2, 2, -35, Gun2_Bone1_minAngle);
		LevelManager.instance.listEnemy.Add(transform);
	}

	/// <summary>
	/// Caches animators, transforms and particles from fixed child positions, so reordering the
	/// prefab hierarchy breaks these lookups. For example, Tail_1's child 0/child 0 is the tip
	/// bone, whose child 0 is the charge effect and child 1 is the laser beam.
	/// </summary>
	void GetAllComponent()
	{
		parentBoss = transform.GetChild(0);

		for (int i = 0; i < AllLeg.childCount; i++)
		{
			LegAnimator.Add(AllLeg.GetChild(i).GetComponent<Animator>());
			LegTransform.Add(AllLeg.GetChild(i));
			AngleLegDefault.Add(AllLeg.GetChild(i).localEulerAngles.z);
		}

		Tail_1_Animator = Tail_1.GetComponent<Animator>();
		Tail_2_Animator = Tail_2.GetComponent<Animator>();

		for (int i = 0; i < Gun2.Length; i++)
		{
			Gun2Animator[i] = Gun2[i].GetChild(0).GetChild(0).GetComponent<Animator>();
		}

		for (int i = 0; i < BigClaw.Length; i++)
		{
			BigClawAnimator[i] = BigClaw[i].GetComponent<Animator>();
		}

		// Each child of the charge effect object contributes one particle system.
		for (int i = 0; i < Tail_1.GetChild(0).GetChild(0).GetChild(0).childCount; i++)
		{
			ParticleLaserPreActive.Add(Tail_1.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetComponent<ParticleSystem>());
		}

		Gun1_Animator = Gun1.GetComponent<Animator>();

		healthBar_tranform_1 = healthbar.GetChild(0).GetChild(0);
		healthBar_tranform_2 = healthbar.GetChild(0).GetChild(1);
		healthBar_tranform_3 = healthbar.GetChild(0).GetChild(2);
		healthBar_tranform_4 = healthbar.GetChild(0).GetChild(3);
		healthBar_tranform_5 = healthbar.GetChild(0).GetChild(4);

		spriteHealthBars = new SpriteRenderer[4];
		spriteHealthBars[0] = healthBar_tranform_2.GetComponent<SpriteRenderer>();
		spriteHealthBars[1] = healthBar_tranform_3.GetComponent<SpriteRenderer>();
		spriteHealthBars[2] = healthBar_tranform_4.GetComponent<SpriteRenderer>();
		spriteHealthBars[3] = healthBar_tranform_5.GetComponent<SpriteRenderer>();

		// Lower segments start gray, and DecreaHealth whitens them as segments above empty.
		spriteHealthBars[0].color = Color.gray;
		spriteHealthBars[1].color = Color.gray;
		spriteHealthBars[2].color = Color.gray;
		spriteHealthBars[3].color = Color.gray;

		StartHealth = RemoteConfigWrapper.GetBaseHealthBossEvent();

		// The saved health multiplier is capped at 1 (default 1 when absent), so the boss never
		// starts above base health.
		if (PlayerPrefs.GetFloat("health_boss_event", 1) > 1)
		{
			PlayerPrefs.SetFloat("health_boss_event", 1);
		}

		// For example, StartHealth 1000 with a saved multiplier of 0.6 gives health 600.
		health = Mathf.RoundToInt(StartHealth * PlayerPrefs.GetFloat("health_boss_event", 1));

		StaticVariable.CurrentHealthBossEvent = health;

		StaticVariable.CurrentHealthBossEvent = health;

		// Segments are sized from StartHealth rather than current health, so a boss restored with
		// less health starts with partly empty segments.
		healthEachBar = StartHealth / 5;

		// Scales are not clamped. With each segment worth 200 and health 700, scales run from
		// segment 1 to 5 as -0.5, 0.5, 1.5, 2.5, 3.5.
		healthBar_tranform_1.localScale = new Vector3((health - healthEachBar * 4) / healthEachBar, 1, 1);
		healthBar_tranform_2.localScale = new Vector3((health - healthEachBar * 3) / healthEachBar, 1, 1);
		healthBar_tranform_3.localScale = new Vector3((health - healthEachBar * 2) / healthEachBar, 1, 1);
		healthBar_tranform_4.localScale = new Vector3((health - healthEachBar) / healthEachBar, 1, 1);
		healthBar_tranform_5.localScale = new Vector3((health) / healthEachBar, 1, 1);

		// Because thresholds descend, this ends with currentMark one past the lowest threshold
		// already reached. For 600 of 1000 health, indices 0 to 6 match and currentMark becomes 7,
		// so drops already earned are not repeated.
		for (int i = 0; i < MarkSpawnItem.Length - 1; i++)
		{
			if (health <= MarkSpawnItem[i] * StartHealth)
			{
				currentMark = i + 1;
			}
		}

		// Sets the tier from the restored mark; a mark of 7 gives the middle tier.
		IncreaseDifficultly();
	}

	/// <summary>
	/// Starts legs 0, 2 and 4, then legs 1, 3 and 5 after 0.5/speed seconds (0.25 s at speed 2), so
	/// the two groups step out of phase. Then it starts the first entry path.
	/// </summary>
	IEnumerator FirstMove(float speedAnimator)
	{
		for (int i = 0; i < LegAnimator.Count; i++)
		{
			LegAnimator[i].speed = speedAnimator;
		}
		LegAnimator[0].Play(key_Leg_walkFoward);
		LegAnimator[2].Play(key_Leg_walkFoward);
		LegAnimator[4].Play(key_Leg_walkFoward);

		yield return new WaitForSeconds(0.5f / speedAnimator);

		LegAnimator[1].Play(key_Leg_walkFoward);
		LegAnimator[3].Play(key_Leg_walkFoward);
		LegAnimator[5].Play(key_Leg_walkFoward);

		MoveToOrbit(path_InTop, 3);
	}

	/// <summary>
	/// Re-enables leg animators and kills idle tweens, then snaps each leg to its rest angle so the
	/// gait starts from a known pose. For back and right moves the speed is negated so clips play
	/// in reverse; within this class only walkFoward is passed in.
	/// </summary>
	void BossMove(float speedAnimator, string moveType)
	{
		for (int i = 0; i < AllLeg.childCount; i++)
		{
			if (moveType.Equals(key_Leg_walkBack) || moveType.Equals(key_Leg_walkRight))
			{
				LegAnimator[i].speed = -speedAnimator;
			}
			else
			{
				LegAnimator[i].speed = speedAnimator;
			}

			LegTransform[i].GetComponent<Animator>().enabled = true;

			LegTransform[i].DOKill();

			LegTransform[i].localRotation = Quaternion.Euler(0, 0, AngleLegDefault[i]);
		}

		// Left and right gaits alternate the mirrored clip per leg index.
		if (moveType.Equals(key_Leg_walkLeft))
		{
			LegAnimator[0].Play(key_Leg_walkLeft);
			LegAnimator[1].Play(key_Leg_walkRight);

			LegAnimator[2].Play(key_Leg_walkLeft);
			LegAnimator[3].Play(key_Leg_walkRight);

			LegAnimator[4].Play(key_Leg_walkLeft);
			LegAnimator[5].Play(key_Leg_walkRight);
		}
		else if (moveType.Equals(key_Leg_walkRight))
		{
			LegAnimator[0].Play(key_Leg_walkRight);
			LegAnimator[1].Play(key_Leg_walkLeft);

			LegAnimator[2].Play(key_Leg_walkRight);
			LegAnimator[3].Play(key_Leg_walkLeft);

			LegAnimator[4].Play(key_Leg_walkRight);
			LegAnimator[5].Play(key_Leg_walkLeft);
		}
		else if (moveType.Equals(key_Leg_walkFoward) || moveType.Equals(key_Leg_walkBack))
		{
			for (int i = 0; i < AllLeg.childCount; i++)
			{
				LegAnimator[i].Play(key_Leg_walkFoward);
			}
		}

		// Rewinding before killing returns the body to where its idle bob began, so it is not left
		// offset while walking.
		parentBoss.DORewind();
		parentBoss.DOKill();
	}

	/// <summary>
	/// Legs are handed from their animators to rotation tweens; BossMove reverses this by
	/// re-enabling the animators.
	/// </summary>
	void BossIdle()
	{
		for (int i = 0; i < AllLeg.childCount; i++)
		{
			LegTransform[i].GetComponent<Animator>().enabled = false;
			LegIdle(LegTransform[i], 1, i);
		}
		BodyIdle(parentBoss, 1, false);
	}

	/// <summary>
	/// Legs with negative x scale swing the opposite way. With a rest angle of 30, normal legs yoyo
	/// to 40 and mirrored legs to 20, forever, until BossMove kills the tween.
	/// </summary>
	void LegIdle(Transform _transfrom, float duration, int index)
	{
		float angle = 0f;
		if (_transfrom.localScale.x < 0)
		{
			angle = AngleLegDefault[index] - deltaAngleIdle;
		}
		else
		{
			angle = AngleLegDefault[index] + deltaAngleIdle;
		}

		_transfrom.DOLocalRotate(new Vector3(0, 0, angle), duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	/// <summary>
	/// The target is parentBoss's current local position lowered by 0.2, yoyoing forever.
	/// </summary>
	void BodyIdle(Transform _transfrom, float duration, bool back)
	{
		Vector3 pointPosition = parentBoss.localPosition + new Vector3(0, deltaPositionIdle, 0);
		_transfrom.DOLocalMove(pointPosition, duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	/// <summary>
	/// Each completed rotation calls TailIdle again with a fresh random angle, so the sway never
	/// ends until TailStopIdle or another DOKill removes the tween. The tip bone bends to minus the
	/// base angle's magnitude plus an integer from -10 to 9: a base angle of 20 sends the tip to
	/// between -30 and -11. The DOKill calls stop tweens from stacking.
	/// </summary>
	void TailIdle(Transform _transform, float duration, float minAngle, float maxAngle)
	{
		_transform.DOKill();
		_transform.GetChild(0).GetChild(0).DOKill();

		float angle = Random.Range(minAngle, maxAngle);

		float angle2 = -Mathf.Abs(angle) + Random.Range(-10, 10);

		_transform.DOLocalRotate(new Vector3(0, 0, angle), duration).SetEase(Ease.InOutSine).OnComplete(() =>
		{
			TailIdle(_transform, duration, minAngle, maxAngle);
		});

		_transform.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, angle2), duration).SetEase(Ease.InOutSine);
	}

	/// <summary>
	/// Killing the base tween also drops its OnComplete, which ends the TailIdle recursion.
	/// </summary>
	void TailStopIdle(Transform _transform)
	{
		_transform.DOKill();
		_transform.GetChild(0).GetChild(0).DOKill();
	}

	/// <summary>
	/// Returns true when layer 0 is more than 10% into its current loop. Normalized time 2.35 gives
	/// 0.35 (true), and 3.05 gives 0.05 (false). Callers wait for false so the new state starts
	/// near a loop boundary.
	/// </summary>
	bool AnimatorIsPlaying(Animator _animator)
	{
		float time = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		return time - (int)time > 0.1f;
	}

	/// <summary>
	/// Runs charge (3 s), fire (3 s) and recovery (0.4 s), then resumes the Tail_1 idle sway.
	/// </summary>
	IEnumerator TailLaserPreActive()
	{
		TailStopIdle(Tail_1);
		while (true)
		{
			if (!AnimatorIsPlaying(Tail_1_Animator)) break;
			yield return null;
		}
		//// bat dau am thanh ban
		s_laserCharging.Play();
		Tail_1_Animator.Play(key_TailPreActive);
		Tail_1.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
		yield return new WaitForSeconds(3);

		s_laserImpact.Play();
		s_laserActive.Play();

		Tail_1.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);

		Tail_1_Animator.Play(key_TailActiveLaser);

		// The angle is captured once so both sweep steps use the same base: up 10 to 14 degrees
		// over 1 s, then, after 0.5 s, down to 10 to 14 below the base over 1.5 s.
		float currentAngleTail = Tail_1.GetChild(0).GetChild(0).localEulerAngles.z;

		Tail_1.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, currentAngleTail + Random.Range(10, 15)), 1).SetEase(Ease.Linear).OnComplete(() =>
		{
			Tail_1.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, currentAngleTail - Random.Range(10, 15)), 1.5f).SetDelay(0.5f).SetEase(Ease.Linear);
		});

		yield return new WaitForSeconds(3);

		s_laserActive.Stop();
		// The beam object is left active here; only its LaserEnd state is played.
		Tail_1.GetChild(0).GetChild(0).GetChild(1).GetComponent<Animator>().Play(key_LaserEnd);
		Tail_1.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);

		Tail_1_Animator.Play(key_TailStopLaser);

		yield return new WaitForSeconds(0.4f);

		Tail_1_Animator.Play(key_TailIdle_1, 0, 0);

		TailIdle(Tail_1, 2, 10, 35);
	}

	/// <summary>
	/// MainModule is a struct wrapper, but writing through it updates each particle system.
	/// </summary>
	void SetParticleLaserLoop(bool isLoop)
	{
		for (int i = 0; i < ParticleLaserPreActive.Count; i++)
		{
			ParticleSystem.MainModule mainModule = ParticleLaserPreActive[i].main;
			mainModule.loop = isLoop;
		}
	}

	/// <summary>
	/// Each bullet takes one clip cycle at speed 1.5 (about 0.67 s), with the spawn about 0.07 s
	/// in, plus a random re-aim lasting timeDelaySpawn. Five bullets at 0.3 s take about 4.8 s,
	/// after which the tail returns to idle.
	/// </summary>
	IEnumerator TailSpawnBulletPoison(int totalBullet, float timeDelaySpawn)
	{
		float SpeedAnimator = 1.5f;
		// The fire point is a child of the tail tip, so its world position follows the re-aim
		// rotations.
		Transform firepoint = Tail_2.GetChild(0).GetChild(0).GetChild(1);
		TailStopIdle(Tail_2);
		while (true)
		{
			if (!AnimatorIsPlaying(Tail_2_Animator)) break;
			yield return null;
		}

		Tail_2_Animator.speed = SpeedAnimator;

		for (int i = 0; i < totalBullet; i++)
		{
			Tail_2_Animator.Play(key_TailSpwanPoison, 0, 0);
			yield return new WaitForSeconds(1 / SpeedAnimator / 10);
			SimplePool.Spawn(BulletPoisonPrefabs, firepoint.position, firepoint.rotation);
			yield return new WaitForSeconds(1 / SpeedAnimator * 9 / 10);
			TailRotateRandom(Tail_2, timeDelaySpawn, -35, Gun2_Bone1_minAngle);
			yield return new WaitForSeconds(timeDelaySpawn);
		}

		Tail_2_Animator.speed = 1;
		Tail_2_Animator.Play(key_TailIdle_2);

		TailIdle(Tail_2, 2, -25, Gun2_Bone1_minAngle);
	}

	/// <summary>
	/// One-shot version of TailIdle with no rescheduling, so the tail holds the new pose until the
	/// next call.
	/// </summary>
	void TailRotateRandom(Transform _transform, float timeRotate, float minAngle, float maxAngle)
	{
		_transform.DOKill();
		_transform.GetChild(0).GetChild(0).DOKill();
		float angle = Random.Range(minAngle, maxAngle);

		float angle2 = -Mathf.Abs(angle) + Random.Range(-10, 10);

		_transform.DOLocalRotate(new Vector3(0, 0, angle), timeRotate).SetEase(Ease.InOutSine);
		_transform.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, angle2), timeRotate).SetEase(Ease.InOutSine);
	}

	/// <summary>
	/// Fires, then waits after every shot, including the last. A call with (3, 2) shoots at 0 s and
	/// 3 s and finishes at 6 s.
	/// </summary>
	IEnumerator Gun1Attack(float timeDelaySpawn, float totalbullet)
	{
		Transform firepoint = Gun1.GetChild(0);
		for (float i = 0; i < totalbullet; i++)
		{
			Gun1_Animator.Play(key_Gun1_Attack, 0, 0);
			SimplePool.Spawn(BulletGun1Prefab, firepoint.position, firepoint.rotation);
			yield return new WaitForSeconds(timeDelaySpawn);
		}
	}

	/// <summary>
	/// Sweeps both bones to random angles over timeAttack while firing at a spacing of
	/// timeAttack/(maxBullet+1). For 2 s and 12 bullets the spacing is about 0.154 s, so the last
	/// shot leaves at about 1.69 s, before the sweep ends.
	/// </summary>
	IEnumerator Gun2AttackType1(int index, float timeAttack, float maxBullet)
	{
		Transform firePoint = Gun2[index].GetChild(0).GetChild(0).GetChild(0);
		float delaySpawn = timeAttack / (maxBullet + 1);

		Gun2[index].GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(Gun2_Bone1_minAngle, 40)), timeAttack).SetEase(Ease.Linear);
		Gun2[index].GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(0f, 40f)), timeAttack).SetEase(Ease.Linear);

		for (int i = 0; i < maxBullet; i++)
		{
			SimplePool.Spawn(BulletGun2Prefab, firePoint.position, firePoint.rotation);
			Gun2Animator[index].Play(key_Gun2_Attack, 0, 0);
			yield return new WaitForSeconds(delaySpawn);
		}
	}

	/// <summary>
	/// Each wave fires totalBullet rapid shots at a fixed aim, then re-aims over delayWave. With 4
	/// bullets, 0.07 s spacing and a 0.2 s re-aim, a wave takes 0.48 s, and 7 waves take 3.36 s.
	/// </summary>
	IEnumerator Gun2AttackType2(int index, int totalBullet, int totalWave, float delayWave, float delaySpawnBullet)
	{
		Transform firePoint = Gun2[index].GetChild(0).GetChild(0).GetChild(0);
		for (int i = 0; i < totalWave; i++)
		{
			for (int j = 0; j < totalBullet; j++)
			{
				SimplePool.Spawn(BulletGun2Prefab, firePoint.position, firePoint.rotation);
				Gun2Animator[index].Play(key_Gun2_Attack, 0, 0);
				yield return new WaitForSeconds(delaySpawnBullet);
			}

			Gun2[index].GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(Gun2_Bone1_minAngle, 40)), delayWave).SetEase(Ease.Linear);
			Gun2[index].GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(0f, 40f)), delayWave).SetEase(Ease.Linear);

			yield return new WaitForSeconds(delayWave);
		}
	}

	/// <summary>
	/// Aims for delaySpawn, then fires one split bullet per loop; in the top tier the 1.5 s delay
	/// becomes 1.2 s.
	/// </summary>
	IEnumerator Gun2AttackType3(int index, int totalLoop, float delaySpawn)
	{
		Transform firePoint = Gun2[index].GetChild(0).GetChild(0).GetChild(0);

		for (int i = 0; i < totalLoop; i++)
		{
			Gun2[index].GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(Gun2_Bone1_minAngle, 40)), delaySpawn).SetEase(Ease.Linear);
			Gun2[index].GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, Random.Range(0f, 40f)), delaySpawn).SetEase(Ease.Linear);

			yield return new WaitForSeconds(delaySpawn);

			SimplePool.Spawn(BulletSplitPrefab, firePoint.position, firePoint.rotation);
			Gun2Animator[index].Play(key_Gun2_Attack, 0, 0);
		}
	}

	void MoveToOrbit(DOTweenPath _path, float speedMove)
	{
		// Entry and exit paths start by jumping to their first waypoint; turn paths continue from
		// wherever the boss stands.
		if (!_path.Equals(path_TurnLeft) && !_path.Equals(path_TurnRight))
			transform.position = _path.wps[0];

		// Speed-based, so speedMove is world units per second; the boss is turned to face along
		// its path. MoveDoneOrbit runs when the path ends.
		transform.DOPath(_path.wps.ToArray(), speedMove, _path.pathType, PathMode.TopDown2D).SetSpeedBased().SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0)).SetEase(Ease.Linear).OnComplete(() =>
		{
			MoveDoneOrbit(_path, speedMove);
		});

		// Leg clip speed is half the walking speed: 1.5 on the first entry at 3, and 2 afterwards
		// at 4.
		BossMove(speedMove / 2, key_Leg_walkFoward);

		// Exit paths also fire a Gun2 sweep: gun 1 on the left exit and gun 0 on the right.
		if (_path.Equals(path_OutLeft))
		{
			StartCoroutine(Gun2AttackType1(1, 2f, 12));
		}
		else if (_path.Equals(path_OutRight))
		{
			StartCoroutine(Gun2AttackType1(0, 2f, 12));
		}

		// Claws attack on turn and exit paths, and are set to idle on entry paths.
		if (_path.Equals(path_TurnLeft) || _path.Equals(path_TurnRight) || _path.Equals(path_OutLeft) || _path.Equals(path_OutRight))
			StartCoroutine(BigClawAttack());
		else
		{
			StartCoroutine(BigClawIdle());
		}
	}

	/// <summary>
	/// Links paths into a cycle. InTop, InLeft and InRight end in idle plus an attack; InTop's
	/// attack leads to a random turn, InLeft's to OutRight, and InRight's to OutLeft. Each turn or
	/// exit then picks, at 50/50, the matching side entry or InTop. The speed is carried forward
	/// unchanged.
	/// </summary>
	void MoveDoneOrbit(DOTweenPath _path, float speedMove)
	{
		if (_path.Equals(path_InTop))
		{
			BossIdle();

			if (Random.Range(0, 2) == 0)
			{
				BossAttack(path_TurnLeft);
			}
			else
			{
				BossAttack(path_TurnRight);
			}
		}
		else if (_path.Equals(path_TurnLeft))
		{
			if (Random.Range(0, 2) == 0)
				MoveToOrbit(path_InLeft, speedMove);
			else
			{
				MoveToOrbit(path_InTop, speedMove);
			}
		}
		else if (_path.Equals(path_TurnRight))
		{
			if (Random.Range(0, 2) == 0)
				MoveToOrbit(path_InRight, speedMove);
			else
			{
				MoveToOrbit(path_InTop, speedMove);
			}
		}
		else if (_path.Equals(path_InLeft))
		{
			BossIdle();

			BossAttack(path_OutRight);
		}
		else if (_path.Equals(path_InRight))
		{
			BossIdle();
			BossAttack(path_OutLeft);
		}
		else if (_path.Equals(path_OutLeft))
		{
			if (Random.Range(0, 2) == 0)
				MoveToOrbit(path_InLeft, speedMove);
			else
			{
				MoveToOrbit(path_InTop, speedMove);
			}
		}
		else if (_path.Equals(path_OutRight))
		{
			if (Random.Range(0, 2) == 0)
				MoveToOrbit(path_InRight, speedMove);
			else
			{
				MoveToOrbit(path_InTop, speedMove);
			}
		}
	}

	/// <summary>
	/// Each pattern starts sub-attacks without waiting for them, so they overlap. The waits add up
	/// to the time the boss stands still (14 s here), and any sub-attack still running continues
	/// while it walks on at speed 4.
	/// </summary>
	IEnumerator BossAttackType1(DOTweenPath nextOrbit)
	{
		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(3);

		StartCoroutine(Gun1Attack(3, 2 + para_gun1));
		yield return new WaitForSeconds(2);

		StartCoroutine(TailSpawnBulletPoison(5 + para_poison, 0.3f));

		yield return new WaitForSeconds(3);

		StartCoroutine(Gun2AttackType1(0, 2f, 11 + para_gun2));
		yield return new WaitForSeconds(1);

		StartCoroutine(Gun2AttackType2(1, 4, 7 + para_gun2, 0.2f, 0.07f));

		yield return new WaitForSeconds(5);

		MoveToOrbit(nextOrbit, 4);
	}

	IEnumerator BossAttackType2(DOTweenPath nextOrbit)
	{
		yield return new WaitForSeconds(1);
		StartCoroutine(Gun1Attack(2, 2 + para_gun1));

		yield return new WaitForSeconds(2);

		StartCoroutine(TailSpawnBulletPoison(7 + para_poison, 0.2f));

		yield return new WaitForSeconds(3);
		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(2);

		// Random.Range with int arguments excludes the upper bound, so (3, 5) gives 3 or 4 bullets
		// and (6, 8) gives 6 or 7 waves.
		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(6, 8) + para_gun2, 0.2f, 0.07f));

		yield return new WaitForSeconds(1);

		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(6, 8) + para_gun2, 0.2f, 0.07f));
		StartCoroutine(Gun1Attack(1, 1 + para_gun1));

		yield return new WaitForSeconds(5);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Stands still for 16 s in total; the first Gun2 sweep lasts 4 s with 23 or more bullets.
	/// </summary>
	IEnumerator BossAttackType3(DOTweenPath nextOrbit)
	{
		yield return new WaitForSeconds(1);

		StartCoroutine(Gun2AttackType1(1, 4, 23 + para_gun2));

		yield return new WaitForSeconds(1);

		StartCoroutine(Gun1Attack(1.5f, 2 + para_gun1));

		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(7, 9) + para_gun2, 0.2f, 0.07f));

		yield return new WaitForSeconds(3);

		StartCoroutine(TailSpawnBulletPoison(7 + para_poison, 0.2f));

		yield return new WaitForSeconds(2);

		StartCoroutine(TailLaserPreActive());
		StartCoroutine(Gun1Attack(1.5f, 1 + para_gun1));

		yield return new WaitForSeconds(9);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Stands still for 20 s, with a second laser started 11 s in.
	/// </summary>
	IEnumerator BossAttackType4(DOTweenPath nextOrbit)
	{
		StartCoroutine(Gun1Attack(2, 3 + para_gun1));

		yield return new WaitForSeconds(2);

		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(2);

		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(6, 8) + para_gun2, 0.2f, 0.07f));

		yield return new WaitForSeconds(2);

		StartCoroutine(TailSpawnBulletPoison(8 + para_poison, 0.35f));

		yield return new WaitForSeconds(5);

		StartCoroutine(TailLaserPreActive());
		StartCoroutine(Gun2AttackType2(1, Random.Range(2, 4), Random.Range(6, 8) + para_gun2, 0.2f, 0.07f));

		yield return new WaitForSeconds(9);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Both Gun2 mounts fire wave bursts at the same time; the boss stays for 14 s.
	/// </summary>
	IEnumerator BossAttackType5(DOTweenPath nextOrbit)
	{
		yield return new WaitForSeconds(1);

		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(9, 11) + para_gun2, 0.3f, 0.09f));
		StartCoroutine(Gun2AttackType2(1, Random.Range(3, 5), Random.Range(9, 11) + para_gun2, 0.3f, 0.09f));

		yield return new WaitForSeconds(2);

		StartCoroutine(Gun1Attack(2.5f, 3 + para_gun1));

		yield return new WaitForSeconds(2);

		StartCoroutine(TailSpawnBulletPoison(6 + para_poison, 0.4f));

		yield return new WaitForSeconds(9);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Lasers start at 0 s and 9 s, and the pattern leaves at 18 s.
	/// </summary>
	IEnumerator BossAttackType6(DOTweenPath nextOrbit)
	{
		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(1);

		StartCoroutine(Gun1Attack(2.5f, 6 + para_gun1));
		StartCoroutine(TailSpawnBulletPoison(13 + para_poison, 0.35f));

		yield return new WaitForSeconds(8);

		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(9);
		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// The hold time grows with para_gun1: 15 s in the lowest tier and 20 s in the top tier.
	/// </summary>
	IEnumerator BossAttackType7(DOTweenPath nextOrbit)
	{
		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(1);

		StartCoroutine(Gun1Attack(2.5f, 6 + para_gun1));
		StartCoroutine(TailSpawnBulletPoison(13 + para_poison, 0.2f));

		StartCoroutine(Gun2AttackType3(0, 3 + para_gun2_type3_addbullet, 1.5f + para_gun2_type3_delay));

		yield return new WaitForSeconds(4);

		StartCoroutine(Gun2AttackType3(1, 2 + para_gun2_type3_addbullet, 2f + para_gun2_type3_delay));

		yield return new WaitForSeconds(10 + para_gun1 * 2.5f);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Holds for 11 s plus 2.5 s per para_gun1 step.
	/// </summary>
	IEnumerator BossAttackType8(DOTweenPath nextOrbit)
	{
		yield return new WaitForSeconds(1);

		StartCoroutine(Gun1Attack(2.5f, 4 + para_gun1));
		StartCoroutine(TailSpawnBulletPoison(11 + para_poison, 0.2f));

		StartCoroutine(Gun2AttackType3(1, 5 + para_gun2_type3_addbullet, 1.5f + para_gun2_type3_delay));

		yield return new WaitForSeconds(3);

		StartCoroutine(Gun2AttackType2(0, Random.Range(3, 5), Random.Range(9, 11) + para_gun2, 0.3f, 0.09f));

		yield return new WaitForSeconds(7 + para_gun1 * 2.5f);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// Holds for 16 s plus 1 s per para_gun1 step, with lasers at 0 s and 9 s.
	/// </summary>
	IEnumerator BossAttackType9(DOTweenPath nextOrbit)
	{
		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(1);

		StartCoroutine(Gun1Attack(2.3f, 4 + para_gun1));

		StartCoroutine(Gun2AttackType3(1, 5 + para_gun2_type3_addbullet, 1.5f + para_gun2_type3_delay));

		yield return new WaitForSeconds(3);

		StartCoroutine(Gun2AttackType3(0, 5 + para_gun2_type3_addbullet, 1.5f + para_gun2_type3_delay));

		yield return new WaitForSeconds(5);

		StartCoroutine(TailLaserPreActive());

		yield return new WaitForSeconds(7 + para_gun1 * 1);

		MoveToOrbit(nextOrbit, 4);
	}

	/// <summary>
	/// currentMark reaches 3 when health falls to 80% and 8 when it falls to 50%, so the middle
	/// tier covers 80% down to just above 50% and the top tier covers 50% and below.
	/// </summary>
	void IncreaseDifficultly()
	{
		if (currentMark < 3)
		{
			para_gun1 = 0;
			para_gun2 = 0;
			para_poison = 0;
			para_gun2_type3_addbullet = 0;
			para_gun2_type3_delay = 0;

			ProbabilititesAttackTypeHard = 0;
		}
		else if (currentMark < 8)
		{
			para_gun1 = 1;
			para_gun2 = 1;
			para_poison = 1;
			para_gun2_type3_addbullet = 1;
			para_gun2_type3_delay = -0.2f;

			ProbabilititesAttackTypeHard = 50;
		}
		else
		{
			para_gun1 = 2;
			para_gun2 = 2;
			para_poison = 2;
			para_gun2_type3_addbullet = 2;
			para_gun2_type3_delay = -0.3f;

			ProbabilititesAttackTypeHard = 80;
		}
	}

	/// <summary>
	/// A roll of 0 to 99 below ProbabilititesAttackTypeHard picks a hard pattern (7, 8 or 9);
	/// otherwise one of patterns 1 to 6 is picked, each with equal odds.
	/// </summary>
	void BossAttack(DOTweenPath nextOrbit)
	{
		if (Random.Range(0, 100) < ProbabilititesAttackTypeHard)
		{
			switch (Random.Range(7, 10))
			{
				case 7:
					StartCoroutine(BossAttackType7(nextOrbit));
					break;
				case 8:
					StartCoroutine(BossAttackType8(nextOrbit));
					break;
				case 9:
					StartCoroutine(BossAttackType9(nextOrbit));
					break;
				default:
					break;
			}
		}
		else
		{
			switch (Random.Range(1, 7))
			{
				case 1:
					StartCoroutine(BossAttackType1(nextOrbit));
					break;
				case 2:
					StartCoroutine(BossAttackType2(nextOrbit));
					break;
				case 3:
					StartCoroutine(BossAttackType3(nextOrbit));
					break;
				case 4:
					StartCoroutine(BossAttackType4(nextOrbit));
					break;
				case 5:
					StartCoroutine(BossAttackType5(nextOrbit));
					break;
				case 6:
					StartCoroutine(BossAttackType6(nextOrbit));
					break;
				default:
					break;
			}

		}
	}

	/// <summary>
	/// Damage is ignored while the player object is inactive. The bar update, threshold drops and
	/// death check all sit inside the HideHealthBar check.
	/// </summary>
	public override void DecreaHealth(int damageBullet)
	{
		if (!PlayerClient.instance.gameObject.activeSelf) return;

		health -= damageBullet;

		StaticVariable.CurrentHealthBossEvent = health;

		if (!this.HideHealthBar)
		{
			if (!healthbar.gameObject.activeSelf)
				healthbar.gameObject.SetActive(true);

			healthBar_tranform_1.localScale = new Vector3((health - healthEachBar * 4) / healthEachBar, 1, 1);

			// Once the top segment empties, the one below turns white; the colour comparison makes
			// each change happen only once.
			if (healthBar_tranform_1.localScale.x <= 0 && spriteHealthBars[0].color != Color.white)
			{
				spriteHealthBars[0].color = Color.white;
			}

			healthBar_tranform_2.localScale = new Vector3((health - healthEachBar * 3) / healthEachBar, 1, 1);

			if (healthBar_tranform_2.localScale.x <= 0 && spriteHealthBars[1].color != Color.white)
			{
				spriteHealthBars[1].color = Color.white;
			}

			healthBar_tranform_3.localScale = new Vector3((health - healthEachBar * 2) / healthEachBar, 1, 1);

			if (healthBar_tranform_3.localScale.x <= 0 && spriteHealthBars[2].color != Color.white)
			{
				spriteHealthBars[2].color = Color.white;
			}

			healthBar_tranform_4.localScale = new Vector3((health - healthEachBar) / healthEachBar, 1, 1);

			if (healthBar_tranform_4.localScale.x <= 0 && spriteHealthBars[3].color != Color.white)
			{
				spriteHealthBars[3].color = Color.white;
			}

			// The health value is shared through StaticVariable for reading elsewhere.
			healthBar_tranform_5.localScale = new Vector3(health / healthEachBar, 1, 1);

			SpawnItem();

			if (health <= 0)
			{
				healthbar.gameObject.SetActive(false);
				BossDied();
			}
		}
	}

	/// <summary>
	/// Crosses at most one threshold per call. If a large hit skips several thresholds, the rest
	/// are handled on later hits. The length guard stops currentMark from indexing past the last
	/// threshold.
	/// </summary>
	void SpawnItem()
	{
		if (currentMark < MarkSpawnItem.Length && health <= MarkSpawnItem[currentMark] * StartHealth)
		{
			currentMark++;

			IncreaseDifficultly();

			// Picks one of several item drops at the boss position: a fixed ListItemPrefabs entry,
			// or a random entry from MainShipPossible or TinyShipPossible.
			switch (Random.Range(1, 7))
			{
				case 1:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], transform.position, Quaternion.identity);
					break;
				case 2:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[Random.Range(0, GeneralData.instance.MainShipPossible.Count)]], transform.position, Quaternion.identity);
					break;
				case 3:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[Random.Range(0, GeneralData.instance.TinyShipPossible.Count)]], transform.position, Quaternion.identity);
					break;
				case 4:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], transform.position, Quaternion.identity);
					break;
				case 5:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], transform.position, Quaternion.identity);
					break;
				case 6:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], transform.position, Quaternion.identity);
					break;
				case 7:
					SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[12], transform.position, Quaternion.identity);
					break;
				default:
					break;
			}

			// Each threshold also gives three SpawnGold bursts with different arguments and a big
			// explosion effect.
			LevelManager.instance.SpawnGold(transform.position, 0, 14, 20);
			LevelManager.instance.SpawnGold(transform.position, 1, 7, 11);
			LevelManager.instance.SpawnGold(transform.position, 2, 5, 9);

			GeneralData.instance.SpawnExplosion("Explosion_Big", transform.position);
		}
	}

	/// <summary>
	/// Contact damage of 300 to the player or the support ship, chosen by the collider's tag.
	/// </summary>
	void OnTriggerEnter2D(Collider2D _other)
	{
		if (_other.tag == "Player")
		{
			PlayerClient.instance.DecreaHealth(300);
		}
		else if (_other.tag == "SupportShip")
		{
			SupportShip.instance.DecreaHealth(300);
		}
	}

	/// <summary>
	/// Stops the path tween and every coroutine on this object (attacks, guns and tails), then
	/// disables colliders so there are no further hits or contact damage, before the idle pose and
	/// the death sequence.
	/// </summary>
	public void BossDied()
	{
		if (died)
		{
			return;
		}

		died = true;

		transform.DOKill();
		StopAllCoroutines();

		for (int i = 0; i < transform.GetComponentsInChildren<Collider2D>().Length; i++)
		{
			transform.GetComponentsInChildren<Collider2D>()[i].enabled = false;
		}

		GetComponent<Collider2D>().enabled = false;

		BossIdle();

		StartCoroutine(DelayBossDie());
	}

	/// <summary>
	/// Keeps the player's shield flag on and removes the boss from the enemy list. It then shows
	/// seven explosions 0.5 s apart within ±2 by ±1 units of the boss and the final explosion
	/// prefab. After 1.4 s it drops gold, counts the kill, adds 500 score, opens the end dialog and
	/// deactivates the boss, about 4.9 s in total.
	/// </summary>
	IEnumerator DelayBossDie()
	{
		PlayerClient.instance.UsingShield = true;

		LevelManager.instance.listEnemy.Remove(this.transform);

		CameraShake.instance.Shake(5.5f, 0.4f, 0.3f);

		for (int i = 0; i < 7; i++)
		{
			GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + Random.Range(-1f, 1f), 0));
			yield return new WaitForSeconds(0.5f);
		}

		SimplePool.Spawn(ExplosionBossDie, transform.position, Quaternion.identity);

		yield return new WaitForSeconds(1.4f);
		LevelManager.instance.SpawnGold(this.transform.position, 0, 15, 25);
		LevelManager.instance.SpawnGold(this.transform.position, 1, 7, 14);
		LevelManager.instance.SpawnGold(this.transform.position, 2, 1, 3);
		LevelManager.instance.totalEnemyKilled++;
		//Hien dialog ket thuc game
		EndGameManager.instance.AddScore(500);
		EndGameManager.instance.ShowDialogEndGame();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The second claw starts 0.1 s after the first; both restart from time 0 so repeated calls
	/// replay the clip.
	/// </summary>
	IEnumerator BigClawAttack()
	{
		BigClawAnimator[0].Play(key_BigClaw_Attack, 0, 0);
		yield return new WaitForSeconds(0.1f);
		BigClawAnimator[1].Play(key_BigClaw_Attack, 0, 0);
	}

	IEnumerator BigClawIdle()
	{
		BigClawAnimator[0].Play(key_BigClaw_Idle, 0, 0);
		yield return new WaitForSeconds(0.1f);
		BigClawAnimator[1].Play(key_BigClaw_Idle, 0, 0);
	}
}
