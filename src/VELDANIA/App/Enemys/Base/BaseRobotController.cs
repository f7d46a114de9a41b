/*
 * Shared lifecycle for multi-gun enemy robots. Awake routes the Enemy's attack start and stop
 * delegates to the subclass's StartAttack and StopAttack, and Start routes every gun child's
 * break, and the final state's, to GunBreak. Each break lowers totalgun in countGunBreak. When
 * only the final state remains it becomes a hittable target, and when it breaks a kill is counted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

namespace VELDANIA.App.Enemys.Base
{
	public abstract class BaseRobotController : MonoBehaviour
	{
		public enum MoveType
		{
			MoveFront,
			MoveBack
		}

		public Animator m_animator;
		protected Enemy m_enemy;
		protected Transform m_target;
		public MoveType m_moveType;
		/// <summary>
		/// Animator state hash that subclasses pick in setMoveType.
		/// </summary>
		protected int hashMove;
		protected float defaultMoveSpeed = 0.3f;
		public float rotateSpeed;
		public ParticleSystem[] tireMark;
		public GameObject LightPoint;
		/// <summary>
		/// Set to 1 in OnEnable for the final state; a subclass StartAttack adds one per gun child.
		/// </summary>
		protected int totalgun;

		protected Collider2D finalStateCollider;

		[Header ("_____Attack Components_____")]
		public Transform containGun;
		public Transform[] FirePoints;
		public List<GunChildEnemy> gunChilds;
		public GunChildEnemy finalState;
		protected Vector3 tempAngle2bullet = Vector3.zero;
		protected Coroutine coroutineRotateGuns;
		protected Coroutine[] coroutineAttacks;

		public GameObject objPrefabBullet;

		public AudioSource audioShot;

		public virtual void Awake ()
		{
			m_enemy = GetComponent<Enemy> ();
			m_enemy.delegateStartAttack += StartAttack;
			m_enemy.delegateStopAttack += StopAttack;
			finalStateCollider = finalState.GetComponent<Collider2D> ();
		}

		public virtual void OnEnable ()
		{
			totalgun = 1;
			if (m_target == null) {
				m_target = PlayerClient.instance.transform;
			}
			m_animator.enabled = true;
			if (m_enemy._Orbit != null) {
				// Animator speed scales with orbit duration, e.g. duration 3 over 0.3 gives speed
				// 10.
				m_animator.speed = m_enemy._Orbit.MainOrbit.duration / defaultMoveSpeed;
				setMoveType ();
			}
			coroutineRotateGuns = StartCoroutine (ie_GunRotate ());
			// Allocated here, before StartAttack fills it; its indices match gunChilds.
			coroutineAttacks = new Coroutine[gunChilds.Count];
		}

		public virtual void Start ()
		{
			m_animator.speed = m_enemy._Orbit.MainOrbit.duration / defaultMoveSpeed;
			for (int i = 0; i < gunChilds.Count; i++) {
				gunChilds [i].delegateGunBreak += GunBreak;
			}
			finalState.delegateGunBreak += GunBreak;
			setMoveType ();
		}

		public abstract void StartAttack ();

		public abstract void StopAttack ();

		public abstract void setMoveType ();

		protected IEnumerator delayDestroy ()
		{
			yield return new WaitForSeconds (1);
			SimplePool.Despawn (gameObject);
		}

		public abstract IEnumerator ienumAttack (int  index);

		public abstract IEnumerator ie_GunRotate ();

		public virtual void countGunBreak ()
		{
			// E.g. two gun children: 1 + 2 = 3, two breaks reach 1 and expose the final state, and
			// its break reaches 0 and counts the kill.
			totalgun--;
			{
				// Only the final state is left: stop movement and aiming, then list it as a target
				// and enable its collider.
				if (totalgun == 1) {
					m_enemy.transform.DOKill (false);
					StopCoroutine (coroutineRotateGuns);
					m_animator.enabled = false;
					LightPoint.SetActive (false);
					finalState.insideScreen = true;
					LevelManager.instance.listEnemy.Add (finalState.transform);
					finalStateCollider.enabled = true;
				}
				if (totalgun <= 0) {
					LevelManager.instance.totalEnemyKilled++;
				}
			}
		}

		public virtual void GunBreak (GunChildEnemy _gunchild)
		{
			int index = gunChilds.IndexOf (_gunchild);
			// IndexOf is -1 for an object not in gunChilds, such as a separate final state, so no
			// attack coroutine is stopped.
			if (index >= 0) {
				StopCoroutine (coroutineAttacks [index]);
			}
			LevelManager.instance.listEnemy.RemoveItem (_gunchild.transform);
			countGunBreak ();
		}

	}
}
