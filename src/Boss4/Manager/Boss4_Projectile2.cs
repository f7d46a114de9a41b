/*
 * Runs a pooled enemy bullet that aims itself: on each enable, it turns so its negative up axis
 * points at the player's current position, then moves in a straight line at speed. Awake takes its
 * visual and explosion objects from its first two children. Lifetime, hit damage to the player or
 * support ship, and the 0.3 s explosion before despawning work through the same LifeTime and
 * threadDisable pair.
 */
using System.Collections;
using Boss4.Manager;
using UnityEngine;

namespace Boss4.Manager
{
[ RequireComponent(typeof(Rigidbody2D))]
[ RequireComponent(typeof(CircleCollider2D))]
public class Boss4_Projectile2 : DamageBulletEnemy {

	private Collider2D m_collider;
	private Rigidbody2D m_rigid;
	[Range(0,5)]
	public float speed;
	[Range(0,5)]
	public float life_time;
	/// <summary>
	/// Set in Awake by child order: child 0 is the visual and child 1 is the explosion, so
	/// reordering children swaps them.
	/// </summary>
	GameObject m_explosion ,m_renderer;

	private Transform m_transform;
	private Transform m_target;
	void Awake(){
		m_transform = transform;
		m_rigid = GetComponent<Rigidbody2D>();
		m_collider = GetComponent<Collider2D>();
		m_renderer = m_transform.GetChild(0).gameObject;
		m_explosion = m_transform.GetChild(1).gameObject;

	}
	void Start(){
		BulletDamage = GameConfig.DamageBulletEnemy[2];

	}
	void OnEnable(){
		// The player transform is cached on the first enable and reused on later pool spawns.
		if(m_target == null) m_target = PlayerClient.instance.transform;

		// For example, a bullet at (0,5) and the player at (0,0) give (0,1), atan2 90° − 90 = 0,
		// so up is (0,1) and the velocity (0,−speed) points down at the player.
		Vector3 cursor_pos =  m_transform.position - m_target.position ;
		cursor_pos.Normalize();

		Vector3 tranf_rota = new Vector3(0,0,Mathf.Atan2(cursor_pos.y, cursor_pos.x)*Mathf.Rad2Deg - 90);
		m_transform.rotation =  Quaternion.Euler(tranf_rota);
		m_renderer.SetActive(true);
		m_collider.enabled = true;
		m_rigid.WakeUp();
		m_rigid.velocity = m_transform.up* (-speed);


		StartCoroutine(LifeTime(life_time));
	}

	/// <summary>
	/// Resets the explosion and stops the lifetime or despawn coroutine so the next spawn starts
	/// fresh.
	/// </summary>
	void OnDisable(){
		m_explosion.SetActive(false);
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
