using System.Collections;
using Boss4.Manager;
using UnityEngine;

namespace Boss4.Manager
{
/// <summary>
/// Runs a missile launcher part of the boss. OpenCap plays the cap-opening animation and effect.
/// DisableCap makes the launcher hittable by enabling its collider, adding it to the enemy list,
/// and hiding the cap and effect. OnFire, unlike the other weapons, does not enable the collider.
/// It plays the launch sound, waits 0.2 s, plays the warning, and spawns FireRate missiles with a
/// small random offset. OnDestroyWeapon notifies the boss controller, scores and stops firing.
/// </summary>
public class Boss4_Tomahawk : MonoBehaviour,IBoss4 {

	private Boss4_HealthManager healthManager;
	public Animator m_animator;
	public GameObject _Cap, prefab_missile, OpenCapEffect;
	public Transform FirePoint;
	public ParticleSystem MuzzleEffect;
	/// <summary>
	/// OnEnable replaces this and delayShot per difficulty: 8 at 0.15 s, 10 at 0.125 s, or 12 at
	/// 0.1 s. Other difficulties keep the current values.
	/// </summary>
	private int FireRate = 8; //default
	private YieldInstruction delayShot = new WaitForSeconds(0.15f);
	private Collider2D m_collider;
	/// <summary>
	/// Each missile spawns within ±0.25 of FirePoint on x and y, with z forced to 0.
	/// </summary>
	float amplitudeRandomPoint = 0.25f;
	public AudioSource audioWarning,audioMissileLauch;
	void Awake(){
		healthManager = GetComponent<Boss4_HealthManager>();
		healthManager.registerListener(this);
		m_collider = GetComponent<Collider2D>();
		m_collider.enabled = false;
	}

	void OnEnable(){
		switch(StaticVariable.Choose_difficultly){
			case 0:{
				this.FireRate = 8;
				this.delayShot =  new WaitForSeconds(0.15f);
				break;
			}	
			case 1:{
				this.FireRate = 10;
				this.delayShot =  new WaitForSeconds(0.125f);
				break;

			}	
			case 2:{
				this.FireRate = 12;
				this.delayShot =  new WaitForSeconds(0.1f);
				break;
			}	
			default:
			{
				break;
			}	
		}
	}

	public void OnFire(){
		StartCoroutine(coroutineFire());
	}
	
	public void OnStopFire(){
		StopAllCoroutines();
	}
	#region Implement IBoss4
	public void OnDestroyWeapon(){
		Singleton<Boss4_Controller>.instance.UpdateState();
		enabled= false;
		m_collider.enabled = false;
		
		EndGameManager.instance.AddScore(50);
		LevelManager.instance.listEnemy.Remove(transform);
		StopAllCoroutines();
	}
	#endregion
	IEnumerator coroutineFire(){
		audioMissileLauch.Play();
		yield return new WaitForSeconds(0.2f);
		audioWarning.Play();
		// A single volley per call; for example, on difficulty 2 it fires 12 missiles over about
		// 1.2 s, after the 0.2 s lead-in.
		for(int i = 0; i < FireRate ; i++)
		{
			MuzzleEffect.Play();
			SimplePool.Spawn(prefab_missile, new Vector3(FirePoint.position.x + Random.Range(-amplitudeRandomPoint,amplitudeRandomPoint),FirePoint.position.y+ Random.Range(-amplitudeRandomPoint,amplitudeRandomPoint),0), FirePoint.rotation);
			yield return delayShot;
		}
	}

	#region The Missile Launch System 
    public void OpenCap()
    {
        m_animator.Play("Boss4_Tomahawk",0,0f);
		OpenCapEffect.SetActive(true);
    }
	private void DisableCap()
	{
		// The guard leaves an already enabled collider untouched.
		if(!m_collider.enabled) m_collider.enabled = true;
		LevelManager.instance.listEnemy.Add(transform);
		_Cap.SetActive(false);
		OpenCapEffect.SetActive(false);
	}
	#endregion
}
}
