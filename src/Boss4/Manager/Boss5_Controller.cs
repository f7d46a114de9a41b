/*
 * Drives a staged boss as a singleton that registers itself with its own health manager. Start
 * lowers it into place, starts a side-to-side patrol on the transform and a separate bob on
 * tf_container, then opens fire. A counter that ChangeStateBoss raises and UpdateState reads picks
 * the stage: at 3 and 6 the boss exits to one side and re-enters to bring new cannons in, and at 9
 * it runs a laser sweep and then a final phase that drops gold as health falls. DOTween chains do
 * all the motion, and DOKill on the transform cuts one stage's chain before the next one starts.
 */
using DG.Tweening;
using UnityEngine;

namespace Boss4.Manager
{
	public class Boss5_Controller : Singleton<Boss5_Controller>, IBoss4
	{
		private Boss5_HealthManager healthManager;

		private Transform m_transform;

		public GameObject WarningBoss;

		public GameObject ExplosionBoss;

		public Transform tf_container;

		[Header("All Guns")]
		public Boss5_MainCannon mainCannon;

		public Boss5_SmallGunLeft[] smallGuns;

		public Boss5_CannonAirm[] airmCannon;

		public Boss5_CannonWing[] wingCannon;

		/// <summary>
		/// Number of ChangeStateBoss calls. UpdateState treats 3, 6 and 9 as stage changes; the
		/// counts between them only pause and resume guns.
		/// </summary>
		private int stateBoss;

		[Header("Final State")]
		public GameObject[] smallLasers;

		public Transform[] Gunwings;

		public Transform FirePoint;

		public GameObject finalLaserSpark;

		public GameObject prefab_final_bullet;

		public SpriteRenderer mainCannonRenderer;

		public AudioSource audioChargeEnergy;

		/// <summary>
		/// Cached so that waiting each frame of a colour fade reuses one instruction instead of
		/// allocating a new one.
		/// </summary>
		private YieldInstruction EndOfFrame = new WaitForEndOfFrame();

		private float transitionDuration = 2.5f;

		/// <summary>
		/// Counts the sway cycles HoveringFinal has started. At 2, the sway hands over to
		/// OnFinalState.
		/// </summary>
		private int fireRateFinal;

		public Color InColor;

		public Color OutColor;

		protected override void Awake()
		{
			base.Awake();
			// This must be set in Awake because OnEnable runs next and already uses m_transform.
			m_transform = base.transform;
			healthManager = GetComponent<Boss5_HealthManager>();
			healthManager.registerListener(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		private void OnEnable()
		{
			// Every enable puts the boss at y = 10, the start of the descent that OnFirstState
			// tweens down to y = 3.5.
			m_transform.position = Vector3.up * 10f;
		}

		private void Start()
		{
			MoveState1();
			Hovering();
			OnFirstState();
		}

		public void OnFire()
		{
		}

		public void OnStopFire()
		{
			StartCoroutine(coroutineDestroy());
		}

		public void OnDestroyWeapon()
		{
			EndGameManager.instance.AddScore(500);
			LevelManager.instance.listEnemy.Remove(base.transform);
			LevelManager.instance.totalEnemyKilled++;
		}

		private System.Collections.IEnumerator coroutineDestroy()
		{
			CameraShake.instance.Shake(4f, 0.2f, 0.3f);
			// Ten explosions 0.3 s apart give about 3 s of blasts before the large one.
			for (int i = 0; i < 10; i++)
			{
				yield return new WaitForSeconds(0.3f);
				// One random value scales Vector3.one, so the offset lies on the diagonal. For
				// example, -1 gives (-1, -1, -1).
				GeneralData.instance.SpawnExplosion("Explosion_Medium", base.transform.position + Vector3.one * Random.Range(-1.5f, 1.5f));
			}
			SimplePool.Spawn(ExplosionBoss, base.transform.position, Quaternion.identity);
			yield return new WaitForSeconds(1.5f);
			// In endless mode the object stays active and LevelManager takes over; otherwise the
			// boss is hidden and the level ends.
			if (StaticVariable.playmode == PlayMode.ENDLESS)
			{
				LevelManager.instance.BossEndLessDied();
			}
			else
			{
				base.gameObject.SetActive(value: false);
				LevelManager.instance.DoneLevel();
			}
		}

		private void MoveState1()
		{
			// SetSpeedBased turns 0.3 into units per second, so each 1.6-unit leg takes about 5.3
			// s. The OnComplete callbacks loop forever until a DOKill.
			m_transform.DOMoveX(0.8f, 0.3f).SetSpeedBased().SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					m_transform.DOMoveX(-0.8f, 0.3f).SetSpeedBased().SetEase(Ease.InOutSine)
						.OnComplete(delegate
						{
							MoveState1();
						});
				});
		}

