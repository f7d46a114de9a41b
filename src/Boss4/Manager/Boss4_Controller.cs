/*
 * Moves a boss through an entrance, three attack phases and a death sequence, using DOTween for
 * movement and coroutines for timing. Start runs the entrance, which ends in the first phase,
 * while a separate loop tilts the boss by its horizontal offset. UpdateState counts calls and
 * switches to the second phase on the third call and to the final phase on the seventh. Each phase
 * change cancels the running tween with DOKill before starting new movement. OnDestroyWeapon plays
 * the death sequence and then hands control back to the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Boss4.Manager
{
    [RequireComponent(typeof(CircleCollider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    public class Boss4_Controller : Singleton<Boss4_Controller>, IBoss4
    {
        /// <summary>
        /// Counts UpdateState calls; only the values 3 and 7 change the phase.
        /// </summary>
        private int stateBoss;
        private Boss4_HealthManager healthManager;
        public AnimationCurve _curve;
        Transform m_transform;
        Rigidbody2D m_rigid;
        float currentPosX;
        float PosX;
        Vector3 DefaultPos = Vector3.zero;

        public ParticleSystem SmokeEffect1, SmokeEffect2;

        public Boss4_Gun1_Controller Gun_1_center_controller, Gun_1_left_controller, Gun_1_right_controller;
        public Boss4_Tomahawk TomahawkLeft, TomahawkRight;
        public Boss4_LaserHand LaserHandLeft, LaserHandRight;

        /// <summary>
        /// moveSpeed is in units per second because every tween that uses it is speed-based; the
        /// limits bound where GetRandomPos places each wander target around the centre.
        /// </summary>
        float moveSpeed = 0.5f,minLimitX = 0.5f, maxLimitX = 1.2f, limitY = 0.5f;

        public GameObject ExplosionBoss, WarningBoss;

        /// <summary>
        /// These defaults stay in force when the chosen difficulty matches none of the cases in
        /// OnEnable.
        /// </summary>
        YieldInstruction wait4fire = new WaitForSeconds(6f), intervalBetweenWeapon = new WaitForSeconds (4.5f);

        protected override void Awake()
        {
            base.Awake();
            m_transform = transform;
            m_rigid = GetComponent<Rigidbody2D>();
            healthManager = GetComponent<Boss4_HealthManager>();
            // This controller becomes the health manager's listener, so a Boss4_HealthManager is
            // expected on the same object.
            healthManager.WeaponListesner = this;
        }

        void OnEnable()
        {
            // Harder settings shorten both waits in the second phase's loop; at difficulty 2 one
            // pass takes 4.5 + 5 = 9.5 seconds, plus one more second on every third pass.
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:
                    wait4fire = new WaitForSeconds(6f);
                intervalBetweenWeapon = new WaitForSeconds(5.5f);
                    break;
                case 1:
                    wait4fire = new WaitForSeconds(5.5f);
                    intervalBetweenWeapon = new WaitForSeconds(5f);
                    break;
                case 2:
                    wait4fire = new WaitForSeconds(5);
                    intervalBetweenWeapon = new WaitForSeconds(4.5f);
                    break;
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        void Start()
        {
            DefaultPos = new Vector3(0f, 2.5f, 0f);
            StartCoroutine(Appear());
            StartCoroutine(rotate());
        }

        public void OnFire()
        {

        }

        public void OnStopFire()
        {

        }

        public void OnDestroyWeapon()
        {
            // Score, enemy list and kill count update at once, but the level only hears that the
            // boss is done after the death sequence finishes.
            EndGameManager.instance.AddScore(500);
            LevelManager.instance.listEnemy.Remove(transform);
            LevelManager.instance.totalEnemyKilled++;
            StartCoroutine(coroutineDestroy());
        }
        IEnumerator coroutineDestroy()
        {
            // Ten medium explosions 0.3 seconds apart; each uses one random value for all three
            // axes, so they fall along a diagonal line through the boss.
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position + Vector3.one * Random.Range(-1f, 1f));
            }
            SimplePool.Spawn(ExplosionBoss, transform.position, Quaternion.identity);
            yield return new WaitForSeconds(1.5f);
            // No yield follows, so the level callbacks below still run in this same step after the
            // object is deactivated.
            gameObject.SetActive(false);
            if (StaticVariable.playmode == PlayMode.ENDLESS) {
                LevelManager.instance.BossEndLessDied();
                yield break;
            }
            LevelManager.instance.DoneLevel();
        }

        IEnumerator rotate()
        {
            while (true)
            {
                // Tilts by 3 degrees per unit of horizontal offset from the resting point, so x =
                // 1.2 gives a z rotation of -3.6 degrees.
                float dis = m_transform.position.x - DefaultPos.x;
                m_transform.rotation = Quaternion.Euler(0f, 0f, -dis * 3);
                yield return null;
            }
        }

        IEnumerator Appear()
        {
            // The warning shows for 2 seconds, then the boss is placed at y = 8 and flown down at
            // 1.5 units per second, so the 5.5-unit descent takes about 3.7 seconds before the
            // first phase begins.
            Instantiate(WarningBoss, new Vector3(0f, 1f, 0f), Quaternion.identity).SetActive(true);
            yield return new WaitForSeconds(2f);
            m_transform.position = new Vector3(0f, 8f, 0f);
            m_transform.DOMove(DefaultPos, moveSpeed * 3f, false).SetSpeedBased(true).SetEase(_curve).OnComplete(() => { OnState1(); });
        }

        void MoveRandom(Vector2 centerPoint, float speedRandom)
        {
            // Each tween picks a fresh target and a speed within 0.1 of speedRandom, then
            // schedules the next tween on completion, so the wandering never ends on its own;
            // callers stop it with DOKill.
            m_transform.DOMove(GetRandomPos(centerPoint), Random.Range(speedRandom - 0.1f, speedRandom + 0.1f), false).SetSpeedBased(true).SetEase(_curve).OnComplete(() => { MoveRandom(centerPoint, speedRandom); });
        }

        Vector3 GetRandomPos(Vector3 centerPos)
        {
            // The target always lies on the far side of the centre from the current position, so
            // the boss sways side to side: from x = -0.3 with centre 0 it goes to an x between 0.5
            // and 1.2, with y within 0.5 of the centre.
            if (m_transform.position.x < centerPos.x)
            {
                float x = Random.Range(centerPos.x + minLimitX, centerPos.x + maxLimitX);
                float y = Random.Range(centerPos.y - limitY, centerPos.y + limitY);
                return new Vector3(x, y, 0f);
            }
            else
            {
                float x = Random.Range(centerPos.x - maxLimitX, centerPos.x - minLimitX);
                float y = Random.Range(centerPos.y - limitY, centerPos.y + limitY);
                return new Vector3(x, y, 0f);
            }
        }



        public void UpdateState()
        {
            stateBoss++;
            if (stateBoss == 3)
            {
                OnState2();
            }
            else if (stateBoss == 7)
            {
                OnFinalState();
            }
        }
        void OnState1()
        {
            StartCoroutine(OnFireState1());
        }

        void OnState2() {
            Gun_1_center_controller.OnStopFire();
            Gun_1_left_controller.OnStopFire();
            Gun_1_right_controller.OnStopFire();
            m_transform.DOKill(false);
            // The return trip still uses 0.5 because moveSpeed changes only after this tween is
            // created; the faster 0.8 applies to the wandering that the second phase starts later.
            MoveToTarget(DefaultPos, moveSpeed, () => { StartCoroutine(OnFireState2()); });
            moveSpeed = 0.8f;
        }

        void OnFinalState() {
            GetComponent<Collider2D>().enabled = true;
            m_transform.DOKill(false);
            MoveToTarget(DefaultPos, 0.5f, null);
            // This also ends the tilt loop, which leaves the boss at its current tilt, and any
            // running phase coroutine; the return tween keeps going because DOTween runs it.
            StopAllCoroutines();
            StartCoroutine(coroutineSpawnGold());
        }

        IEnumerator coroutineSpawnGold()
        {
            // amplitude is the health worth one gold, so delta maps the remaining health onto
            // 0–50: with BaseHealth 1000 and health 900, amplitude is 20 and delta is 45, so 5
            // golds spawn.
            float maxTime = 50,amplitude = healthManager.BaseHealth / maxTime;
            while (healthManager.health > 0)
            {
                float delta = healthManager.health / amplitude;
                if (delta < maxTime) {
                    for (int i = 0; i < Mathf.RoundToInt(maxTime - delta);i++) {
                        GeneralData.instance.SpawnGolds(transform.position);
                    }
                    // This lowers maxTime by the number of golds spawned, so every gold is counted
                    // once even though the loop checks every 0.2 s.
                    maxTime -= Mathf.RoundToInt(maxTime - delta);
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        IEnumerator OnFireState1() {
            yield return PlaySmokeEffect();
            // Phase one: after the smoke, the boss wanders at moveSpeed and all three guns fire
            // until OnState2 stops them.
            MoveRandom(DefaultPos, moveSpeed);
            Gun_1_center_controller.OnFire();
            Gun_1_left_controller.OnFire();
            Gun_1_right_controller.OnFire();
        }

        IEnumerator OnFireState2()
        {
            yield return PlaySmokeEffect();
            TomahawkLeft.OpenCap();
            TomahawkRight.OpenCap();
            yield return new WaitForSeconds(1f);
            MoveRandom(DefaultPos, moveSpeed);
            // Every third pass the boss returns to the centre, stops both hands and both
            // tomahawks, and after one second switches the hands to their laser. Other passes
            // resume wandering and fire the hands normally. Any weapon whose component is disabled
            // is skipped.
            int countFire = 0;
            while (true)
            {
                countFire++;
                if (countFire % 3 == 0)
                {
                    m_transform.DOKill(false);
                    MoveToTarget(DefaultPos, 0.5f, null);
                    LaserHandLeft.OnStopFire();
                    LaserHandRight.OnStopFire();
                    TomahawkLeft.OnStopFire();
                    TomahawkRight.OnStopFire();
                    yield return new WaitForSeconds(1f);
                    if (LaserHandLeft.enabled) {
                        LaserHandLeft.OnLaserActive();
                    }
                    if (LaserHandRight.enabled) {
                        LaserHandRight.OnLaserActive();
                    }
                    
                }
                else
                {
                    m_transform.DOKill(false);
                    MoveRandom(DefaultPos, moveSpeed);
                    if (LaserHandLeft.enabled) {
                        LaserHandLeft.OnFire();
                    }
                    if (LaserHandRight.enabled) {
                        LaserHandRight.OnFire();
                    }
                }

                // The tomahawks fire intervalBetweenWeapon after the hands on every pass, and
                // wait4fire separates one pass from the next.
                yield return intervalBetweenWeapon;
                if (TomahawkLeft.enabled) {
                    TomahawkLeft.OnFire();
                }
                if (TomahawkRight.enabled) {
                    TomahawkRight.OnFire();
                }
                yield return wait4fire;
            }
        }

        /// <summary>
        /// Takes 2.5 seconds in total and leaves both smoke effects playing when it ends.
        /// </summary>
        IEnumerator PlaySmokeEffect() {
            CameraShake.instance.Shake(2f, 0.3f, 0.1f);
            SmokeEffect1.Play();
            SmokeEffect2.Play();
            yield return new WaitForSeconds(0.5f);
            SmokeEffect1.Stop();
            SmokeEffect2.Stop();
            yield return new WaitForSeconds(0.5f);
            SmokeEffect1.Play();
            SmokeEffect2.Play();
            yield return new WaitForSeconds(1.5f);
        }

        void MoveToTarget(Vector3 Pos, float speed, TweenCallback action)
        {
            // Speed-based and without the easing curve used for wandering; action may be null when
            // nothing should follow the move.
            m_transform.DOMove(Pos, speed, false).SetSpeedBased(true).OnComplete(action);
        }
    }
}
