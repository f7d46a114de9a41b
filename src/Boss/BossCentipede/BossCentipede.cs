/*
 * Drives a segmented boss made of a head, a row of body segments and a tail. After a 2.5-second
 * warning, all segments slide along one randomly chosen path, and a new random path starts when
 * the tail finishes. Two endless coroutines run side by side: one fires the head's first four
 * particle systems, the other picks body gun patterns of bullets and lasers. Awake scales the
 * health budget, collects segments and guns, subscribes to each gun's break delegate and hands
 * every gun its share of health. Gun breaks feed a two-stage counter: breaking all body guns
 * enables the head collider, and breaking the head runs the explosion, reward and level-end
 * sequence.
 */
using System.Collections;
using System.Linq;
using VELDANIA.Common.Utils;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;


namespace Boss.BossCentipede
{    
    public class BossCentipede : MonoBehaviour
    {
        //Head
        public DOTweenPath[] orbit;
        /// <summary>
        /// Roots of the chain: the head comes first in segmentsPoint, each direct child of tr_body
        /// is one body segment, and the tail comes last.
        /// </summary>
        public Transform tr_head, tr_body, tr_tail;
        /// <summary>
        /// Built in GetAllComponent. Index 0 is the head and the last index is the tail, matching
        /// defLocalPosSegmentPoint index for index.
        /// </summary>
        private List<Transform> segmentsPoint;
        private List<Vector3> defLocalPosSegmentPoint;
        public ParticleSystem[] fireHead;
        /// <summary>
        /// Contact damage dealt when a trigger hit meets the player or the support ship.
        /// </summary>
        int damageTrigger=500;
        /// <summary>
        /// Inspector value that ResetParameter overwrites in endless and arena modes and multiplies
        /// by difficulty otherwise; each gun then receives its percentBaseHealth of the result.
        /// </summary>
        public int baseHealthBoss;
        GunChildBossCentipede headGunBoss;
        //Body
        private List<GunChildBossCentipede> bodyGunsLeft=new List<GunChildBossCentipede>();
        private List<GunChildBossCentipede> bodyGunsRight=new List<GunChildBossCentipede>();
        public GameObject bulletBodyPrefab;
        
        /// <summary>
        /// Path speed in units per second, because the tweens are speed based. Each broken gun adds
        /// deltaIncreaseSpeed, and the new value only reaches tweens started by the next
        /// moveEntity; for example, 2.7 becomes 3.2 after five breaks.
        /// </summary>
        float baseSpeedMove = 2.7f;
        float deltaIncreaseSpeed = 0.1f;
        /// <summary>
        /// Guns left to break per stage: index 0 counts all body guns on both sides, and index 1
        /// counts the single head gun.
        /// </summary>
        private int[] totalGunState=new int[2];
        /// <summary>
        /// Index into totalGunState for the stage in progress; at 2 the switch in reportBreakGun
        /// matches no case.
        /// </summary>
        private int currentState = 0;
        /// <summary>
        /// A value of 1 selects body patterns 1 to 5; reportBreakGun switches it to 2, which
        /// selects patterns 5 to 9, the ones that include lasers.
        /// </summary>
        int stateAttack=1;
        public GameObject warningBoss;
        public GameObject connectBoss;

        public delegate void DelegateSetHealth(int baseHealth);

        /// <summary>
        /// Multicast of every gun's setHealthgun, so one invoke gives all guns their health from
        /// the same base.
        /// </summary>
        DelegateSetHealth delegateSetHealth;

        /// <summary>
        /// ResetParameter must run first so that the scaled baseHealthBoss is what GetAllComponent
        /// passes to the guns.
        /// </summary>
        private void Awake()
        {
            ResetParameter();
            GetAllComponent();
        }

        private void Start()
        {
            StartCoroutine(ActiveBoss());
        }

        /// <summary>
        /// Keeps the boss idle for 2.5 seconds after showing the warning object, then places it on
        /// a random orbit and starts both attack loops.
        /// </summary>
        private IEnumerator ActiveBoss()
        {
            warningBoss.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            moveEntity(orbit[Random.Range(0, orbit.Length)]);
            StartCoroutine(corouHeadAttack());
            StartCoroutine(corouBodyAttack());
        }

        #region CENTIPEDE BOSS METHOD