		private void Hovering()
		{
			// These tweens target tf_container, so DOKill on m_transform in later stages leaves
			// the bob running. Each 0.4-unit leg at 0.2 units/s takes 2 s.
			tf_container.DOLocalMoveY(-0.2f, 0.2f).SetSpeedBased().SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					tf_container.DOLocalMoveY(0.2f, 0.2f).SetSpeedBased().SetEase(Ease.InOutSine)
						.OnComplete(Hovering);
				});
		}

		public void ChangeStateBoss()
		{
			stateBoss++;
			Debug.Log(stateBoss.ToString());
			// At counts 4 and 5 this stops the main laser and pauses the right wing cannon. From 6
			// upward it only stops the laser.
			if (stateBoss > 3)
			{
				mainCannon.StopLaserFire();
				if (stateBoss < 6)
				{
					wingCannon[1].PauseFireRight();
				}
			}
		}

		public void UpdateState()
		{
			if (stateBoss == 3)
			{
				OnSecondState();
				return;
			}
			if (stateBoss == 6)
			{
				OnThirdState();
				return;
			}
			if (stateBoss == 9)
			{
				OnActionBeforeFinal();
				return;
			}
			if (stateBoss < 3)
			{
				// Killing the old tweens first keeps a second patrol chain from stacking on the
				// one already running.
				m_transform.DOKill();
				MoveState1();
				return;
			}
			// Between the milestone counts, guns stopped by ChangeStateBoss resume. The right wing
			// cannon only fires again below count 6, and not when it is the weapon just lost.
			if (stateBoss > 3)
			{
				mainCannon.OnFire();
			}
			if (stateBoss < 6 && wingCannon[1].GetComponent<Boss5_HealthManager>().health > 0)
			{
				wingCannon[1].OnFire();
			}
		}

		private void OnFirstState()
		{
			UnityEngine.Object.Instantiate(WarningBoss, new Vector3(0f, 1f, 0f), Quaternion.identity).SetActive(value: true);
			// Moving from 10 to 3.5 at 1.5 units/s takes about 4.3 s after the 2 s delay. The X
			// patrol runs alongside because it tweens a different axis.
			m_transform.DOMoveY(3.5f, 1.5f).SetSpeedBased().SetDelay(2f)
				.SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					mainCannon.OnFire();
					for (int i = 0; i < smallGuns.Length; i++)
					{
						smallGuns[i].OnFire();
					}
				});
		}

		private void OnSecondState()
		{
			// This stops the patrol and any unfinished descent so they don't fight the exit move.
			m_transform.DOKill();
			m_transform.DORotate(new Vector3(0f, 0f, 10f), 3.5f).SetSpeedBased().SetEase(Ease.InOutSine);
			m_transform.DOMoveX(-7f, 2f).SetSpeedBased().SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					// Snapping to a fixed spot makes re-entry start at y = 3, whatever height the
					// boss had.
					m_transform.position = new Vector3(-7f, 3f, 0f);
					mainCannon.DeactiveBurnEffect();
					smallGuns[0].DeactiveBurnEffect();
					smallGuns[1].DeactiveBurnEffect();
					// Moving from -7 to -2.2 at 1 unit/s takes 4.8 s. Only then are the index-1
					// cannons enabled and fired; index 1 is the wing cannon that ChangeStateBoss
					// pauses.
					m_transform.DOMoveX(-2.2f, 1f).SetSpeedBased().SetEase(Ease.InOutSine)
						.OnComplete(delegate
						{
							airmCannon[1].enabled = true;
							wingCannon[1].enabled = true;
							airmCannon[1].OnFire();
							wingCannon[1].OnFire();
							smallGuns[1].UpdateMyState();
							mainCannon.UpdateMyState();
						});
				});
		}

		private void OnThirdState()
		{
			m_transform.DOKill();
			m_transform.DOMoveX(-7f, 1.2f).SetSpeedBased().SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					// The boss jumps from x = -7 to x = 7 and re-enters from the opposite side,
					// with its tilt set to -10 directly instead of tweened.
					m_transform.rotation = Quaternion.Euler(0f, 0f, -10f);
					m_transform.position = new Vector3(7f, 3f, 0f);
					smallGuns[1].DeactiveBurnEffect();
					airmCannon[1].DeactiveBurnEffect();
					wingCannon[1].DeactiveBurnEffect();
					m_transform.DOMoveX(2.2f, 1f).SetSpeedBased().SetEase(Ease.InOutSine)
						.OnComplete(delegate
						{
							// This stage adds the index-0 cannons, whose burn effects
							// OnActionBeforeFinal later stops.
							airmCannon[0].enabled = true;
							wingCannon[0].enabled = true;
							airmCannon[0].OnFire();
							wingCannon[0].OnFire();
							smallGuns[0].UpdateMyState();
							mainCannon.UpdateMyState();
						});
				});
		}

		private void OnActionBeforeFinal()
		{
			smallGuns[0].StopBurnEffect();
			airmCannon[0].StopBurnEffect();
			wingCannon[0].StopBurnEffect();
			FinalState();
		}

		private void HoveringFinal()
		{
			fireRateFinal++;
			float rotateSpeed = 10f;
			float angle = 30f;
			float amplitudePosition = 3f;
			// Each half-sway tilts toward ±30 degrees at 10 degrees/s while moving to x = ±3 at 1
			// unit/s.
			m_transform.DORotate(new Vector3(0f, 0f, 0f - angle), rotateSpeed).SetSpeedBased().SetEase(Ease.InOutSine);
			m_transform.DOMoveX(amplitudePosition, 1f).SetSpeedBased().SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					m_transform.DORotate(new Vector3(0f, 0f, angle), rotateSpeed).SetSpeedBased().SetEase(Ease.InOutSine);
					m_transform.DOMoveX(0f - amplitudePosition, 1f).SetSpeedBased().SetEase(Ease.InOutSine)
						.OnComplete(delegate
						{
							// The counter is raised on entry, so the first call recurses once and
							// the second call ends the sway after two full cycles.
							if (fireRateFinal < 2)
							{
								HoveringFinal();
							}
							else
							{
								m_transform.DOKill();
								// This stops every coroutine on this component, including the
								// bullet loop and any running fade, before the fade back to
								// OutColor starts.
								StopAllCoroutines();
								StartCoroutine(transition_OutColor());
								OnFinalState();
							}
						});
				});
		}

		private System.Collections.IEnumerator ienumFireOnFinalState()
		{
			YieldInstruction delayShot = new WaitForSeconds(0.2f);
			smallLasers[0].SetActive(value: true);
			smallLasers[1].SetActive(value: true);
			finalLaserSpark.SetActive(value: true);
			audioChargeEnergy.Play();
			// Yielding the enumerator runs the fade as a nested coroutine, so the charge sound
			// lasts the roughly 2.5 s fade.
			yield return transition_InColor();
			audioChargeEnergy.Stop();
			HoveringFinal();
			// One bullet every 0.2 s, until StopAllCoroutines ends the loop.
			while (true)
			{
				SimplePool.Spawn(prefab_final_bullet, FirePoint.position, FirePoint.rotation);
				yield return delayShot;
			}
		}

		private System.Collections.IEnumerator transition_InColor()
		{
			float t = 0f;
			while (t < 1f)
			{
				// t grows by deltaTime / 2.5 each frame. Color.Lerp clamps t, so an overshoot on
				// the last frame lands exactly on InColor.
				t += Time.deltaTime * (1f / transitionDuration);
				mainCannonRenderer.color = Color.Lerp(OutColor, InColor, t);
				yield return EndOfFrame;
			}
		}

		private System.Collections.IEnumerator transition_OutColor()
		{
			float t = 0f;
			while (t < 1f)
			{
				t += Time.deltaTime * (1f / transitionDuration);
				mainCannonRenderer.color = Color.Lerp(InColor, OutColor, t);
				yield return EndOfFrame;
			}
		}

		private void OnFinalState()
		{
			smallLasers[0].SetActive(value: false);
			smallLasers[1].SetActive(value: false);
			finalLaserSpark.SetActive(value: false);
			GetComponent<Collider2D>().enabled = true;
			// The rotation is not speed-based, so it takes 3 s, while the X move runs at 0.8
			// units/s.
			m_transform.DORotate(Vector3.zero, 3f).SetEase(Ease.InOutSine);
			m_transform.DOMoveX(0f, 0.8f).SetSpeedBased().SetEase(Ease.InOutSine);
			StartCoroutine(coroutineSpawnGold());
		}

		private System.Collections.IEnumerator coroutineSpawnGold()
		{
			float maxTime = 80f;
			// amplitude is the health worth one step out of 80. With BaseHealth 8000 it is 100,
			// and health 7700 gives delta 77, so 3 rounds of gold spawn.
			float amplitude = healthManager.BaseHealth / maxTime;
			while (healthManager.health > 0)
			{
				float delta = (float)healthManager.health / amplitude;
				if (delta < maxTime)
				{
					for (int i = 0; i < Mathf.RoundToInt(maxTime - delta); i++)
					{
						if (Random.Range(0, 100) < 10)
						{
							GeneralData.instance.SpawnGolds(base.transform.position, 2, 1, 3);
						}
						else
						{
							GeneralData.instance.SpawnGolds(base.transform.position, 0, 1, 3);
						}
					}
					// This sets maxTime to delta, so the next pass pays out only for health lost
					// since this one.
					maxTime -= maxTime - delta;
				}
				yield return new WaitForSeconds(0.2f);
			}
		}

		private void FinalState()
		{
			// SetSpeedBased(false) makes 3.5 a duration in seconds, not a speed.
			m_transform.DORotate(Vector3.zero, 3.5f).SetSpeedBased(false).SetEase(Ease.InOutSine);
			m_transform.DOMove(new Vector3(0f, 5f), 3.5f).SetSpeedBased(false).SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					LaserFire();
				});
		}

		private void LaserFire()
		{
			float moveDuration = 4.5f;
			mainCannon.OnLaserFinal();
			// The final laser sweeps from x = -1.5 to 1.5 and back while tilting between -20 and
			// 20 degrees.
			m_transform.DOMove(new Vector3(-1.5f, 5f), 3.5f).SetSpeedBased(false).SetEase(Ease.InOutSine);
			m_transform.DORotate(new Vector3(0f, 0f, -15f), 3.5f).SetSpeedBased(false).SetEase(Ease.InOutSine)
				.OnComplete(delegate
				{
					m_transform.DORotate(new Vector3(0f, 0f, 20f), moveDuration).SetSpeedBased(false).SetEase(Ease.InOutSine);
					m_transform.DOMoveX(1.5f, moveDuration).SetSpeedBased(false).SetEase(Ease.InOutSine)
						.OnComplete(delegate
						{
							m_transform.DORotate(new Vector3(0f, 0f, -20f), moveDuration).SetSpeedBased(false).SetEase(Ease.InOutSine);
							m_transform.DOMoveX(-1.5f, moveDuration).SetSpeedBased(false).SetEase(Ease.InOutSine)
								.OnComplete(delegate
								{
									// The laser stops before the 3 s return to (0, 3), after which
									// OnFinalState begins the gold phase.
									mainCannon.StopLaserFinal();
									m_transform.DORotate(Vector3.zero, 3f).SetSpeedBased(false).SetEase(Ease.InOutSine);
									m_transform.DOMove(new Vector3(0f, 3f, 0f), 3f).SetSpeedBased(false).SetEase(Ease.InOutSine)
										.OnComplete(OnFinalState);
								});
						});
				});
		}
	}
}
