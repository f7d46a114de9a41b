/*
 * Runs a boss weapon that fires bursts of pooled projectiles once it is told to fire, and shuts
 * itself down when its health reports destruction. Awake registers this component as the listener
 * of the Boss4_HealthManager on the same object. Awake also disables the collider, so the gun
 * cannot be hit until OnFire enables it and adds it to the enemy list. OnEnable scales the burst
 * size and the pause between bursts by difficulty. OnDestroyWeapon notifies the boss controller,
 * adds score, removes the gun from the enemy list and stops firing.
 */
using System.Collections;
using Boss4.Manager;
using UnityEngine;

namespace Boss4.Manager
{
public class Boss4_Gun1_Controller : MonoBehaviour, IBoss4
{
	int hashGunVibrate = Animator.StringToHash("GunVibrate");
	public Animator vibrateAnimator;
	private YieldInstruction delayShot, wait4fire;
	public Transform FirePoint;
	private Boss4_HealthManager healthManager;
	public GameObject prefab_projectile;
	public int FireRate;
	/// <summary>
	/// Spawn offsets along world x, in units of deltaRange2Shot; for example, deltaRange2Shot 0.5
	/// with entry -6 spawns the shot 3 units left of FirePoint.
	/// </summary>
	public int[] default_array_point = { -6, 3, -3, 6};
	[Range(0,5)]
	public float t_delay;
	[Range(0,5)]
	public float t_wait4fire;
	[Range(0,5)]
	public float deltaRange2Shot;
	public ParticleSystem spark;
	private Collider2D m_collider;
	private AudioSource audioShot;

	void Awake(){
		healthManager = GetComponent<Boss4_HealthManager>();
		healthManager.registerListener(this);
		audioShot = GetComponent<AudioSource>();
		// Both waits are built once from the inspector values and reused for every shot, so later
		// edits to t_delay or t_wait4fire have no effect until a new WaitForSeconds is created.
		delayShot =  new WaitForSeconds(t_delay);
		wait4fire =  new WaitForSeconds(t_wait4fire);
		m_collider = GetComponent<Collider2D>();
		m_collider.enabled = false;
	}

	void OnEnable(){
		switch(StaticVariable.Choose_difficultly){
			case 1:{
				// Each enable applies this scaling to the current values. For example, FireRate 8
				// becomes RoundToInt(10.8) = 11 shots per burst, and the pause shrinks by 0.25 s.
				this.FireRate = Mathf.RoundToInt(this.FireRate*1.35f);
				this.t_wait4fire -= 0.25f;
				this.wait4fire =  new WaitForSeconds(t_wait4fire);
				break;
			}	
			case 2:{
				this.FireRate = Mathf.RoundToInt(this.FireRate*1.65f);
				this.t_wait4fire -= 0.5f;
				this.wait4fire =  new WaitForSeconds(t_wait4fire);
				break;

			}	
			default:
			{
				break;
			}	
		}
	}

	public void OnDestroyWeapon(){
		Singleton<Boss4_Controller>.instance.UpdateState();
		enabled= false;
		m_collider.enabled = false;
		
		EndGameManager.instance.AddScore(50);
		LevelManager.instance.listEnemy.Remove(transform);
		StopAllCoroutines();
	}
	public void OnFire(){
		m_collider.enabled = true;
		LevelManager.instance.listEnemy.Add(transform);
		StartCoroutine(coroutineOnFire());
	}
	public void OnStopFire(){
		StopAllCoroutines();
	}

	/// <summary>
	/// Loops forever: FireRate shots spaced by delayShot, then a wait4fire pause. Only
	/// StopAllCoroutines, from OnStopFire or OnDestroyWeapon, ends it. If FireRate is 0, the loop
	/// only waits.
	/// </summary>
	IEnumerator coroutineOnFire(){
		while(true)
		{
			for(int i = 0; i < FireRate ; i++)
			{
				// Restarts the vibrate clip from normalized time 0 on layer 0 for every shot, even
				// if the previous one has not finished.
				vibrateAnimator.Play(hashGunVibrate,0,0);
				spark.Play();
				audioShot.Play();
				var r = Random.Range(0, this.default_array_point.Length);
				SimplePool.Spawn(prefab_projectile, FirePoint.position + deltaRange2Shot*this.default_array_point[r]*Vector3.right, FirePoint.rotation);
				yield return delayShot;
			}
			yield return wait4fire;
		}
	}
}
}
