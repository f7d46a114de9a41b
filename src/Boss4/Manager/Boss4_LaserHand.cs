/*
 * Runs a boss arm with two attacks: volleys of projectiles aimed at the player, and a charged
 * laser beam. Awake registers it with the health manager on the same object and disables its
 * collider until OnFire. OnFire runs three rounds, each a one-second muzzle effect followed by
 * FireRate shots 0.15 s apart. OnLaserActive charges for 2 s, then shows the beam and plays the
 * rotation animation. OnStopFire and OnDestroyWeapon both stop coroutines and call DisableLaser,
 * which returns the arm to its idle animation.
 */
using System.Collections;
using Boss4.Manager;
using UnityEngine;

namespace Boss4.Manager
{
public class Boss4_LaserHand : MonoBehaviour, IBoss4 {

	int hashLaserHand = Animator.StringToHash("LaserHand");

	private Boss4_HealthManager healthManager;
	public GameObject prefab_projectile,laserLine;
	private YieldInstruction interval2Shot = new WaitForSeconds(0.15f),wait_muzzle_effect = new WaitForSeconds(1f);
	/// <summary>
	/// OnEnable sets this to 3, 4 or 5 for difficulty 0, 1 or 2; other difficulties keep the
	/// current value.
	/// </summary>
	private int FireRate = 5;
	public Transform FirePoint,tf_gun;
	public ParticleSystem muzzleShot, muzzleLaser;
	public Animator m_animator;
	private YieldInstruction waitMuzzleLaser = new WaitForSeconds(2f);
	private Transform m_target;
	private Collider2D m_collider;
	public AudioSource audioShot,audioCharge,audioImpactLaserBeam;
	void Awake(){
		healthManager = GetComponent<Boss4_HealthManager>();
		healthManager.registerListener(this);
		m_collider = GetComponent<Collider2D>();
		m_collider.enabled = false;
	}

	void OnEnable(){
		switch(StaticVariable.Choose_difficultly){
			case 0:{
				this.FireRate = 3;

				break;
			}	
			case 1:{
				this.FireRate = 4;

				break;

			}	
			case 2:{
				this.FireRate = 5;

				break;
			}	
			default:
			{
				break;
			}	
		}
	}

    private void Start() {
        m_animator.Play(hashLaserHand,0,0);
    }
	public void OnFire(){
		if(!m_collider.enabled) m_collider.enabled = true;
		// Called on every OnFire; the transform is added to the list only once.
		LevelManager.instance.listEnemy.AdditionItem(transform);
		// Each call starts another volley without stopping a running one, so overlapping calls
		// fire in parallel.
		StartCoroutine(coroutineFire());
	}
	
	public void OnStopFire(){
		StopAllCoroutines();
		DisableLaser();

	}
	
	public void OnDestroyWeapon(){
		Singleton<Boss4_Controller>.instance.UpdateState();
		enabled= false;
		m_collider.enabled = false;
		muzzleShot.Stop();
		DisableLaser();
		
		EndGameManager.instance.AddScore(50);
		LevelManager.instance.listEnemy.Remove(transform);
		StopAllCoroutines();
	}

	IEnumerator coroutineFire(){
		// Fires 3 × FireRate shots in total, for example 12 on difficulty 1, then ends without
		// repeating.
		for(int i = 0; i < 3 ; i++)
		{
			muzzleShot.Play();
			yield return this.wait_muzzle_effect;
			muzzleShot.Stop();				
			for(int i2 = 0; i2 < FireRate; i2++)
			{
				audioShot.Play();
				SimplePool.Spawn(prefab_projectile , FirePoint.position,DetectPlayer(FirePoint));
				yield return interval2Shot;
			}
		}
	}
	/// <summary>
	/// Returns a rotation whose local up points from the player toward tf. A projectile moving
	/// along its negative up axis therefore heads at the player's position at that moment. For
	/// example, with the player straight below, the vector is (0,1), atan2 gives 90°, and 90 − 90 =
	/// 0, so negative up points down.
	/// </summary>
	Quaternion DetectPlayer(Transform tf)
	{
		// The player transform is looked up once and cached.
		if(m_target == null) m_target = PlayerClient.instance.transform;

		Vector3 cursor_pos = tf.position - m_target.position;
		cursor_pos.Normalize();

		Vector3 tranf_rota = new Vector3(0,0,Mathf.Atan2(cursor_pos.y, cursor_pos.x)*Mathf.Rad2Deg - 90);
		return Quaternion.Euler(tranf_rota);
	}


	public void OnLaserActive()
	{	
		StartCoroutine(coroutineOnFireLaser());
	}
	/// <summary>
	/// Ends right after turning the beam on; the beam stays active until DisableLaser runs.
	/// </summary>
	IEnumerator coroutineOnFireLaser()
	{
		m_animator.Play("DefaultAnim",0,0);
		muzzleLaser.Play();
		audioCharge.Play();
		yield return waitMuzzleLaser;
		audioCharge.Stop();
		audioImpactLaserBeam.Play();
		laserLine.SetActive(true);
		m_animator.Play("RotationLaserHand",0,0);
	}
	void DisableLaser()
	{
		muzzleLaser.Stop();
		audioCharge.Stop();
		audioImpactLaserBeam.Stop();
		laserLine.SetActive(false);
		m_animator.Play(hashLaserHand,0,0);
	}
	
}
}
