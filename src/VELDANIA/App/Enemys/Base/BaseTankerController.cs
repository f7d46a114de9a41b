/*
 * Abstract base for tank enemies whose turret, GunChild, aims at the player and shoots through a
 * subclass's ienumAttack. Awake hooks StartAttack and StopAttack to the Enemy's delegates, and
 * Start hooks GunBreak to the turret's break event. StartAttack plays the tire marks and calls
 * OnFire, which moves the LevelManager enemy-list entry from the body to the turret and runs the
 * attack and aiming coroutines. GunBreak and StopAttack both remove the turret from the list and
 * stop every coroutine, and StopAttack also despawns the tank one second later.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace VELDANIA.App.Enemys.Base
{
    public abstract class BaseTankerController : MonoBehaviour
    {
        protected Enemy m_enemy;

        public GunChildEnemy GunChild;

        protected Transform m_transform;
        protected Transform m_target;

        public float rotateSpeed;

        protected Vector3 tempAngle2bullet = Vector3.zero;

        public ParticleSystem[] tireMark;

        #region Init Component
        public virtual void Awake()
        {
            m_enemy = GetComponent<Enemy>();
            m_enemy.delegateStartAttack += StartAttack;
            m_enemy.delegateStopAttack += StopAttack;

            // m_transform is the turret, not this object, so aiming rotates only the gun.
            m_transform = GunChild.transform;//Only has 1
        }

        public virtual void OnEnable()
        {
            if (m_target == null)
                m_target = PlayerClient.instance.transform;
        }

        public virtual void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Subscribe event for base - child
        /// </summary>
        public virtual void Start()
        {
            GunChild.delegateGunBreak += GunBreak;
        }

        /// <summary>
        /// Destroy this corpse some seconds later
        /// </summary>
        /// <returns></returns>
        protected IEnumerator delayDestroy()
        {
            yield return new WaitForSeconds(1f);
            SimplePool.Despawn(gameObject);
        }
        #endregion

        #region GUN ROTATE
        /// <summary>
        /// This special for every monster class
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator ie_GunRotate()
        {
            while (true)
            {
                if (m_target == null)
                    m_target = PlayerClient.instance.transform;
                else
                {
                    // dir points from the target to the gun, and subtracting 90° makes local up
                    // equal dir, so -up, the way the projectiles travel, faces the target.
                    // Example: with the target straight below, dir is (0,1), the angle is 90 and z
                    // = 0.
                    Vector3 dir = m_transform.position - m_target.position;//diem xuat phat cua bullet
                    dir.Normalize();// chuan hoa huong bay

                    //Calc for angle between.Dir with up (0,1,0)

                    tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);

                    // Lerp eases the turret toward the aim each frame instead of snapping to it; a
                    // larger rotateSpeed turns it faster.
                    m_transform.rotation =
                    Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet),
                    rotateSpeed * Time.deltaTime);
                }

                yield return null;
            }
        }

        #endregion

        #region GUN ATTACK
        public abstract IEnumerator ienumAttack();

        public virtual void OnFire()
        {
            GunChild.insideScreen = true;

            // While the tank fires, the turret takes the body's place in the enemy list.
            LevelManager.instance.listEnemy.RemoveItem(m_enemy.transform);
            LevelManager.instance.listEnemy.AdditionItem(GunChild.transform);

            StartCoroutine(ienumAttack());
            StartCoroutine(ie_GunRotate());
        }

        public virtual void OnStopFire()
        {
            StopAllCoroutines();
        }
        #endregion

        #region Custom Function

        public virtual void GunBreak(GunChildEnemy _gunchild)
        {
            LevelManager.instance.totalEnemyKilled += 1;

            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);
            // Kills DOTween tweens on the body's transform so the body stops moving once the gun
            // breaks.
            m_enemy.transform.DOKill();

            StopAllCoroutines();
        }

        public virtual void StartAttack()
        {
            // tireMark needs at least two entries, and only the first two are played.
            for (int index = 0; index < 2; index++)
            {
                var mainTireMark = tireMark[index].main;
                mainTireMark.customSimulationSpace = transform.parent;
                tireMark[index].Play();
            }

            OnFire();
        }

        public virtual void StopAttack()
        {
            GunChild.insideScreen = false;
            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);

            OnStopFire();
            StartCoroutine(delayDestroy());
        }
        #endregion
    }
}
