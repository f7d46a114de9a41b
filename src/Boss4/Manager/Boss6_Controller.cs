/*
 * Runs a boss fight in three phases. On Start it shows a warning object and sends the body around
 * four DOTween waypoint paths in a loop, starting main-cannon and hood-cannon volleys at the start
 * of each path. StateBoss is a counter raised by each UpdateState call. Once it reaches 3, the
 * next path boundary switches to the second phase: the main cannon is enabled, the tail cannon
 * fires, side cannons and small guns alternate, and the body drifts side to side. At exactly 7 all
 * coroutines and tweens stop, the body descends and gold drops as health falls. The health manager
 * reaches OnStopFire through the listener registered in Awake, which scores the kill and plays the
 * death sequence.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

namespace Boss4.Manager
{
    public class Boss6_Controller : Singleton<Boss6_Controller>, IBoss4
    {
        public GameObject WarningBoss;
        public GameObject ExplosionBoss;
        Boss6_HealthManager healthManager;
        Transform m_Transform;
        /// <summary>
        /// Indices 0 to 3 are read, so at least four paths are needed; the first waypoint of each
        /// path is where the body is teleported before following it.
        /// </summary>
        public DOTweenPath[] pathsMove;
        public Transform tf_Reflection;
        [Header("All Weapons Manager")]
        public Boss6_SmallGuns smallGunLeft;
        public Boss6_SmallGuns smallGunRight;
        public Boss6_MainCannon mainCannon;
        public Boss6_HoodCannon hoodCannonAbove;
        public Boss6_HoodCannon hoodCannonBelow;
        public Boss6_TailCannon tailCannon;
        public Boss6_SideCannon leftCannon;
        public Boss6_SideCannon rightCannon;

        /// <summary>
        /// Compared against 3 in CheckState and against exactly 7 in UpdateState.
        /// </summary>
        int StateBoss;
        /// <summary>
        /// Passed to DOPath together with SetSpeedBased, so it is a speed in units per second, not
        /// a duration.
        /// </summary>
        float moveSpeed=1f;

        protected override void Awake()
        {
            base.Awake();
            m_Transform = transform;
            healthManager = GetComponent<Boss6_HealthManager>();
            // Without this registration the health manager has no listener, and neither the death
            // effects nor OnStopFire would run when health reaches zero.
            healthManager.registerListener(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void OnFire() {
           
        }
        /// <summary>
        /// Called once by the health manager when health first drops to zero or below. It adds 500
        /// score, takes this boss out of the level's enemy list, counts the kill and starts the
        /// death coroutine.
        /// </summary>
        public void OnStopFire()
        {
            EndGameManager.instance.AddScore(500);
            LevelManager.instance.listEnemy.Remove(transform);
            LevelManager.instance.totalEnemyKilled++;
            StartCoroutine(coroutineDestroy());
        }
        public void OnDestroyWeapon()
        {

    }

        //Moving into 1st boss-level
        void Start()
        {
            Instantiate(WarningBoss, new Vector3(0, 1, 0), Quaternion.identity).SetActive(true);

            OnMovingFirstState();
        }

        public void UpdateState()
        {
            StateBoss++;
            // Only the seventh call triggers the final phase; later calls just keep counting and
            // trigger nothing.
            if(StateBoss==7)
            {
                OnFinalState();
            }
        }

        bool CheckState()
        {
            // This is polled only at path boundaries, so a counter reaching 3 in the middle of a
            // path takes effect when that path completes. Returning true makes each caller stop
            // the path chain.
            if(StateBoss>=3)
            {
                OnSecondState();
                // Killing the running tweens first keeps the path tween from fighting the teleport
                // and the new move.
                m_Transform.DOKill();
                m_Transform.position = new Vector3(2, 8.5f, 0);
                m_Transform.rotation = Quaternion.Euler(0, 0, 180);
                // The call is speed based, so 0.4 is units per second. The distance from (2, 8.5)
                // to (-1, 4) is about 5.41, so the entry takes roughly 13.5 seconds.
                m_Transform.DOMove(new Vector3(-1, 4,0), 0.4f).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(() => {
                    OnMoveSecondState();
                });
                return true;
            }
            return false;
        }

        void OnMoveSecondState()
        {
            // Ping-pongs between x = 1 and x = -1 with a fresh y between 3.8 and 4.2 on each leg.
            // Each 2-unit leg at 0.3 units per second lasts about 6.7 seconds. It repeats through
            // OnComplete until OnFinalState kills the tweens.
            m_Transform.DOMove(new Vector3(1,Random.Range(3.8f, 4.2f), 0), 0.3f).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(()=> {
                m_Transform.DOMove(new Vector3(-1, Random.Range(3.8f, 4.2f), 0), 0.3f).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(OnMoveSecondState);
            });
        }

        void OnFirstState()
        {

        }



        /// <summary>
        /// DOKill at entry stops tweens from stacking when the fourth path loops back here. Each
        /// nested step checks the phase, teleports to the path start, starts both fire coroutines
        /// and follows the path.
        /// </summary>
        void OnMovingFirstState()
        {
            m_Transform.DOKill();
            if (CheckState())
            {
                return;
            }
            m_Transform.position = pathsMove[0].wps[0];

            OnFire1(mainCannon.OnFireFirstState, HoodCannonOnFire);

            // CatmullRom curve through the waypoints, kept in the XY plane with resolution 10;
            // SetLookAt turns the body along the path with the given forward and up axes.
            m_Transform.DOPath(pathsMove[0].wps.ToArray(), moveSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10, null)
                .SetLookAt(0, Vector3.forward, -Vector3.right)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() => {


                    if (CheckState())
                    {
                        return;
                    }
                    m_Transform.position = pathsMove[1].wps[0];

                    OnFire1(mainCannon.OnFireFirstState, HoodCannonOnFire);

                    m_Transform.DOPath(pathsMove[1].wps.ToArray(), moveSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10, null)
                        .SetLookAt(0, Vector3.forward, -Vector3.right)
                        .SetSpeedBased()
                        .SetEase(Ease.Linear)
                        .OnComplete(() => {


                            if (CheckState())
                            {
                                return;
                            }
                            m_Transform.position = pathsMove[2].wps[0];

                            OnFire1(mainCannon.OnFireFirstState, HoodCannonOnFire);

                            m_Transform.DOPath(pathsMove[2].wps.ToArray(), moveSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10, null)
                                .SetLookAt(0, Vector3.forward, -Vector3.right)
                                .SetSpeedBased()
                                .SetEase(Ease.Linear)
                                .OnComplete(() => {
                                    if (CheckState())
                                    {
                                        return;
                                    }
                                    m_Transform.position = pathsMove[3].wps[0];

                                    OnFire1(mainCannon.OnFireFirstState, HoodCannonOnFire);

                                    m_Transform.DOPath(pathsMove[3].wps.ToArray(), moveSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10, null)
                                        .SetLookAt(0, Vector3.forward, -Vector3.right)
                                        .SetSpeedBased()
                                        .SetEase(Ease.Linear)
                                        .OnComplete(() => {
                                            // Restarts the four-path cycle from the first path.
                                            OnMovingFirstState();
                                        });
                                });



                        });


                });
        }

        void OnFire1(System.Action mainCannonAct, System.Action smallGunsAct)
        {
            StartCoroutine(ienumFire1(mainCannonAct, smallGunsAct));
        }
        /// <summary>
        /// At every call site the second action is HoodCannonOnFire, so it is started at once. The
        /// main-cannon shots wait until the body has come down below y = 4.5.
        /// </summary>
        IEnumerator ienumFire1(System.Action mainCannonAction, System.Action smallGunsAction)
        {
            int fireRate = 2;
            YieldInstruction delayShot = new WaitForSeconds(6f);
            smallGunsAction.Invoke();
            // Polls every frame; if the body never goes below 4.5 before the next teleport, the
            // coroutine keeps waiting.
            while (m_Transform.position.y > 4.5f)
                yield return null;

            // Two main-cannon shots 6 seconds apart, each skipped while the mainCannon component
            // is disabled.
            for (int i = 0; i < fireRate; i++)
            {
                if (mainCannon.enabled)
                    mainCannonAction.Invoke();
                yield return delayShot;
            }
            
        }

        void HoodCannonOnFire()
        {
            StartCoroutine(ienumHoodCannonFire());
        }

        /// <summary>
        /// Timeline after the lower hood cannon passes y = 4.5: below fires at 0 s, above at 0.8 s,
        /// below at 3.8 s, above at 4.6 s, and then both side cannons fire at 10.6 s without an
        /// enabled check.
        /// </summary>
        IEnumerator ienumHoodCannonFire()
        {
            int fireRate = 2;
            YieldInstruction wait4fire = new WaitForSeconds(3f);
            YieldInstruction delay2gun = new WaitForSeconds(0.8f);
            Transform tf = hoodCannonBelow.transform;
            while (tf.position.y > 4.5f)
                yield return null;

            for (int i = 0; i < fireRate; i++)
            {
                if (hoodCannonBelow.enabled)
                    hoodCannonBelow.OnFire();
                yield return delay2gun;
                if (hoodCannonAbove.enabled)
                    hoodCannonAbove.OnFire();
                yield return wait4fire;

            }
            yield return wait4fire;
            leftCannon.OnFire();
            rightCannon.OnFire();
        }

        /// <summary>
        /// The main cannon is force-enabled here, unlike in the first phase where its enabled flag
        /// gates each shot.
        /// </summary>
        void OnSecondState()
        {
            mainCannon.enabled = true;
            mainCannon.UpdateMyState();
            tailCannon.OnFire();
            StartCoroutine(ienumOnFireSideCannon());
        }

        IEnumerator ienumOnFireSideCannon()
        {
            // Defaults to 5 s; difficulty 1 uses 4.5 s and difficulty 2 uses 4 s; any other value
            // keeps 5 s.
            YieldInstruction wait4fire = new WaitForSeconds(5f);
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    wait4fire = new WaitForSeconds(4.5f);
                    break;
                case 2:
                    wait4fire = new WaitForSeconds(4f);
                    break;
            }
            leftCannon.GetComponent<Collider2D>().enabled = true;
            rightCannon.GetComponent<Collider2D>().enabled = true;
            // An 8-second grace period before the first side-cannon volley.
            yield return new WaitForSeconds(8f);
            // Endless loop stopped only by StopAllCoroutines in OnFinalState or by deactivation.
            // One cycle is two waits, so for example 8 seconds at difficulty 2.
            while (true)
            {


                if (leftCannon.enabled)
                    leftCannon.OnFire();
                if (rightCannon.enabled)
                    rightCannon.OnFire();
                yield return wait4fire;
                smallGunLeft.OnFireStateTwo();
                smallGunRight.OnFireStateTwo();
                yield return wait4fire;
            }
        }

        /// <summary>
        /// Ten medium explosions 0.3 s apart, within ±1 in x and ±2.5 in y, then the large pooled
        /// explosion and a 1.5 s pause, about 4.5 s in all.
        /// </summary>
        IEnumerator coroutineDestroy() {
            //----------Effect--------------
           
            CameraShake.instance.Shake(4, 0.2f, 0.3f);
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-2.5f, 2.5f)));
            }
            SimplePool.Spawn(ExplosionBoss, transform.position, Quaternion.identity);

            yield return new WaitForSeconds(1.5f);

            // The lines after SetActive(false) still run, because they run in the same step of the
            // coroutine.
            gameObject.SetActive(false);
            if (StaticVariable.playmode == PlayMode.ENDLESS)
                LevelManager.instance.BossEndLessDied();
            else
                LevelManager.instance.DoneLevel();
        }

        /// <summary>
        /// StopAllCoroutines also ends both fire coroutines and the endless side-cannon loop. The
        /// body's own collider is switched on, and it then moves to y = 2 at 0.2 units per second.
        /// </summary>
        void OnFinalState() {
            StopAllCoroutines();
            GetComponent<Collider2D>().enabled = true;
            m_Transform.DOKill();
            m_Transform.DOMoveY(2, 0.2f).SetSpeedBased().SetEase(Ease.Linear);
            StartCoroutine(coroutineSpawnGold());
        }

        /// <summary>
        /// Maps health onto a scale of 0 to 80 and spawns one gold call per unit lost since the
        /// last check. Example: BaseHealth 8000 gives amplitude 100. When health drops to 7450,
        /// delta is 74.5 and RoundToInt(5.5) gives 6 spawns, after which maxTime becomes 74.5.
        /// Health already lost before this phase is paid out in the first check.
        /// </summary>
        IEnumerator coroutineSpawnGold() {
            float maxTime = 80;
            float amplitude = healthManager.BaseHealth / maxTime;
            while (healthManager.health > 0)
            {
                float delta = healthManager.health / amplitude;
                if (delta < maxTime)
                {
                    for (int a = 0; a < Mathf.RoundToInt(maxTime - delta); a++)
                    {

                        // The first SpawnGolds argument is 2 for about one draw in ten, otherwise
                        // 0.
                        if (UnityEngine.Random.Range(0, 100) < 10)
                        {
                            GeneralData.instance.SpawnGolds(transform.position, 2, 1, 3);
                        }
                        else
                        {
                            GeneralData.instance.SpawnGolds(transform.position, 0, 1, 3);
                        }
                    }
                    // Equivalent to setting maxTime to delta, so later checks only pay for new
                    // damage.
                    maxTime -= (maxTime - delta);
                }
                // Checked every 0.2 s; the coroutine ends once health reaches zero or below.
                yield return new WaitForSeconds(0.2f);
            }
        }

        float Abs(float value)
        {
            if (value >= 0)
                return value;
            return -value;
        }

        
        
    
    }
}