        /// <summary>
        /// Builds the segment list and the default local positions used by resetSegmentPoint. Also
        /// builds the left and right gun lists, whose order (first body child first) sets the
        /// top-to-bottom firing order.
        /// </summary>
        void GetAllComponent()
        {
            segmentsPoint = new List<Transform>();
            defLocalPosSegmentPoint = new List<Vector3>();
            segmentsPoint.Add(tr_head);
            for (int a = 0; a < tr_body.childCount; a++)
            {
                segmentsPoint.Add(tr_body.GetChild(a));
                // Each body child must contain descendants named gunLeft and gunRight that carry a
                // GunChildBossCentipede.
                bodyGunsLeft.Add(tr_body.GetChild(a).GetTransformRecursive(("gunLeft")).GetComponent<GunChildBossCentipede>());
                bodyGunsRight.Add(tr_body.GetChild(a).GetTransformRecursive(("gunRight")).GetComponent<GunChildBossCentipede>());
            }

            segmentsPoint.Add(tr_tail);
            headGunBoss=tr_head.GetComponent<GunChildBossCentipede>();
            // Default local positions are captured once so that every new orbit starts with the
            // segments at their original spacing.
            for (int b = 0; b < segmentsPoint.Count; b++)
            {
                defLocalPosSegmentPoint.Add(segmentsPoint[b].localPosition);
            }

            for (int i = 0; i < bodyGunsLeft.Count; i++)
            {
                bodyGunsLeft[i].delegateGunBreak += reportBreakGun;
                delegateSetHealth += bodyGunsLeft[i].setHealthgun;
            }
            
            for (int i = 0; i < bodyGunsRight.Count; i++)
            {
                bodyGunsRight[i].delegateGunBreak += reportBreakGun;
                delegateSetHealth += bodyGunsRight[i].setHealthgun;
            }
            headGunBoss.delegateGunBreak += reportBreakGun;
            delegateSetHealth += headGunBoss.setHealthgun;
            
            // Stage counters: for example, 10 body segments give 20 body guns in stage 0, and the
            // head alone makes up stage 1.
            totalGunState[0]=bodyGunsLeft.Count+bodyGunsRight.Count;
            totalGunState[1] = 1;
            
            // Health is handed out only after every gun is subscribed. With baseHealthBoss 10000
            // and a gun percentBaseHealth of 0.05, that gun gets 500.
            delegateSetHealth.Invoke(baseHealthBoss);
        }

        /// <summary>
        /// Tweens one segment through the orbit's waypoints using the orbit's path settings, turned
        /// to face along the path. Each segment starts from its own offset and moves at the same
        /// speed, so the segments trail one another down the path.
        /// </summary>
        void moveTransformToOrbit(Transform _transform, DOTweenPath _Orbit)
        {
            _transform.DOPath(_Orbit.wps.ToArray(), baseSpeedMove, _Orbit.pathType,PathMode.TopDown2D,_Orbit.pathResolution).SetOptions( _Orbit.isClosedPath).
            SetDelay(_Orbit.delay).SetLoops(_Orbit.loops, _Orbit.loopType).
            SetSpeedBased(true).SetLookAt(0f,new Vector3(0,0,1),Vector3.left).SetEase(_Orbit.easeCurve).OnComplete(() =>
            {
                // Only the tail restarts the cycle, so the whole body finishes the path before
                // jumping to a new random orbit.
                if (_transform.Equals(tr_tail))
                {
                    moveEntity(orbit[Random.Range(0, orbit.Length)]);
                }
            });
        }

        private void stopAllFireHead()
        {
            for (int i = 0; i < fireHead.Length; i++)
            {
                fireHead[i].Stop();
            }
        }
        
