using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
/// <summary>
/// Runs a pooled bomb that is pushed along its negative up axis by an impulse on enable. After 1 s,
/// or on touching the player or support ship, it hides and stops, then releases a ring of pooled
/// projectiles spaced evenly around its current z rotation. It deals no damage itself; the ring
/// shots spawn 0.02 s apart and the bomb despawns after the last one.
/// </summary>
[ RequireComponent(typeof(Rigidbody2D))]
[ RequireComponent(typeof(CircleCollider2D))]
public class Boss4_projectile3 : MonoBehaviour {

	private Transform m_transform;
	private Rigidbody2D m_rigid;
	private Collider2D m_collider;
	[Range(0,10)]
	public float speed;

	public GameObject m_renderer,prefab_projectile;
	public ParticleSystem m_explosion;


	/// <summary>
	/// Sets both the shot count and the ring spacing: 360 / 9 = 40° between shots.
	/// </summary>
	int maxFireRate = 9;


	private YieldInstruction intervalDisperse = new WaitForSeconds(1f), delay2shot =  new WaitForSeconds(0.02f);
	private AudioSource audioShot;
	void Awake(){
		m_transform = transform;
		m_rigid = GetComponent<Rigidbody2D>();
		m_collider = GetComponent<Collider2D>();
		audioShot = GetComponent<AudioSource>();
	}

	void OnEnable(){
		m_renderer.SetActive(true);
		m_collider.enabled = true;
		m_rigid.WakeUp();
		StartCoroutine(OnFire());
		
	}

	void OnDisable(){
		StopAllCoroutines();
	}

    IEnumerator OnFire(){
		// An impulse rather than a fixed velocity, so the push adds to whatever velocity the body
		// has at that moment.
		m_rigid.AddForce(transform.up*(-speed),ForceMode2D.Impulse);
		yield return intervalDisperse;
		yield return spawnProjectilesSmall();
	}

	IEnumerator spawnProjectilesSmall(){
		m_renderer.SetActive(false);
		m_collider.enabled = false;
		m_rigid.Sleep();

		for(int i = 0 ; i < maxFireRate; i++)
		{
			m_explosion.Play();
			audioShot.Play();
			// For example, with the bomb at z 0, shot i = 3 spawns at 120°.
			SimplePool.Spawn(prefab_projectile, m_transform.position, Quaternion.Euler(0,0,m_transform.eulerAngles.z + (360f / maxFireRate)*i));
			yield return delay2shot;
		}
		SimplePool.Despawn(gameObject);
	}

	void OnTriggerEnter2D(Collider2D _other)
	{
		// Stopping coroutines first keeps the timed OnFire from starting a second ring. Disabling
		// the collider in spawnProjectilesSmall keeps a later contact from retriggering it.
		if(_other.tag != "Player" && _other.tag != "SupportShip") return;
		StopAllCoroutines();
		if(_other.tag == "Player")
		{
			StartCoroutine(spawnProjectilesSmall());
		}
		else
		if(_other.tag == "SupportShip")
		{
			StartCoroutine(spawnProjectilesSmall());
		}
	}

}
}
