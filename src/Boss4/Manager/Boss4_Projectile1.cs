using System.Collections;
using Boss4.Manager;
using UnityEngine;

namespace Boss4.Manager
{
/// <summary>
/// Runs a pooled enemy bullet that, on each enable, travels along its negative up axis at speed and
/// removes itself after life_time or on hitting the player or support ship. threadDisable shows the
/// explosion, turns off the collider and visuals, stops the body, waits 0.3 s and then returns the
/// object to the pool. OnDisable hides the explosion, clears the trail and stops coroutines, so a
/// reused bullet starts clean.
/// </summary>
[ RequireComponent(typeof(Rigidbody2D))]
[ RequireComponent(typeof(CircleCollider2D))]
public class Boss4_Projectile1 : DamageBulletEnemy {

	private Collider2D m_collider;
	private Rigidbody2D m_rigid;
	private Transform m_transform;
	[Range(0,15)]
	public float speed;
	[Range(0,5)]
	public float life_time;
	public GameObject m_explosion,m_renderer;

	public TrailRenderer m_trail;

	void Awake(){
		m_transform = transform;
		m_rigid = GetComponent<Rigidbody2D>();
		m_collider = GetComponent<Collider2D>();
	}
	void Start(){
		// Start runs once per object, so pooled reuse keeps this damage value instead of reading
		// it again.
		BulletDamage = GameConfig.DamageBulletEnemy[2];
	}
	void OnEnable(){
		m_renderer.SetActive(true);
		m_collider.enabled = true;
		m_rigid.WakeUp();
		// The direction is taken from the rotation at enable time and stays fixed for the flight.
		m_rigid.velocity = m_transform.up* (-speed);

		StartCoroutine(LifeTime(life_time));
	}

	void OnDisable(){
		m_explosion.SetActive(false);
		if(m_trail != null) m_trail.Clear();
		StopAllCoroutines();
	}
	IEnumerator LifeTime(float timedie){
		yield return new WaitForSeconds(timedie);
		yield return threadDisable();	
	}
	void OnTriggerEnter2D(Collider2D _other)
	{
		if(_other.tag == "Player")
		{
			PlayerClient.instance.DecreaHealth(BulletDamage);
			// threadDisable disables the collider immediately, so one bullet cannot hit twice
			// during its 0.3 s explosion.
			StartCoroutine(threadDisable());		
		}
		else
		if(_other.tag == "SupportShip")
		{
			SupportShip.instance.DecreaHealth(BulletDamage);
			StartCoroutine(threadDisable());		
		}
	}

	IEnumerator threadDisable()
	{
		m_explosion.SetActive(true);
		m_collider.enabled = false;
		m_renderer.SetActive(false);
		m_rigid.velocity = Vector3.zero;
		m_rigid.Sleep();
		yield return new WaitForSeconds(0.3f);
		SimplePool.Despawn(gameObject);		
	}
}
}
