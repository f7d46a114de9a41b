/*
 * Runs a boss enemy fight on top of HealthManager, from its entrance to its death. Start polls the
 * scrolling map until it reaches posYSlowMap, eases the map to a stop, and then corouBossApear
 * opens the door and flies the boss in along the orbitApear path. The combat loop is a chain of
 * tween callbacks: move() recurses until maxMove runs out, then picks rotateAttack or the
 * flyOutScreen → flyLoop → flyLand sequence, and each of these ends by restarting the gun
 * coroutines and move(). Phase changes call StopAllCoroutines, so every phase must restart its own
 * guns and aiming. DecreaHealth lowers the shared delay fields at health marks and starts
 * delayDestroy at zero health.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Boss.SmallRobot
{
    public class BossSmallRobot : HealthManager
    {
        public Transform tr_body;
        public Animator _animator;
        private const string state_move_forward = "move_forward";
        private const string state_move_back = "move_back";
        private Enemy m_enemy;
        public DOTweenPath AreaMove;
        public GameObject engineEffect;
        public AnimationCurve _curveFly;
        public AnimationCurve _curveFlyOut;
        public AnimationCurve _curveFlyLand;
        public AnimationCurve _curveRotateAttack;
        public AnimationCurve _curveStopMap;
        /// <summary>
        /// Awake replaces both bounds with values taken from the screen range; the Vector2 literals
        /// convert to Vector3 with z = 0.
        /// </summary>
        private Vector3 minArea = new Vector2(-2f, -2f), maxArea = new Vector2(2, 4);
        /// <summary>
        /// Number of moves left before a special attack; it is set to Random.Range(3, 5), which for
        /// ints gives 3 or 4.
        /// </summary>
        private int maxMove;
        public GameObject bulletGun1Prefab;
        public GameObject bulletGun2Prefab;
        public Transform[] firePointGun1;
        public ParticleSystem[] muzzleGun1;
        public Transform firePointGun2;
        public ParticleSystem muzzleGun2;
        public ParticleSystem fireGun3;
        public ParticleSystem fireGun3_v2;
        public Transform bodyTransform;
        public Transform[] legTransform;
        private Coroutine coroutineBodyRotate;
        private Vector3 defScale;
        private Collider2D m_Collider;
        public GameObject explosionBoss;
        public int baseHealth;
        private float StartHealth;
        private Transform healthBar_tranform;
        /// <summary>
        /// Fractions of StartHealth where the boss gets harder; with StartHealth 1000 the marks
        /// fall at 700 and 400 health.
        /// </summary>
        private float[] markHealth = { 0.7f, 0.4f};
        private bool isActiveShield, isDied;
        /// <summary>
        /// gun2Attack and gunFireAttack read their field on every loop, so a lower value applies
        /// from the next wave. gun1AttackType1 receives para_Gun1Type1_delayWave as an argument, so
        /// a change only applies when that coroutine is started again.
        /// </summary>
        private float para_Gun2_delayWave = 3.1f, para_GunFire_delayWave = 1.1f, para_Gun1Type1_delayWave = 2f;

        public DOTweenPath orbitApear;
        public Transform mapLevel;
        public Animator doorAnimator;
        /// <summary>
        /// The map scrolls until its y is at or below posYSlowMap. It then moves to y = posYStopMap
        /// at speedMap world units per second, because that tween is speed based.
        /// </summary>
        public float posYSlowMap, posYStopMap, speedMap;
        public GameObject warningBoss;

        private const string state_door_open = "DoorOpen";
        private const string state_door_close = "DoorClose";
        /// <summary>
        /// Index into markHealth of the next mark to check; it runs from 0 to markHealth.Length.
        /// </summary>
        private int currentMark;
        void Awake()
        {
            // Difficulty scaling must happen before StartHealth and health are copied from
            // baseHealth below, or the boss would start with unscaled health.
            ResetParameter();
            
            m_enemy = GetComponent<Enemy>();
            m_Collider = GetComponent<Collider2D>();
            defScale = transform.localScale;
            minArea = new Vector2(-GeneralData.ScreenRangeX + 0.5f, -2f);
            maxArea = new Vector2(GeneralData.ScreenRangeX - 0.5f, GeneralData.ScreenRangeY - 0.5f);
            // The fill is the healthbar's first grandchild, and its x scale is set to the health
            // fraction in DecreaHealth.
            healthBar_tranform = healthbar.GetChild(0).GetChild(0);
            StartHealth = health = baseHealth;
        }
        private void Start()
        {
            StartCoroutine(corouStopMapMove());
        }
        private void OnDisable()
        {
            StopAllCoroutines();
        }
        /// <summary>
        /// Polls once per frame, so the slowdown starts on the first frame the map is at or below
        /// posYSlowMap.
        /// </summary>
        IEnumerator corouStopMapMove()
        {
            while(true)
            {
                if(mapLevel.position.y <= posYSlowMap)
                {
                    break;
                }
                yield return null;
            }
            warningBoss.SetActive(true);
            // Kills any tween already running on mapLevel so the stop tween below has sole control
            // of its position.
            mapLevel.DOKill();
            mapLevel.DOMove(new Vector3(0, posYStopMap, 0), speedMap).SetSpeedBased(true).SetEase(_curveStopMap).OnComplete(
				        () => {
				            StartCoroutine(corouBossApear());
                    
                }
			);
        }
        IEnumerator corouBossApear()
        {
            float timedelay = 2f;
            float timeopen = 1f;
            float timeclose = 1f;
            float timeApear = orbitApear.duration;
            yield return new WaitForSeconds(timedelay);
            
            // Animator speed is the inverse of timeopen, so a shorter timeopen plays the door clip
            // faster; with timeopen 1 the speed is 1.
            doorAnimator.speed = 1f/ timeopen;
            doorAnimator.Play(state_door_open,0, 0);
            // Starts the boss small, at 0.37, behind the door before it grows on the way out.
            transform.localScale = new Vector3(0.37f * 1f, 0.37f * 1f, 1 * 1f);
            transform.GetChild(0).gameObject.SetActive(true);
            yield return new WaitForSeconds(timeopen);
            // Raises the sorting order once the door is open, so the boss draws in front.
            GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 3;
            engineEffect.SetActive(true);
            // Pulses the scale over the entrance: it grows to defScale + 0.1 in the first half of
            // timeApear and settles back to defScale in the second half. Both halves together
            // match the path length.
            transform.DOScale(defScale + new Vector3(0.1f,0.1f,0), timeApear / 2).SetEase(Ease.OutSine).OnComplete(
				        ()=>{
				            transform.DOScale (defScale , timeApear / 2).SetEase (Ease.InSine);
				         }
			        );
            // Reuses the waypoints, path type and ease curve set up on the orbitApear DOTweenPath,
            // with its duration taken above.
            transform.DOPath(orbitApear.wps.ToArray(), timeApear, orbitApear.pathType, PathMode.Full3D, 10, null).SetEase(orbitApear.easeCurve).OnComplete(
                        () => {
                            maxMove = Random.Range(3, 5);                         
                            move();
                            StartCoroutine(gun1AttackType1(20,  2f, 0.05f, para_Gun1Type1_delayWave));
                            StartCoroutine(gun2Attack());
                            StartCoroutine(gunFireAttack());
                            coroutineBodyRotate = StartCoroutine(IERotateToPlayer(bodyTransform, 2f));
                            // The collider is enabled only here, once the entrance path has ended.
                            m_Collider.enabled = true;
                            doorAnimator.speed = 1f / timeclose;
                            doorAnimator.Play(state_door_close, 0, 0);
                            engineEffect.SetActive(false);
                        }
			        );
        }
        void bodyRotate()
        {
            tr_body.DORotate(new Vector3(0,0, Random.Range(-30, 30)), 1).OnComplete(bodyRotate);
        }
       
        IEnumerator gun2Attack()
        {
            while(true)
            {
                // Waits before each shot, so the first bullet comes one full delay after the
                // coroutine starts.
                yield return new WaitForSeconds(para_Gun2_delayWave);
                SimplePool.Spawn(bulletGun2Prefab, firePointGun2.position, firePointGun2.rotation);
                muzzleGun2.Play();
            }
        }
        IEnumerator gunFireAttack()
        {
            yield return new WaitForSeconds(1);
            while(true)
            {
                fireGun3.Play();
                AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, fireGun3.main.duration, gameObject);
                // One cycle is the flame's duration plus the gap; with a 2 s duration and the base
                // 1.1 s gap a burst starts every 3.1 s.
                yield return new WaitForSeconds(fireGun3.main.duration);
                yield return new WaitForSeconds(para_GunFire_delayWave);
            }
        }
        IEnumerator gun1AttackType1(int maxBullet, float firstDelay, float delayBullet, float delayWave)
        {
            yield return new WaitForSeconds(firstDelay);
            while (true)
            {
                for (int i = 0; i < maxBullet; i++)
                {
                    // i % 3 cycles through fire points 0, 1 and 2, so firePointGun1 and muzzleGun1
                    // need at least three entries. With 20 bullets at 0.05 s a wave lasts about
                    // one second, followed by delayWave.
                    SimplePool.Spawn(bulletGun1Prefab, firePointGun1[i % 3].position, firePointGun1[i % 3].rotation);
                    muzzleGun1[i % 3].Play();
                    yield return new WaitForSeconds(delayBullet);
                }
                yield return new WaitForSeconds(delayWave);
            }
        }
       
        IEnumerator gun1AttackType2()
        {
            int cnt = 0;
            while (true)
            {
                // Integer Random.Range excludes the upper bound, so the index is 0, 1 or 2.
                var rdGunindex = Random.Range(0, 3);
                SimplePool.Spawn(bulletGun1Prefab, firePointGun1[rdGunindex].position, firePointGun1[rdGunindex].rotation);
                muzzleGun1[rdGunindex].Play();
                // The second gun is the next index with wrap-around: 0 → 1, 1 → 2, 2 → 0.
                var rdGunIndex2 = (rdGunindex + 1) % 3;
                SimplePool.Spawn(bulletGun1Prefab, firePointGun1[rdGunIndex2].position, firePointGun1[rdGunIndex2].rotation);
                muzzleGun1[rdGunIndex2].Play();
                yield return new WaitForSeconds(0.1f);
                cnt++;
                // After every 5 pairs the loop adds a 0.15 s pause on top of the 0.1 s step.
                if (cnt % 5 == 0)
                {
                    yield return new WaitForSeconds(0.15f);
                }
            }
        }
        /// <summary>
        /// Picks a vertical target within minArea and maxArea, tweens to it, and calls itself from
        /// OnComplete until maxMove is used up.
        /// </summary>
        void move()
        {
            maxMove--;
            float minDist = 2;
            float delay = Random.Range(1f, 2f);
            string state_move = string.Empty;
            bool isMoveBack = false;
            Vector3 v_move = new Vector3();
            // The animator stays off during the random start delay and is turned on in OnStart,
            // when the tween actually begins moving.
            _animator.enabled = false;
            // Within minDist of the bottom the boss must go up, and within minDist of the top it
            // must go down; otherwise a coin flip picks the direction.
            if (transform.position.y - minArea.y < minDist)
            {
                // The step is at least minDist and at most the room to the edge minus minDist. For
                // example, at y = -1 with maxArea.y = 4.5 the step is 2 to 3.5, so the target y is
                // 1 to 2.5. The x jitter is ±0.2.
                v_move = transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(minDist , Mathf.Abs(maxArea.y - transform.position.y) - minDist), 0);
                isMoveBack = false;
            }
            else if (maxArea.y - transform.position.y < minDist)
            {
                v_move = transform.position - new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(minDist, Mathf.Abs(transform.position.y - minArea.y) - minDist), 0);
                isMoveBack = true;
            }
            else if (Random.Range(0, 2) == 0)
            {
                v_move = transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(minDist, Mathf.Abs(maxArea.y - transform.position.y) - minDist), 0);
                isMoveBack = false;
            }
            else
            {
                v_move = transform.position - new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(minDist, Mathf.Abs(transform.position.y - minArea.y) - minDist), 0);
                isMoveBack = true;
            }
            Debug.Log(v_move);
            // A downward target plays move_forward and an upward target plays move_back.
            if(isMoveBack)
            {
                state_move = state_move_forward;
            }
            else
            {
                state_move = state_move_back;
            }
            // The tween is speed based, so 0.3 is world units per second; a 2-unit step takes
            // about 6.7 s after the 1 to 2 s delay.
            transform.DOMove(v_move, 0.3f).SetEase(Ease.Linear).SetSpeedBased(true).SetDelay(delay).OnStart(() => {
                _animator.enabled = true;
                _animator.Play(state_move);
            }).OnComplete(() => {
                // maxMove was decremented at the start of this call, so with maxMove 3 the third
                // finished move triggers the special attack.
                if (maxMove <= 0)
                {
                    if(Random.Range(0,2) == 0)
                    {
                        rotateAttack();
                    }
                    else
                    {
                        flyOutScreen();
                    }                 
                }
                else
                {
                    move();
                }
            });
        }
        void flyInScreen()
        {
            maxMove = Random.Range(3, 5);
            engineEffect.SetActive(true);
            _animator.enabled = false;
            float delayWait = Random.Range(0.2f, 0.5f);
            float duration = Random.Range(2.2f, 2.5f);
            Vector3 scaleApear = new Vector3(0.55f, 0.55f, 1f);
            Vector3[] path = new Vector3[3];
            if (transform.position.x < 0)
            {
                path[2] = new Vector3(Random.Range(1.5f, maxArea.x - 0.5f), Random.Range(minArea.y + 1f, maxArea.y - 1f), 0);
            }
            else
            {
                path[2] = new Vector3(Random.Range(minArea.x + 0.5f, -1.5f), Random.Range(minArea.y + 1f, maxArea.y - 1f), 0);
            }
            path[0] = (path[2] - transform.position) / 3 + transform.position + new Vector3(0, 1, 0);
            path[1] = ((path[2] - transform.position) * 2) / 3 + transform.position + new Vector3(0, 1, 0);
            transform.DOScale(scaleApear, duration).SetEase(_curveFly).SetDelay(delayWait);
            transform.DOLocalPath(path, duration, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.InOutSine)
            .SetDelay(delayWait).OnComplete(() => {
                engineEffect.SetActive(false);
                
                move();
            });
        }
        void flyOutScreen() //bay bổng lên đi lên đi lên
        {
            // Ends the gun and aiming coroutines; tweens keep running.
            stopMoveAndAttack();
            engineEffect.SetActive(true);
            float currentPosX = 7f;
            Vector3 scaleApear = new Vector3(0.55f, 0.55f, 1f);
            float delayToward = 0.2f;
            float duration = 4f;
            Vector3[] path = new Vector3[2];
            // Either branch climbs 1.5 units diagonally and leaves at x = ±7. currentPosX is used
            // as the tilt angle in degrees, so leaving to the right tilts by -7 and leaving to the
            // left by +7.
            if(Random.Range(0,2) == 0)
            {
                path[0] = transform.position + new Vector3(1.5f, 1.5f, 0);
                path[1] = new Vector3(7f, transform.position.y + 1.5f, 0);
                currentPosX = -7f;
            }
            else
            {
                path[0] = transform.position + new Vector3(-1.5f, 1.5f, 0);
                path[1] = new Vector3(-7f, transform.position.y + 1.5f, 0);
                currentPosX = 7f;
            }
            transform.DOScale(scaleApear, 0.7f).SetEase(Ease.Linear);
            transform.DOLocalRotate(new Vector3(0,0, currentPosX), 0.5f).SetEase(Ease.Linear);
            // Because of SetSpeedBased, the 4 passed as duration is a speed of 4 units per second.
            transform.DOPath(path, duration, PathType.CatmullRom, PathMode.Full3D, 10, null).SetSpeedBased(true).SetEase(_curveFlyOut)
            .OnComplete(()=>{
                flyLoop(2);              
                // This double-gun stream keeps running through flyLoop until flyLand's
                // StopAllCoroutines ends it.
                StartCoroutine(gun1AttackType2());
            });
        }
        void rotateAttack()
        {
            stopMoveAndAttack();
            engineEffect.SetActive(true);
            // Integer Random.Range(3, 7) gives 3 to 6 turns at 1.2 s each. For example, 4 turns
            // spin the body 1440 degrees over 4.8 s.
            int totalCircle = Random.Range(3, 7);
            float timeRotate = 1.2f * totalCircle;
            float maxRotate = 360 * totalCircle;
            Vector3 scaleApear = new Vector3(0.55f, 0.55f, 1f);
            float durationScale = 0.7f;
            Vector3 deltaPos = new Vector3(0, 1.5f, 0);
            Vector3 currentPos = transform.position;
            Vector3 toPos = currentPos + deltaPos;
            transform.DOMove(toPos, durationScale).SetEase(Ease.OutSine);
            // The dense burst of 90 bullets at 0.02 s, the looping flame and the stagger start
            // only once the boss has risen and shrunk.
            transform.DOScale(scaleApear, durationScale).SetEase(Ease.Linear).OnComplete(() => {
                StartCoroutine(gun1AttackType1(90, 0f, 0.02f, 0.5f));
                ActiveFireGunLoop();
                Stagger(1);
            });
            // This tween runs on bodyTransform, so the transform.DOKill in its callback does not
            // cut it short. IERotateToPlayer was already stopped, so nothing else rotates the body
            // meanwhile.
            bodyTransform.DOLocalRotate(new Vector3(0, 0, maxRotate), timeRotate, RotateMode.FastBeyond360).SetEase(_curveRotateAttack).OnComplete(() => {
                // Ends the dense burst, and transform.DOKill ends the Stagger chain. The boss then
                // drops by deltaPos from wherever the stagger left it, not from where it rose.
                StopAllCoroutines();
                StopFireGun();
                transform.DOKill();
                transform.DOMove(transform.position - deltaPos, durationScale).SetEase(Ease.InSine);
                transform.DOScale(defScale, durationScale).SetEase(Ease.Linear).OnComplete(() => {
                    engineEffect.SetActive(false);
                    StartCoroutine(gun1AttackType1(20, 3f, 0.05f, para_Gun1Type1_delayWave));
                    StartCoroutine(gun2Attack());
                    StartCoroutine(gunFireAttack());
                    coroutineBodyRotate = StartCoroutine(IERotateToPlayer(bodyTransform, 2f));
                    maxMove = Random.Range(3, 5);
                    move();
                });
            });
        }
        void ActiveFireGunLoop()
        {
            var _main = fireGun3_v2.main;
            // The flame is set to loop for the spin and has looping switched back off in
            // StopFireGun before it is stopped.
            _main.loop = true;
            fireGun3_v2.Play();
        }
        void StopFireGun()
        {
            var _main = fireGun3_v2.main;
            _main.loop = false;
            fireGun3_v2.Stop();
        }

        void Stagger(float radius)//giật
        {
            Vector3 delta = new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
            Vector3 toPos = transform.position + delta;
            // Each jitter target is clamped to x in [-2, 2] and y in [-3, 3].
            toPos = new Vector3(Mathf.Clamp(toPos.x, -2, 2), Mathf.Clamp(toPos.y, -3, 3), 0);
            // Despite the name, this value is the tween duration, proportional to the distance. A
            // delta of (0.6, 0.8) has length 1 and takes 1.3 s.
            float speedStagger = delta.magnitude * 1.3f;
            transform.DOMove(toPos, speedStagger).SetEase(Ease.InOutSine).OnComplete(() => {
                // Recurses with no end condition; the chain stops only when a DOKill on the
                // transform removes the pending tween.
                Stagger(radius);
            });
        }
        void stopMoveAndAttack()
        {
            StopAllCoroutines();
            fireGun3.Stop();
            _animator.enabled = false;
        }
        /// <summary>
        /// Each call snaps the boss to the side it is on at x = ±7 and crosses to the other side at
        /// 5.5 units per second, with total counting the passes left. After flyOutScreen,
        /// flyLoop(2) makes two crossings, then the third call only places the boss and hands over
        /// to flyLand.
        /// </summary>
        void flyLoop(int total)
        {
            Vector3 posTo = new Vector3();
            
            float speedFlt = 5.5f;
            if (transform.position.x > 0)
            {
                transform.position = new Vector3(7f, Random.Range(0f, 3), 0);
                posTo = new Vector3(-7f, Random.Range(0f, 3), 0);
                // Tilts the boss by ±9 degrees toward the travel direction and resets the body's
                // world rotation left over from aiming.
                transform.localRotation = Quaternion.Euler(0,0,9);
                tr_body.rotation = Quaternion.Euler(0, 0, 0);
               
            }
            else
            {
                transform.position = new Vector3(-7f, Random.Range(0f, 3), 0);
                posTo = new Vector3(7f, Random.Range(0f, 3), 0);
                transform.localRotation = Quaternion.Euler(0, 0, -9);
                tr_body.rotation = Quaternion.Euler(0, 0, 0);
            }
            if(total <= 0)
            {
                flyLand();
            }
            else
            {
                transform.DOMove(posTo, speedFlt).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
                    flyLoop(total - 1);
                });
            }
        }
        void flyLand()
        {
            float delayWait = 0.2f;
            float duration = 2.5f;
            Vector3[] path = new Vector3[2];
            // The landing spot has a random x inside the area and sits 1.5 below the entry height.
            // The first waypoint is offset 1.5 back toward the screen edge and 1.5 up, so the boss
            // curves down into place.
            if (transform.position.x < 0)
            {                               
              path[1] = new Vector3(Random.Range(minArea.x, maxArea.x), transform.position.y - 1.5f, 0);
              path[0] = path[1] + new Vector3(-1.5f, 1.5f, 0);
            }
            else
            {
                path[1] = new Vector3(Random.Range(minArea.x, maxArea.x), transform.position.y - 1.5f, 0);
                path[0] = path[1] + new Vector3(1.5f, 1.5f, 0);
            }
            transform.DOScale(defScale, duration).SetEase(Ease.Linear);
            // Finishes rotating level 0.5 s before the path ends.
            transform.DOLocalRotate(Vector3.zero, duration - 0.5f).SetEase(Ease.Linear);
            transform.DOPath(path, duration, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(_curveFlyLand).OnComplete(() => {
                engineEffect.SetActive(false);
                // Ends the gunAttackType2 stream that ran during flyLoop before the normal guns
                // restart. The 3 s first delay gives the player a gap after landing.
                StopAllCoroutines();        
                StartCoroutine(gun1AttackType1(20, 3f, 0.05f, para_Gun1Type1_delayWave));
                StartCoroutine(gun2Attack());
                StartCoroutine(gunFireAttack());
                coroutineBodyRotate = StartCoroutine(IERotateToPlayer(bodyTransform, 2f));
                maxMove = Random.Range(3, 5);
                move();
            });
        }
        /// <summary>
        /// Turns trMain so its local -y axis faces the player. With the player straight below, v is
        /// (0, 1), atan2 gives 90 and the z angle is 0.
        /// </summary>
        private IEnumerator IERotateToPlayer(Transform trMain, float speedRotate)
        {
            while (true)
            {
                if (PlayerClient.instance != null)
                {
                    Vector3 v = trMain.position - PlayerClient.instance.transform.position;
                    v.Normalize();
                    Vector3 v_ = new Vector3(0, 0, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90);
                    // Lerp with t = speedRotate × deltaTime closes a fixed fraction of the gap
                    // each frame, about 3% at 60 fps with speed 2, so turning slows as it nears
                    // the target.
                    trMain.rotation = Quaternion.Lerp(trMain.rotation, Quaternion.Euler(v_), speedRotate * Time.deltaTime);
                }
                yield return null;
            }
        }

        public override void DecreaHealth(int damageBullet)
        {
            // While isActiveShield is set, hits do no damage at all.
            if (isActiveShield) return;
            health -= damageBullet;
            // The bar update, death check and mark check run only while HideHealthBar is false and
            // isDied is unset. isDied makes every later hit skip them.
            if (HideHealthBar == false && isDied == false)
            {
                if (healthbar.gameObject.activeSelf == false)
                    healthbar.gameObject.SetActive(true);
                // The bar's x scale is the remaining fraction; 700 of 1000 health gives 0.7.
                healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);
                if (health <= 0)
                {
                    healthbar.gameObject.SetActive(false);
                    isDied = true;
                    // This ends every attack and move coroutine before the death sequence starts.
                    // Running DOTween tweens on the boss and its body are killed here as well.
                    StopAllCoroutines();             
                    transform.DOKill();
                    bodyTransform.DOKill();
                    StartCoroutine(delayDestroy());
                }
                checkMarkHealth();
            }
        }
        /// <summary>
        /// Waits one frame after the death hit before spawning effects and gold and adding 500
        /// score. It then ends the level and hides the boss, and disabling the object also stops
        /// its coroutines through OnDisable.
        /// </summary>
        IEnumerator delayDestroy()
        {
            yield return null;
            Instantiate(explosionBoss, transform.position, Quaternion.identity);
            GeneralData.instance.SpawnExplosion("Explosion_Big", transform.position);
            CameraShake.instance.ShakeOnce();
            LevelManager.instance.SpawnGold(transform.position, 0, 15, 25);
            LevelManager.instance.SpawnGold(transform.position, 1, 7, 14);
            LevelManager.instance.SpawnGold(transform.position, 2, 1, 3);
            LevelManager.instance.totalEnemyKilled++;
            EndGameManager.instance.AddScore(500);
            LevelManager.instance.DoneLevel();
            // Sets UsingShield on the player as the level ends.
            PlayerClient.instance.UsingShield = true;
            gameObject.SetActive(false);
        }
        void OnTriggerEnter2D(Collider2D _other)
        {
            // Contact does a fixed 500 damage to the player, or to the support ship through its
            // singleton.
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(500);
            }
            else if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(500);
            }
        }
        void ResetParameter()
        {
            // Difficulty 1 multiplies baseHealth by 1.5 and difficulty 2 doubles it, rounded to an
            // int; 0 and any other value leave it unchanged. For example, 1000 becomes 1500 on
            // difficulty 1.
            switch(StaticVariable.Choose_difficultly)
            {
                case 0:
                break;
                case 1:
                baseHealth = Mathf.RoundToInt(baseHealth * 1.5f);
                break;
                case 2:
                baseHealth = Mathf.RoundToInt(baseHealth * 2f);
                break;
            }
        }
        void checkMarkHealth()
        {
            // Only one mark can pass per hit. If one hit drops 1000-health from 800 to 350, only
            // the 700 mark is taken, and the 400 mark is taken on the next hit.
            if(currentMark < markHealth.Length)
            {
                if(health <= markHealth[currentMark] * StartHealth)
                {                  
                    currentMark += 1;
                    IncreaseDifficultly();
                }
            }
        }
        void IncreaseDifficultly()
        {
            // Marks 1 and 2 each shorten the three gun delays by a fixed step; any other value
            // changes nothing.
            switch (currentMark)
            {
                case 1:
                    para_Gun2_delayWave = 2.9f;
                    para_GunFire_delayWave = 0.9f;
                    para_Gun1Type1_delayWave = 1.9f;
                    break;
                case 2:
                    para_Gun2_delayWave = 2.7f;
                    para_GunFire_delayWave = 0.7f;
                    para_Gun1Type1_delayWave = 1.8f;
                    break;
            }
        }
    }
}