        /// <summary>
        /// Moves the whole chain to the start of a new orbit and starts a tween for every segment.
        /// </summary>
        void moveEntity(DOTweenPath _orbit)
        {
            fireHead[0].transform.parent.gameObject.SetActive(false);
            resetSegmentPoint();
            // The root is placed on the first waypoint and turned toward the second, with 90
            // degrees added to the helper's angle, so the chain starts lined up with the first
            // leg. The orbit therefore needs at least two waypoints.
            transform.position = _orbit.wps[0];
            transform.rotation=Quaternion.Euler(0,0,StaticFuntion.GetAngle2Vector(_orbit.wps[0], _orbit.wps[1])+90);
            for (int i = 0; i < segmentsPoint.Count; i++)
            {
                moveTransformToOrbit(segmentsPoint[i], _orbit);
            }
            fireHead[0].transform.parent.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Restores each segment to its captured local offset, undoing the positions left by the
        /// previous path.
        /// </summary>
        private void resetSegmentPoint()
        {
            for (int i = 0; i < segmentsPoint.Count; i++)
            {
                segmentsPoint[i].localPosition = defLocalPosSegmentPoint[i];
            }
        }
        #endregion


        #region HEAD ATTACK

        /// <summary>
        /// Plays one flame emitter for timeActive seconds, and plays the fire sound on the head for
        /// the same time.
        /// </summary>
        void ActiceParticleInTime(ParticleSystem _particle,float timeActive)
        {
            AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, timeActive, segmentsPoint[0].gameObject);
            var particleMain = _particle.main;
            // The duration is written into the main module before Play so that the burst length
            // follows the argument.
            particleMain.duration = timeActive;
            _particle.Play();
        }

        /// <summary>
        /// Endless head loop that chooses between two flame patterns at random. Each pass takes 3
        /// seconds for case 0 or 2 seconds for case 1 before the next choice.
        /// </summary>
        IEnumerator corouHeadAttack()
        {
            int rdTypeAttack=0;

            while (true)
            {
                // The integer overload excludes the maximum, so this yields 0 or 1.
                rdTypeAttack = Random.Range(0, 2);

                switch (rdTypeAttack)
                {
                    // Staggered pattern: emitters 0 and 1 fire first, then 2 and 3 one second
                    // later.
                    case 0:
                        ActiceParticleInTime(fireHead[0],1f);
                        ActiceParticleInTime(fireHead[1],1f);
                        yield return new WaitForSeconds(1f);
                        ActiceParticleInTime(fireHead[2],1f);
                        ActiceParticleInTime(fireHead[3],1f);
                        yield return new WaitForSeconds(2f);
                        break;
                    
                    case 1:
                        ActiceParticleInTime(fireHead[0],1f);
                        ActiceParticleInTime(fireHead[1],1f);
                        ActiceParticleInTime(fireHead[2],1f);
                        ActiceParticleInTime(fireHead[3],1f);
                        yield return new WaitForSeconds(2f);
                        break;
                }
            }
        }
        #endregion
        
        #region BODY ATTACK

        /// <summary>
        /// Endless body loop. Each pass starts one pattern's coroutines in parallel, then waits a
        /// fixed time that sets the pace. The started coroutines keep running past that wait, so
        /// patterns can overlap.
        /// </summary>
        IEnumerator corouBodyAttack()
        {
            int rdTypeAttack=0;
            
            while (true)
            {
                // The upper bound is excluded: values run 1 to 5 while stateAttack is 1 and 5 to 9
                // once it is 2, so pattern 5 belongs to both sets.
                rdTypeAttack = Random.Range(1, 6);

                if (stateAttack == 2)
                {
                    rdTypeAttack=Random.Range(5, 10);
                }
                    
                switch (rdTypeAttack)
                {
                    case 1:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0,true));
                        yield return new WaitForSeconds(2f);
                        break;
                    
                    case 2:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0,false));
                        yield return new WaitForSeconds(2f);
                        break;
                    
