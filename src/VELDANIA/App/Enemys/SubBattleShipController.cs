/*
 * Controls the guns of battleship enemies. Each type-1 gun is one slot across parallel arrays: a
 * turret transform, a fire point and a GunChildEnemy. The single type-2 gun has one transform and
 * several fire points. On enable, the difficulty parameters are set, break handlers are subscribed
 * and aiming coroutines start. When the Enemy raises delegateStartAttack, the guns are made
 * damageable, added to LevelManager's enemy list and start firing. A gun's break, or
 * delegateStopAttack, stops its coroutines again. totalgun counts the living guns, and the last
 * break adds one to LevelManager.totalEnemyKilled. BattleShip1 uses both gun types; BattleShip2
 * uses only type 1, turns faster and has difficulty-based wave delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.App.Enemys
{
    public abstract class BaseBattleShipController : MonoBehaviour
    {
        /// <summary>
        /// trGunType1, firePointGunType1 and gunType1s are indexed by the same i, so both arrays
        /// need at least gunType1s.Count entries.
        /// </summary>
        [SerializeField]
        protected Transform[] trGunType1;

        [SerializeField]
        protected Transform[] firePointGunType1;

        [SerializeField]
        protected List<GunChildEnemy> gunType1s;

        [SerializeField]
        protected Transform trGunType2;

        [SerializeField]
        protected Transform[] firePointGunType2;

        [SerializeField]
        protected GunChildEnemy gunType2;

        [SerializeField]
        protected GameObject bulletGunType1Prefab;

        [SerializeField]
        protected GameObject bulletGunType2Prefab;

        /// <summary>
        /// ParticleSystems whose custom simulation space is set to the ship's parent when the
        /// attack starts.
        /// </summary>
        [SerializeField]
        protected ParticleSystem[] effect;

        /// <summary>
        /// A wave fires maxBullet1Attack shots spaced by delayBulletSpawn, then waits
        /// delayWaveAtttack; ResetParameter sets these from the difficulty.
        /// </summary>
        protected float paraGun1_delayWaveAtttack;
        protected float paraGun1_delayBulletSpawn;
        protected int paraGun1_maxBullet1Attack;

        protected float paraGun2_delayWaveAtttack;
        protected float paraGun2_delayBulletSpawn;
        protected int paraGun2_maxBullet1Attack;

        /// <summary>
        /// One coroutine per type-1 gun, indexed like gunType1s and allocated in
        /// SetDelegateGunType1.
        /// </summary>
        protected Coroutine[] co_Gun1Rotate;
        protected Coroutine[] co_Gun1Attack;
        protected Coroutine co_Gun2Rotate;
        protected Coroutine co_Gun2Attack;

        private Transform tr_target;
        private Enemy m_enemy;

        /// <summary>
        /// Set to zero in OnEnable, raised once per gun while the delegates are wired, and lowered
        /// once per break.
        /// </summary>
        protected int totalgun;

        protected abstract void StopAttack();

        protected abstract void ResetParameter();

        protected virtual void Awake()
        {
            m_enemy = GetComponent<Enemy>();

            // Wired once in Awake, so the Enemy's start and stop events reach this controller for
            // its whole lifetime.
            m_enemy.delegateStartAttack += StartAttack;
            m_enemy.delegateStopAttack += StopAttack;
        }

        protected virtual void OnEnable()
        {
            ResetParameter();

            // Reset before the subclass OnEnable counts the guns again, so reuse doesn't inflate
            // the count.
            totalgun = 0;

            // The player transform is looked up only while the cached one is null.
            if (tr_target == null)
            {
                tr_target = PlayerClient.instance.transform;
            }
        }

        protected virtual void SetDelegateGunType1()
        {
            co_Gun1Rotate = new Coroutine[gunType1s.Count];
            co_Gun1Attack = new Coroutine[gunType1s.Count];
            for (int i = 0; i < gunType1s.Count; i++)
            {
                // Removes any earlier handler before adding one, so the handler list holds a single
                // entry however often the ship is reused.
                gunType1s[i].delegateGunBreak -= StopGunType1Attack;
                gunType1s[i].delegateGunBreak += StopGunType1Attack;

                // Aiming starts on enable, before any attack, so turrets already track the player
                // while the ship enters.
                co_Gun1Rotate[i] = StartCoroutine(ie_GunRotate(trGunType1[i], 3f));

                totalgun++;
            }
        }

        protected virtual void SetDelegateGunType2()
        {
            gunType2.delegateGunBreak -= StopGunType2Attack;
            gunType2.delegateGunBreak += StopGunType2Attack;

            totalgun++;

            co_Gun2Rotate = StartCoroutine(ie_GunRotate(trGunType2, 1f));
        }

        protected virtual void setEffectSimulateSpace()
        {
            for (var i = 0; i < effect.Length; i++)
            {
                var main = effect[i].main;
                // Particles then simulate relative to the ship's parent; Unity applies this only
                // when the system's simulation space is Custom.
                main.customSimulationSpace = transform.parent;
            }
        }

        protected IEnumerator ie_GunRotate(Transform trGun, float speedRotate)
        {
            while (true)
            {
                Vector3 angle2point = trGun.position - tr_target.position;
                angle2point.Normalize();
                // Same aim formula as MediumEnemy2, but with no angle limit; speedRotate is a
                // blend factor per second, not a rate in degrees.
                Vector3 tempAngle2bullet = new Vector3(0, 0, (Mathf.Atan2(angle2point.y, angle2point.x)) * Mathf.Rad2Deg - 90);
                trGun.rotation = Quaternion.Lerp(trGun.rotation, Quaternion.Euler(tempAngle2bullet), speedRotate * Time.deltaTime);
                yield return null;
            }
        }

        protected virtual void StartAttackGunType1()
        {
            for (int i = 0; i < gunType1s.Count; i++)
            {
                gunType1s[i].insideScreen = true;
                // co_Gun1Attack must already be allocated, so SetDelegateGunType1 has to run
                // before this; OnEnable does that before any attack.
                LevelManager.instance.listEnemy.AdditionItem(trGunType1[i]);
                co_Gun1Attack[i] = StartCoroutine(ie_StartGunType1Attack(i));
            }
        }

        protected virtual void StartAttackGunType2()
        {
            gunType2.insideScreen = true;

            LevelManager.instance.listEnemy.AdditionItem(trGunType2);

            co_Gun2Attack = StartCoroutine(ie_StartGunType2Attack());
        }

        protected virtual void StopAllAttackGunType1()
        {
            for (int i = 0; i < gunType1s.Count; i++)
            {
                StopCoroutine(co_Gun1Rotate[i]);
                StopCoroutine(co_Gun1Attack[i]);
                gunType1s[i].insideScreen = false;
                LevelManager.instance.listEnemy.RemoveItem(trGunType1[i]);
            }
        }

        protected virtual void StopAllAttackGunType2()
        {
            gunType2.insideScreen = false;
            LevelManager.instance.listEnemy.RemoveItem(trGunType2);
            StopCoroutine(co_Gun2Rotate);
            StopCoroutine(co_Gun2Attack);
        }

        private IEnumerator ie_StartGunType1Attack(int index)
        {
            // A random 0–2 s delay per gun keeps the type-1 guns out of sync.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2f));
            while (true)
            {
                for (int i = 0; i < paraGun1_maxBullet1Attack; i++)
                {
                    SimplePool.Spawn(bulletGunType1Prefab, firePointGunType1[index].position, firePointGunType1[index].rotation);
                    // Example for BattleShip1 on Normal: 3 shots 0.12 s apart, then 1.5 s, so a
                    // wave repeats about every 1.86 s.
                    yield return new WaitForSeconds(paraGun1_delayBulletSpawn);
                }
                yield return new WaitForSeconds(paraGun1_delayWaveAtttack);
            }
        }

        private IEnumerator ie_StartGunType2Attack()
        {
            while (true)
            {
                for (int i = 0; i < paraGun2_maxBullet1Attack; i++)
                {
                    for (int j = 0; j < firePointGunType2.Length; j++)
                    {
                        // Every type-2 fire point shoots in the same step.
                        SimplePool.Spawn(bulletGunType2Prefab, firePointGunType2[j].position, firePointGunType2[j].rotation);
                    }
                    yield return new WaitForSeconds(paraGun2_delayBulletSpawn);
                }

                yield return new WaitForSeconds(paraGun2_delayWaveAtttack);
            }
        }

        protected virtual void StopGunType1Attack(GunChildEnemy _gunchild)
        {
            // IndexOf returns -1 for a gun not in the list; then only the counter changes.
            int index = gunType1s.IndexOf(_gunchild);
            if (index >= 0)
            {
                StopCoroutine(co_Gun1Rotate[index]);
                StopCoroutine(co_Gun1Attack[index]);
                LevelManager.instance.listEnemy.RemoveItem(trGunType1[index]);
            }
            countGunBreak();
        }

        protected virtual void StopGunType2Attack(GunChildEnemy _gunchild)
        {
            StopCoroutine(co_Gun2Rotate);
            StopCoroutine(co_Gun2Attack);
            LevelManager.instance.listEnemy.RemoveItem(trGunType2);
            countGunBreak();
        }

        protected virtual void countGunBreak()
        {
            totalgun--;
            // Example: BattleShip1 with three type-1 guns counts 4, and the fourth break brings
            // totalgun to 0 and adds exactly one kill.
            if (totalgun <= 0)
            {
                LevelManager.instance.totalEnemyKilled++;
            }
        }

        protected virtual void StartAttack()
        {
            // Once attacking, the hull's own transform leaves the enemy list; the guns are added
            // in its place.
            LevelManager.instance.listEnemy.RemoveItem(m_enemy.transform);
        }
    }

    public class BattleShip1 : BaseBattleShipController
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            // Both groups are wired on enable, so totalgun covers every type-1 gun plus the type-2
            // gun.
            SetDelegateGunType1();
            SetDelegateGunType2();
        }

        protected override void StartAttack()
        {
            base.StartAttack();
            StartAttackGunType1();
            StartAttackGunType2();

            setEffectSimulateSpace();
        }

        protected override void StopAttack()
        {
            StopAllAttackGunType1();
            StopAllAttackGunType2();
        }

        protected override void ResetParameter()
        {
            // Difficulties differ only in shots per wave; any other value keeps the previous
            // values.
            switch (StaticVariable.Choose_difficultly)
            {
                case 0: //Normal
                    paraGun1_delayWaveAtttack = 1.5f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 3;

                    paraGun2_delayWaveAtttack = 1.7f;
                    paraGun2_delayBulletSpawn = 0.15f;
                    paraGun2_maxBullet1Attack = 2;
                    break;
                case 1://Mid
                    paraGun1_delayWaveAtttack = 1.5f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 4;

                    paraGun2_delayWaveAtttack = 1.7f;
                    paraGun2_delayBulletSpawn = 0.15f;
                    paraGun2_maxBullet1Attack = 3;
                    break;
                case 2://Hard
                    paraGun1_delayWaveAtttack = 1.5f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 5;

                    paraGun2_delayWaveAtttack = 1.7f;
                    paraGun2_delayBulletSpawn = 0.15f;
                    paraGun2_maxBullet1Attack = 4;
                    break;
            }
        }
    }

    public class BattleShip2 : BaseBattleShipController
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            SetDelegateGunType1();
        }

        /// <summary>
        /// Same as the base version, except the turrets turn with factor 5 instead of 3.
        /// </summary>
        protected override void SetDelegateGunType1()
        {
            co_Gun1Rotate = new Coroutine[gunType1s.Count];
            co_Gun1Attack = new Coroutine[gunType1s.Count];
            for (int i = 0; i < gunType1s.Count; i++)
            {
                gunType1s[i].delegateGunBreak -= StopGunType1Attack;
                gunType1s[i].delegateGunBreak += StopGunType1Attack;
                totalgun++;

                co_Gun1Rotate[i] = StartCoroutine(ie_GunRotate(trGunType1[i], 5f));
            }
        }

        protected override void StartAttack()
        {
            base.StartAttack();
            StartAttackGunType1();

            setEffectSimulateSpace();
        }

        protected override void StopAttack()
        {
            StopAllAttackGunType1();
        }

        protected override void ResetParameter()
        {
            // Harder settings add a shot per wave and shorten the pause between waves by 0.1 s.
            switch (StaticVariable.Choose_difficultly)
            {
                case 0: //Normal
                    paraGun1_delayWaveAtttack = 1.5f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 3;
                    break;
                case 1://Mid
                    paraGun1_delayWaveAtttack = 1.4f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 4;
                    break;
                case 2://Hard
                    paraGun1_delayWaveAtttack = 1.3f;
                    paraGun1_delayBulletSpawn = 0.12f;
                    paraGun1_maxBullet1Attack = 5;
                    break;
            }
        }
    }
}
