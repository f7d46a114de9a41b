/*
 * Enemy bullet that flies in two legs. First it gets an impulse along its negative up axis with
 * drag. After delayDetectTarget it turns to face the player and gets a second impulse with no
 * drag. After lifeTime, or on touching the player or support ship, it hides, plays its spark and
 * returns to the pool after decay seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VELDANIA.App.Enemys
{
	[RequireComponent (typeof(Rigidbody2D))]
	[RequireComponent (typeof(CircleCollider2D))]
	public class Robot_1_Bullet : DamageBulletEnemy
	{
		[Range (0, 100)]
		public int damage = 25;
		private Rigidbody2D _rigid;
		private CircleCollider2D _collider;
		public GameObject _renderer;
		public ParticleSystem _spark;
		public TrailRenderer m_trail;
		private Transform m_transform;
		public float forcePower;
		public float linearDrag;
		public float delayDetectTarget;
		public float lifeTime;
		[Range (0, 1)]
		public float decay;
		private Transform tf_player;

		void Awake ()
		{
			_rigid = GetComponent<Rigidbody2D> ();
			_collider = GetComponent<CircleCollider2D> ();
			m_transform = transform;
			tf_player = PlayerClient.instance.transform;
		}

		void OnEnable ()
		{
			// Reset on every spawn because pooled instances are reused.
			BulletDamage = damage;
			_collider.enabled = true;
			_renderer.SetActive (true);
			StartCoroutine (Trajectory ());
		}

		void OnDisable ()
		{
			// Stops the trajectory on despawn. The trail is cleared so a reused bullet does not
			// draw a streak from its old position, and it stays off until detectTarget.
			StopAllCoroutines ();
			_rigid.Sleep ();
			if (m_trail != null) {
				m_trail.Clear ();
				m_trail.enabled = false;
			}
		}

		IEnumerator Trajectory ()
		{
			_rigid.WakeUp ();
			_rigid.drag = linearDrag;
			_rigid.AddForce ((-forcePower) * this.transform.up, ForceMode2D.Impulse);
			yield return new WaitForSeconds (delayDetectTarget);
			detectTarget ();
			_spark.Play ();
			_rigid.Sleep ();
			// Zero drag lets the second leg keep the full impulse speed.
			_rigid.drag = 0f;
			_rigid.WakeUp ();
			_rigid.AddForce ((-forcePower) * this.transform.up, ForceMode2D.Impulse);
			yield return new WaitForSeconds (lifeTime);
			yield return DisableObject ();
		}

		IEnumerator DisableObject ()
		{
			_renderer.SetActive (false);
			_spark.Play ();
			_rigid.Sleep ();
			// Turning off the collider stops further hits while the spark plays.
			_collider.enabled = false;
			yield return new WaitForSeconds (decay);
			SimplePool.Despawn (gameObject);
		}

		void OnTriggerEnter2D (Collider2D _other)
		{
			if (_other.tag == "Player") {
		
				PlayerClient.instance.DecreaHealth (BulletDamage);
				StartCoroutine (DisableObject ());
			} else if (_other.tag == "SupportShip") {
				SupportShip.instance.DecreaHealth (BulletDamage);
				StartCoroutine (DisableObject ());
			}
		}

		void detectTarget ()
		{
			if (tf_player == null) {
				tf_player = PlayerClient.instance.transform;
			}
			if (m_trail != null) {
				m_trail.enabled = true;
			}
			// Direction from the player to the bullet; the -90° offset turns local up away from
			// the player, so the -up impulse heads toward it. E.g. a bullet straight above the
			// player: atan2 gives 90°, the rotation is 0, and -up points straight down.
			Vector3 tempAngle2bullet = m_transform.position - tf_player.position;
			tempAngle2bullet.Normalize ();
			Vector3 bulletEuler = new Vector3 (0, 0, Mathf.Atan2 (tempAngle2bullet.y, tempAngle2bullet.x) * Mathf.Rad2Deg - 90.0f);
			m_transform.rotation = Quaternion.Euler (bulletEuler);

		}

	}

}