                    // Both sides fire twice with timeAttack 0, the second volley 0.5 seconds after
                    // the first, and the loop waits only 1 second.
                    case 3:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,0,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,0,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,0,0.5f,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,0,0.5f,true));
                        yield return new WaitForSeconds(1f);
                        break;
                    
                    // Three sweeps down the left guns start 0.3 seconds apart and each lasts 1
                    // second, so the pattern ends at about 1.6 seconds, inside the 2-second wait.
                    case 4:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0.3f,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0.6f,true));
                        yield return new WaitForSeconds(2f);
                        break;
                    
                    case 5:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0.3f,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0.6f,true));
                        yield return new WaitForSeconds(2f);
                        break;
                    
                    // From here on, laser sweeps join the bullets. Lasers use a skip of 1, so only
                    // every other gun fires.
                    case 6:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsLeft,1,0.3f,true));
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsRight,1,0,1));
                        yield return new WaitForSeconds(2.5f);
                        break;
                    
                    case 7:
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsLeft,1,0.5f,1));
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsRight,1,0.5f,1));
                        yield return new WaitForSeconds(2.5f);
                        break;
                    
                    case 8:
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsLeft,1,0,1));
                        // The right-side lasers all start together after a 1-second delay, because
                        // timeAttack 0 leaves no timed gap between guns, while the left side
                        // sweeps from the start.
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsRight,0,1,1));
                        yield return new WaitForSeconds(2.5f);
                        break;
                    
                    case 9:
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0,true));
                        StartCoroutine(corouTineBodySpawnBullet(bodyGunsRight,1,0.3f,true));
                        StartCoroutine(corouTineBodyActiveLaser(bodyGunsLeft,0,0.5f,1));
                        yield return new WaitForSeconds(2.5f);
                        break;
                }
            }
        }

        
        /// <summary>
        /// Fires one bullet from each gun, in list order or reversed, after an initial timeDelay,
        /// spreading timeAttack evenly across the list.
        /// </summary>
        IEnumerator corouTineBodySpawnBullet(List<GunChildBossCentipede> listguns, float timeAttack,float timeDelay,bool isSpawnTopToBottom)
        {
            yield return new WaitForSeconds(timeDelay);
            // The empty-list check guards the division on the next line.
            if(listguns.Count<=0)yield break;
            // Gap between guns: for example, timeAttack 1 with 10 guns gives 0.1 seconds. Broken
            // guns return without firing but still take their time slot.
            float timedelay = timeAttack / listguns.Count;

            if (isSpawnTopToBottom)
            {
                for (int i = 0; i < listguns.Count; i++)
                {
                    listguns[i].SpawnBulletGunBody(bulletBodyPrefab);
                    yield return new WaitForSeconds(timedelay);
                }
            }
            else
            {
                for (int i = listguns.Count - 1; i >= 0; i--)
                {
                    listguns[i].SpawnBulletGunBody(bulletBodyPrefab);
                    yield return new WaitForSeconds(timedelay);
                }
            }
        }
        /// <summary>
        /// Fires lasers on every (totalGunSkip + 1)th gun, starting at index 0.
        /// </summary>
        IEnumerator corouTineBodyActiveLaser(List<GunChildBossCentipede> listguns, float timeAttack,float timeDelay,int totalGunSkip)
        {
            yield return new WaitForSeconds(timeDelay);
            if(listguns.Count<=0)yield break;
            // The gap divides by the full list length, not by the number of lasers fired. With 10
            // guns, timeAttack 1 and skip 1, indices 0, 2, 4, 6 and 8 fire at 0.1-second steps,
            // the last one 0.4 seconds in.
            float timedelay = timeAttack / listguns.Count;
            for (int i = 0; i < listguns.Count; i+=totalGunSkip+1)
            {
                listguns[i].laserGunActive(0.5f,1f);
                yield return new WaitForSeconds(timedelay);
            }
        }
        #endregion
        
        #region REPORT METHOD

        /// <summary>
        /// Reached through each gun's break delegate. It counts breaks against the current stage
        /// and advances the stage when the count reaches zero.
        /// </summary>
        void reportBreakGun(GunChildBossCentipede _gunchildBoss)
        {
            
            // Every break, body or head, speeds up the orbits started afterwards.
            baseSpeedMove += deltaIncreaseSpeed;
            switch (currentState)
            {
                case 0:
                    totalGunState[currentState]--;
                    if (totalGunState[currentState] == 0)
                    {
                        // Every body gun is broken: the boss moves to the head stage and the head
                        // becomes hittable.
                        currentState++;
                        if (bodyGunsLeft.Contains(_gunchildBoss))
                        {
                            bodyGunsLeft.Remove(_gunchildBoss);
                        }
                        
                        if (bodyGunsRight.Contains(_gunchildBoss))
                        {
                            bodyGunsRight.Remove(_gunchildBoss);
                        }
                        ActiveHead();
                    }

                    // When nine body guns remain, the second boss held by the multi-boss manager
                    // is activated, if that manager exists.
                    if (totalGunState[currentState] == 9)
                    {
                        if (MultilBossManager.instance != null)
                        {
                            MultilBossManager.instance.AllBoss[1].SetActive(true);
                        }
                        
                    }

                    // When fifteen body guns remain, the body attacks switch to the set that
                    // includes lasers.
                    if (totalGunState[currentState] == 15)
                    {
                        stateAttack = 2;
                    }
                    
                    break;
                
                // The head gun's break ends stage 1 and starts the destroy sequence.
                case 1:
                    totalGunState[currentState]--;
                    if (totalGunState[currentState] == 0)
                    {
                        currentState++;
                        StartCoroutine(coroutineDestroyBoss());
                    }

                    break;
            }
            
        }
        
        /// <summary>
        /// Turns on the head gun's 2D collider once the body stage is over.
        /// </summary>
        void ActiveHead()
        {
            headGunBoss.GetComponent<Collider2D>().enabled = true;
        }
        
        /// <summary>
        /// Stops all path tweens so the segments hold still. It then explodes, pays out gold and
        /// hides each segment from head to tail, 0.15 seconds apart. Finally it credits the kill
        /// and the score and reports the end of the fight.
        /// </summary>
        IEnumerator coroutineDestroyBoss()
        {
            // The player's UsingShield flag is set only on a level without a multi-boss manager
            // and outside endless mode.
            if (MultilBossManager.instance == null && StaticVariable.playmode != PlayMode.ENDLESS)
            {
                PlayerClient.instance.UsingShield = true;
            }
            for (int i = 0; i < segmentsPoint.Count; i++)
            {
                segmentsPoint[i].DOKill();
            }
            
            for (int i = 0; i < segmentsPoint.Count; i++)
            {
                GeneralData.instance.SpawnExplosion("Explosion_Medium", segmentsPoint[i].position);
                CameraShake.instance.Shake(0.4f, 0.3f, 0.2f);
                LevelManager.instance.SpawnGold(segmentsPoint[i].position, 0, 11, 25);
                LevelManager.instance.SpawnGold(segmentsPoint[i].position, 1, 5, 11);
                LevelManager.instance.SpawnGold(segmentsPoint[i].position, 2, 1, 3);
                
                segmentsPoint[i].gameObject.SetActive(false);
                // For example, 12 segments take 1.8 seconds to clear.
                yield return new WaitForSeconds(0.15f);
            }
            
            LevelManager.instance.totalEnemyKilled++;
            
            EndGameManager.instance.AddScore(500);
            // Endless mode hands control to the level manager and stops. Otherwise the multi-boss
            // manager is told of the death if it exists; if not, the level is finished.
            if (StaticVariable.playmode == PlayMode.ENDLESS)
            {
                LevelManager.instance.BossEndLessDied();
                yield break;
            }
            
            else 
            {
                if (MultilBossManager.instance!=null)
                {
                    MultilBossManager.instance.reportBossDied();
                }
                else LevelManager.instance.DoneLevel();
            }
            yield return null;
        }
        #endregion

        /// <summary>
        /// Contact damage from the root's own trigger, chosen by comparing the other collider's tag
        /// string.
        /// </summary>
        void OnTriggerEnter2D(Collider2D _other)
        {
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(damageTrigger);
            }

            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(damageTrigger);
            }
        }

        #region SET BALANCING BOSS DIFFICULTLY

        /// <summary>
        /// Sets baseHealthBoss before the guns receive their health. Endless mode scales with the
        /// time since the level started, arena uses a fixed value, and other modes multiply the
        /// inspector value by difficulty.
        /// </summary>
        private void ResetParameter()
        {
            if (StaticVariable.playmode == PlayMode.ENDLESS)
            {
                // For example, 100 seconds in gives 900 × (1 + 3) = 3600, and times 21 gives
                // 75600.
                float multilpier_baseHealth = 900 * (1 + 0.03f * (Time.time - LevelManager.instance.timestartLevel));
                baseHealthBoss = Mathf.RoundToInt(multilpier_baseHealth * 21);
                return;
            }
            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                baseHealthBoss = Mathf.RoundToInt(350000);
                return;
            }
            // Difficulty 1 multiplies by 1.5, so 10000 becomes 15000, and difficulty 2 doubles it.
            // Difficulty 0, or any other value, keeps the inspector value.
            switch (StaticVariable.Choose_difficultly)
            {
                //easy
                case 0:
                    break;
                //medium
                case 1:
                    baseHealthBoss = Mathf.RoundToInt(1.5f * baseHealthBoss);
                    break;
                //hard
                case 2:
                    baseHealthBoss = Mathf.RoundToInt(2f * baseHealthBoss);
                    break;
            }
        }

        #endregion
    }
}
