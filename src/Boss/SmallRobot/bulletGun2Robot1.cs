/*
 * A pooled enemy bullet. On each enable it takes damage and speeds from the difficulty, then
 * tweens to a random target point, where it starts its sound and animator. On disable it restores
 * the scales recorded in Awake and turns the animator, collider and sound off for reuse. Touching
 * the player or support ship deals damage and spawns a spark without despawning the bullet.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Boss.SmallRobot
{
    public class bulletGun2Robot1 : MonoBehaviour {
        public Transform[] effects;
        public Transform sprite;
        public Animator _animator;
        public Transform targetPoint;

        public AnimationCurve _curveMove;

		/// <summary>
		/// Scales captured once in Awake, so every reuse from the pool starts from the same sizes.
		/// </summary>
		private Vector3[] def_scale_effect;
		private Vector3 def_scale_sprite;

		private float moveSpeed  = -0.9f;
		private float rotateSpeed = 150f;
		public int Damage_Normal;
		public int Damage_Hard;
		public int Damage_Crazy;

		private int BulletDamage;

		private Rigidbody2D myRigid;
		private Collider2D _collider;

		private float timeHoming = 5f;

		void Awake()
		{
			def_scale_effect = new Vector3[effects.Length];
			for(int i = 0;i<effects.Length;i++)
			{
				def_scale_effect [i] = effects [i].localScale;
			}
			def_scale_sprite = sprite.localScale;
			myRigid = GetComponent<Rigidbody2D>();
			_collider = GetComponent<Collider2D>();
		}

		void OnEnable()
		{
			// Homing time resets on each enable, since a pooled object keeps its old field values.
			timeHoming  = 5f;
			ResetParameter ();
			startMove ();
		}

		void OnDisable()
		{
			resetSize ();
			_animator.enabled = false;
			_collider.enabled = false;
            sound_electric_wave.Stop();
		}

		private void resetSize()
		{
			for(int i = 0;i<effects.Length;i++)
			{
				effects [i].localScale = def_scale_effect [i];
			}
			sprite.localScale = def_scale_sprite;
		}

		private void startMove()
		{
			// World y is chosen from -4 to 0 with x at 0, then the local y is clamped to 1–5 and
			// local x forced to 0. For example, a local y of 0.3 becomes 1.
			targetPoint.position = new Vector3(0f,Random.Range(-4f,0f),0f);
			targetPoint.localPosition = new Vector3(0f,Mathf.Clamp(targetPoint.localPosition.y,1f,5f),0f);
            // SetSpeedBased makes 2 a speed in units per second, eased by _curveMove.
            transform.DOMove(targetPoint.position, 2,false).SetSpeedBased().SetEase(_curveMove).OnComplete(() => 
			{
                sound_electric_wave.Play();
                _animator.enabled = true;
			});
		}
        public AudioSource sound_electric_wave;

		IEnumerator followPlayer()
		{
			while(timeHoming > 0)
			{
				// The z of the cross product between the direction to the player and
				// transform.right sets the turn rate. A negative moveSpeed drives the body
				// backwards along its right axis.
				Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
				point2Target.Normalize();

				float value = Vector3.Cross(point2Target, transform.right).z;
				myRigid.angularVelocity = rotateSpeed * value;
				myRigid.velocity = transform.right * moveSpeed;

				timeHoming -= Time.deltaTime;
				yield return null;
			}
			// After homing time runs out, turning stops but the last velocity remains; the bullet
			// is despawned 9 s later.
			myRigid.angularVelocity = 0;
			yield return new WaitForSeconds(9f);
			SimplePool.Despawn (this.gameObject);
		}

		void OnTriggerEnter2D(Collider2D _other)
		{
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(BulletDamage);

                GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            }
            else if (_other.tag == "SupportShip")
            {

                SupportShip.instance.DecreaHealth(BulletDamage);
                GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            }
		}

		void ResetParameter()
		{
			// Only difficulties 0 to 2 set values; any other leaves damage and speeds as they
			// were.
			switch (StaticVariable.Choose_difficultly) {
			case 0:
				BulletDamage = Damage_Normal;
				moveSpeed = -1.1f;
				rotateSpeed = 150f;
				break;
			case 1:
				BulletDamage = Damage_Hard;
				moveSpeed = -1.3f;
				rotateSpeed = 170f;
				break;
			case 2:
				BulletDamage = Damage_Crazy;
				moveSpeed = -1.5f;
				rotateSpeed = 190f;
				break;
			}
		}
	}
}
