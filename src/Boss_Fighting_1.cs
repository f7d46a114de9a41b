/*
 * Runs a boss that flies in along an editor path, then wanders between screen quadrants while
 * three endless coroutines fire its guns. The three coroutines pick side-gun pairs, body-gun
 * patterns, or a body or head laser. Each accepted hit lowers health, redraws five stacked
 * health-bar segments, and stores health in a static. It then rescales every fire parameter from
 * the health fraction, rounded to one decimal. At 80, 60, 50, 40 and 20 percent, in that order,
 * firing pauses for a knockback and explosions, items drop, and firing restarts. At zero health
 * everything stops, gold drops, and after an explosion chain the end-game dialog opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Boss_Fighting_1 : HealthManager
{
    public DOTweenPath Appear;

    public AnimationCurve _curveIdle;

    /// <summary>
    /// Half the visible width in world units: orthographic size is half the height, so with size 5
    /// and aspect 0.5625 this is 2.8125. It bounds the wander targets.
    /// </summary>
    private float screenWidth;

    public Animator TakeDamageAnim;

    int hashTakeDamage;

    public GameObject ExplosionBoss;

    public BF_1_Gun1 [] Gun1;
    public BF_1_Gun2 [] Gun2;
    public BF_1_Gun3 [] Gun3;
    public BF_1_BodyGun BodyGun;
    public BF_1_HeadGunLaser HeadGun;

    /// <summary>
    /// Rebuilt by SimulateAllParam after every hit. The fire loops read these fields at each yield,
    /// so a new delay applies from their next wait.
    /// </summary>
    private WaitForSeconds wait4fire;
    private WaitForSeconds wait4LaserBeamActive;

    const float BASE_WAIT_4_FIRE =5f;
    const float BASE_WAIT_4_LASER_BEAM = 8f;

    /// <summary>
    /// Health covered by one bar segment, a fifth of BaseHealth.
    /// </summary>
    float healthEachBar;

    /// <summary>
    /// Children 0–4 of the health bar's first child: segment 1 shows the top fifth of health,
    /// segment 5 the bottom fifth.
    /// </summary>
    private Transform healthBar_tranform_1;
    private Transform healthBar_tranform_2;
    private Transform healthBar_tranform_3;
    private Transform healthBar_tranform_4;
    private Transform healthBar_tranform_5;

    /// <summary>
    /// Count of drop thresholds already triggered, 0 to 5. A threshold in SpawnItems fires only
    /// when this equals its position in the sequence, so drops happen once each and in order.
    /// </summary>
    int MaskSpawnItem ;
    /// <summary>
    /// False during the entry path and after death; DecreaHealth ignores damage while it is false.
    /// </summary>
    bool isHurt ;

    const int RewardId_4th = 4;
    const int RewardId_3th = 3;
    const int RewardId_2nd = 2;
    const int RewardId_1st = 1;
    
    /// <summary>
    /// Renderers of segments 2–5, grey at start. Each turns white once the segment above it
    /// empties.
    /// </summary>
    private SpriteRenderer[] spriteHealthBars ;

    /// <summary>
    /// Both lists hold 0, 1 and 2 and are shuffled each cycle to set the order of the three
    /// attacks.
    /// </summary>
    List<int> listBodyGunId = new List<int>( );
    List<int> listGunId = new List<int>();

    /// <summary>
    /// These defaults equal what SimulateAllParam gives at full health (param 1).
    /// </summary>
    int fireRateBodyGun1 = 5;
    int amountBulletBodyGun1 = 9;

    int fireRateBodyGun2 = 5;
    float delayShotBodyGun2 = 1.5f ;

    float baseDeltaTimeBodyGun3 = 0.1f;

    int fireRateGun1 = 5;

    float durationGun2 = 3f ;

    int fireRateGun3 = 3;

    float BaseHealth = 1000000f;

    void Awake()
    {
        Camera camera = Camera.main;
        screenWidth= camera.orthographicSize * camera.aspect ;
        wait4fire = new WaitForSeconds(BASE_WAIT_4_FIRE );
        wait4LaserBeamActive = new WaitForSeconds(BASE_WAIT_4_LASER_BEAM);
        hashTakeDamage = Animator.StringToHash("TakeDamage") ;
        for (int i = 0; i < 3; i++)
        {
            listBodyGunId .Add (i);
            listGunId .Add (i);
        }

        BaseHealth = RemoteConfigWrapper.GetBaseHealthBossEvent();
        healthEachBar = BaseHealth/5f ;

        // A stored fraction above 1 is reset to 1, and a missing key reads as 1, so the boss never
        // starts above base health. A stored 0.73 with a base of 1,000,000 gives 730,000.
        if (PlayerPrefs.GetFloat("health_boss_event",1) > 1)
        {
            PlayerPrefs.SetFloat("health_boss_event", 1);
        }
        health= Mathf.RoundToInt(BaseHealth *PlayerPrefs.GetFloat("health_boss_event",1)) ;
        // save current boss health
        StaticVariable.CurrentHealthBossEvent = health;
        

        // The five segments must exist as children 0–4 of the health bar's first child.
        healthBar_tranform_1 = healthbar .GetChild(0). GetChild(0);
        healthBar_tranform_2 = healthbar .GetChild(0). GetChild(1);
        healthBar_tranform_3 = healthbar .GetChild(0). GetChild(2);
        healthBar_tranform_4 = healthbar.GetChild(0).GetChild(3);
        healthBar_tranform_5 = healthbar .GetChild(0). GetChild(4);

        spriteHealthBars = new SpriteRenderer[4];
        spriteHealthBars [0] = healthBar_tranform_2.GetComponent<SpriteRenderer>();
        spriteHealthBars [1] = healthBar_tranform_3.GetComponent<SpriteRenderer>();
        spriteHealthBars [2] = healthBar_tranform_4.GetComponent<SpriteRenderer>();
        spriteHealthBars [3] = healthBar_tranform_5.GetComponent<SpriteRenderer>();
        spriteHealthBars [0].color = Color.gray;
        spriteHealthBars [1].color = Color.gray;
        spriteHealthBars [2].color = Color.gray;
        spriteHealthBars [3].color = Color.gray;
        // Segment k is scaled to (health − (5−k)·healthEachBar)/healthEachBar. With health 730,000
        // and 200,000 per bar, segment 3 gets 0.65, segment 4 gets 1.65 and segment 5 gets 2.65.
        healthBar_tranform_1.localScale = new Vector3((health -healthEachBar *4 )/healthEachBar ,1,1);
        healthBar_tranform_2.localScale = new Vector3((health -healthEachBar *3 )/healthEachBar ,1,1);
        healthBar_tranform_3.localScale = new Vector3((health -healthEachBar *2 )/healthEachBar ,1,1);
        healthBar_tranform_4.localScale = new Vector3((health -healthEachBar )/healthEachBar ,1,1);
        healthBar_tranform_5.localScale = new Vector3(health /healthEachBar ,1,1);
        // Health fraction rounded to one decimal, for example 0.73 becomes 0.7. The same rounding
        // is used after each hit.
        float param = (float)Math.Round((float)((float)health / BaseHealth), 1);
        SimulateAllParam(param);
        // Drop thresholds already passed by the stored health count as done.
        int startPercent = Mathf.RoundToInt(param * 100);
        // Each threshold above the starting percent counts as passed. Starting at 70 gives 1, so
        // the next drop is at 60.
        MaskSpawnItem = (startPercent < 80 ? 1 : 0) + (startPercent < 60 ? 1 : 0) + (startPercent < 50 ? 1 : 0) + (startPercent < 40 ? 1 : 0) + (startPercent < 20 ? 1 : 0);
    }

    void Start()
    {
        // Damage stays off until the entry path finishes.
        isHurt = false ;
        LevelManager.instance .listEnemy .Add (transform);
        // Flies the waypoints of the Appear path after a 1-second delay, speed-based, with that
        // path's ease. Attacks start only when the path completes.
        transform.DOPath(Appear.wps.ToArray(), Appear.duration, PathType.Linear, PathMode.Full3D, 10).SetDelay(1).SetSpeedBased().SetEase(Appear.easeCurve).SetSpeedBased().OnComplete((() => {     StartAttack();     }));
    }

    void StartAttack()
    {
        // Enables damage and starts wandering around the point (0, 2.5) at about 0.7 units per
        // second, plus the three independent fire loops.
        isHurt = true;
        MoveRandom(transform, new Vector2(0, 2.5f), 0.7f);
        StartCoroutine(coroutineFire1 ()) ;
        StartCoroutine(coroutineFire2 ()) ;
        StartCoroutine(coroutineFire3 ()) ;
    }

    public override void DecreaHealth(int bullet_damage)
    {
        // Hits are dropped while the boss cannot be hurt or while the player object is inactive.
        if (!isHurt)
            return;
        if (!PlayerClient.instance.gameObject.activeSelf)
            return ;
        health -= bullet_damage;
        // save current boss health
        StaticVariable.CurrentHealthBossEvent = health;
        
        // Each segment is recomputed from current health. When a segment's scale reaches zero or
        // below, the renderer of the segment under it turns white.
        healthBar_tranform_1.localScale = new Vector3((health - healthEachBar * 4) / healthEachBar, 1, 1);
        if (healthBar_tranform_1.localScale.x <= 0)
        {
            if (spriteHealthBars[0].color != Color.white)
                spriteHealthBars [0].color = Color.white;
        }
        healthBar_tranform_2.localScale = new Vector3((health - healthEachBar * 3) / healthEachBar, 1, 1);
        if (healthBar_tranform_2.localScale.x <= 0)
        {
            if (spriteHealthBars[1].color != Color.white)
                spriteHealthBars [1].color = Color.white;
        }
        healthBar_tranform_3.localScale = new Vector3((health - healthEachBar * 2) / healthEachBar, 1, 1);
        if (healthBar_tranform_3.localScale.x <= 0)
        {
            if (spriteHealthBars[2].color != Color.white)
                spriteHealthBars [2].color = Color.white;
        }
        healthBar_tranform_4.localScale = new Vector3((health - healthEachBar) / healthEachBar, 1, 1);
        if (healthBar_tranform_4.localScale.x <= 0)
        {
            if (spriteHealthBars[3].color != Color.white)
                spriteHealthBars [3].color = Color.white;
        }
        healthBar_tranform_5.localScale = new Vector3(health / healthEachBar, 1, 1);
        // The hurt animation restarts only if it is not already playing, so rapid hits do not keep
        // resetting it.
        if (!TakeDamageAnim.GetCurrentAnimatorStateInfo(0).IsName("TakeDamage"))
        {
            TakeDamageAnim.Play(hashTakeDamage, 0, 0);
        }
        // At or below zero, tweens and fire stop and Dead runs. Dead clears isHurt at once, so
        // later hits return early and it cannot start twice.
        if (health > 0)
        {
            float param = (float)Math.Round((float)((float)health / BaseHealth), 1);
            SimulateAllParam(param);
            SpawnItems(param);
        }
        else
        {
            transform.DOKill() ;
            StopFire();
            // Started after StopFire, so StopFire's StopAllCoroutines does not cancel it.
            StartCoroutine(Dead());
        }
    }


    void StopFire()
    {     
        // Coroutines started from this component end here, including gun coroutines launched in
        // GetRandomGun and any SpawnExplosion in progress. The per-gun calls cover what each gun
        // runs itself.
        StopAllCoroutines(); 
        BodyGun.StopFire();
        HeadGun.StopFire();
        // Only indices 0 and 1 of each gun array are used here and in GetRandomGun, so each array
        // needs at least two entries.
        for (int i = 0; i < 2; i++)
        {
            Gun1 [i].StopAllCoroutines() ;
            Gun2 [i].StopFire();
            Gun3 [i].StopAllCoroutines();
        }
    }


    void SpawnItems(float param)
    {
        // Param has one decimal, so this is a multiple of 10, and a case fires only while health
        // rounds to exactly that percent. Each case stops wandering and fire and plays
        // SpawnExplosion, which restarts fire. 80 and 60 drop two upgrades plus a random drop, 50
        // drops one upgrade plus one, and 40 and 20 drop two random drops.
        switch (Mathf .RoundToInt(param*100))
        {
            case 80 :
                if (MaskSpawnItem == 0)
                {      
                    MaskSpawnItem ++;
                    transform.DOKill() ;
                    StopFire();
                    StartCoroutine(SpawnExplosion());
                    GeneralData.instance.SpawnItems(new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), ItemManager.ItemType.upgrade );
                    GeneralData.instance.SpawnItems(new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), ItemManager.ItemType.upgrade );
                    SpawnRandomItem();
                }
                break ;
            case 60 :
                if (MaskSpawnItem == 1)
                {      
                    MaskSpawnItem ++;
                    transform.DOKill() ;
                    StopFire();
                    StartCoroutine(SpawnExplosion());
                    GeneralData.instance.SpawnItems(new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), ItemManager.ItemType.upgrade );
                    GeneralData.instance.SpawnItems(new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), ItemManager.ItemType.upgrade );
                    SpawnRandomItem();
                }
                break ;
            case 50 :
                if (MaskSpawnItem == 2)
                {      
                    MaskSpawnItem ++;
                    transform.DOKill() ;
                    StopFire();
                    StartCoroutine(SpawnExplosion());
                    GeneralData.instance.SpawnItems(new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), ItemManager.ItemType.upgrade );
                    SpawnRandomItem();
                }
                break ;
            case 40 :
                if (MaskSpawnItem == 3)
                {      
                    MaskSpawnItem ++;
                    transform.DOKill() ;
                    StopFire();
                    StartCoroutine(SpawnExplosion());
                    SpawnRandomItem();
                    SpawnRandomItem();
                }
                break ;             
            case 20 :
                if (MaskSpawnItem == 4)
                {      
                    MaskSpawnItem ++;
                    transform.DOKill() ;
                    StopFire();
                    StartCoroutine(SpawnExplosion());
                    SpawnRandomItem();
                    SpawnRandomItem();
                }
                break ;   
            default:
                break;
        }
    }

    void SpawnRandomItem()
    {
        // The integer overload excludes the maximum, so this is 1 to 6, each equally likely.
        int index_Item = Random.Range(1, 7);
        // Gold is spawned at the boss position on every random drop, before the item itself.
        GeneralData.instance.SpawnGolds(transform.position, 0, 6, 10);
        GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
        GeneralData.instance.SpawnGolds(transform.position, 2, 4, 8);
        switch (index_Item)
        {
            case 1:
                SimplePool.Spawn (GeneralData.instance .ListItemPrefabs[9], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
            case 2:
                // Cases 2 and 3 pick a prefab index from the possible-ship lists, so those lists
                // must be non-empty.
                SimplePool.Spawn(GeneralData.instance .ListItemPrefabs [GeneralData.instance .MainShipPossible [Random.Range(0 , GeneralData.instance.MainShipPossible .Count)]] , new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
            case 3:
                SimplePool.Spawn(GeneralData.instance .ListItemPrefabs [GeneralData.instance .TinyShipPossible [Random.Range(0 , GeneralData.instance.TinyShipPossible .Count)]] , new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
            case 4:
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
            case 5:
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
            case 6:
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
                break;
           
        }
      
    }

    IEnumerator SpawnExplosion()
    {
        // Three explosions 0.2 s apart, a knockback, then 1.5 s before firing resumes, about 1.9 s
        // of silence in all.
        CameraShake.instance.Shake(1.5f,0.35f ,0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds (0.2f );
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds (0.2f );
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        RotateEffectExplosion(10f, 1);

        yield return new WaitForSeconds (1.5f );
         
        StartCoroutine(coroutineFire1 ()) ;
        StartCoroutine(coroutineFire2 ()) ;
        StartCoroutine(coroutineFire3 ()) ;
    }

    public void RotateEffectExplosion(float AngleRotateEffect, float DistanceEffect)
    {
        // Pushes the boss toward the screen center and tilts it away. At x = −2 with distance 1,
        // it moves to −1, and the completion callback subtracts the offset from the new position,
        // sending it back to −2.
        if (transform.position.x < 0)
        {
            transform.DOMove(transform.position + new Vector3(DistanceEffect, 0, 0), 0.7f).SetEase(Ease .OutSine ).OnComplete((() => {     RotateEffectBack(transform.position - new Vector3(DistanceEffect, 0, 0));
                }));
            transform.DORotate(new Vector3(0, 0, -(AngleRotateEffect)), 0.7f).SetEase(Ease .OutSine  );
        }
        else
        {
            transform.DOMove(transform.position + new Vector3(-DistanceEffect, 0, 0), 0.7f).SetEase(Ease .OutSine ).OnComplete((() => {     RotateEffectBack(transform.position - new Vector3(-DistanceEffect, 0, 0)); }));
            transform.DORotate(new Vector3(0, 0, AngleRotateEffect), 0.7f).SetEase(Ease .OutSine );
        }
        
    }

    void RotateEffectBack(Vector3 backPos)
    {
        // Kills the push tweens before easing rotation and position back over 1 s. Wandering
        // resumes through Continute when the move back completes.
        transform.DOKill() ;
        transform.DORotate(new Vector3(0, 0, 0), 1).SetEase(Ease .InOutSine  );
        transform.DOMove(backPos, 1).SetEase( Ease .InOutSine ).OnComplete(Continute );
    }

    void Continute()
    {
        MoveRandom(transform, new Vector2(0, 2.5f), 0.7f);
    }

    IEnumerator DieExplosion()
    {
        // Eight explosions 0.3 s apart, 2.4 s in all, then the pooled boss explosion.
        CameraShake.instance.Shake(3.5f,0.4f ,0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0));
        yield return new WaitForSeconds(0.3f);
        
        SimplePool.Spawn(ExplosionBoss, transform.position, Quaternion.identity);
    }

    IEnumerator Dead()
    {
        isHurt = false;
        // The player is shielded and the boss leaves the enemy list before the explosion sequence.
        PlayerClient.instance .UsingShield = true;
        LevelManager.instance .listEnemy .Remove (transform);
        EndGameManager.instance.StopSlowMotion();
        
        GeneralData.instance.SpawnGolds(transform.position, 0, 8, 12);
        GeneralData.instance.SpawnGolds(transform.position, 1, 6, 10);
        GeneralData.instance.SpawnGolds(transform.position, 2, 5, 9);

        // Waits for the whole explosion chain, then 1.5 s more, so the dialog opens about 3.9 s
        // after death.
        yield return DieExplosion();
        yield return new WaitForSeconds(1.5f);
        EndGameManager.instance.ShowDialogEndGame();
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Param 1 gives the base values, and lower health shortens waits and raises rates. At param
    /// 0.4: fire wait 3.5 s, laser wait 6.8 s, body gun 1 rate 7 with 11 bullets, body gun 2 rate 8
    /// with 0.6 s delay, body gun 3 step 0.04, gun 1 rate 11, gun 3 rate 5, gun 2 duration 4.8 s.
    /// </summary>
    private void SimulateAllParam(float param)
    {
        wait4fire = new WaitForSeconds(BASE_WAIT_4_FIRE - 2.5f * (1 - param));
        wait4LaserBeamActive = new WaitForSeconds(BASE_WAIT_4_LASER_BEAM - 2.0f * (1 - param));

        fireRateBodyGun1 = 5 + Mathf.RoundToInt(3 * (1 - param));
        amountBulletBodyGun1 = 9 + Mathf.RoundToInt(3 * (1 - param));

        fireRateBodyGun2 = 5 + Mathf.RoundToInt(5 * (1 - param));
        // The clamps keep the delay at 0.5 s or more and the step at 0.03 or more as health nears
        // zero.
        delayShotBodyGun2 = Mathf.Clamp(1.5f * param, 0.5f, 1.5f);

        baseDeltaTimeBodyGun3 = Mathf.Clamp(0.1f * param, 0.03f, 1f);

        fireRateGun1 = 5 + Mathf.RoundToInt(10 * (1 - param));

        fireRateGun3 = 3 + Mathf.RoundToInt(3 * (1 - param));

        durationGun2 = 3f + 3f * (1 - param);

    }

    /// <summary>
    /// Endless loop: a new random order of the three side-gun types each cycle, with the current
    /// fire wait after each.
    /// </summary>
    IEnumerator coroutineFire1()
    {
        while (true)
        {
            Shuffle(listGunId);

            yield return GetRandomGun(listGunId [0]);
            yield return wait4fire;
            
            yield return GetRandomGun(listGunId [1]);
            yield return wait4fire;
            
            yield return GetRandomGun(listGunId [2]);
            yield return wait4fire;
        }
    }

    IEnumerator coroutineFire2()
    {
        while (true)
        {
            // A fixed 2.5 s lead before each cycle of body-gun patterns.
            yield return new WaitForSeconds(2.5f);
            Shuffle(listBodyGunId);
            yield return GetRandomBodyGun(listBodyGunId [0]);
            yield return wait4fire;
            yield return GetRandomBodyGun(listBodyGunId [1]);
            yield return wait4fire;
            yield return GetRandomBodyGun(listBodyGunId [2]);
            yield return wait4fire;
        }
    }

    IEnumerator coroutineFire3()
    {
        while (true)
        {
            yield return wait4LaserBeamActive;
            // Range 0–99, so below 50 chooses the body laser half the time. The loop waits until
            // the chosen laser finishes before the next laser wait.
            if (Random.Range(0, 100) < 50)
            {
                yield return BodyGun.coroutineLaser_Fire();
            }
            else
            {
                yield return HeadGun.coroutineLaser_Fire();
            }
        }
    }

    /// <summary>
    /// The second gun of a pair runs as its own coroutine, and the step waits only on the first.
    /// Gun 2 takes a duration, the others take a rate.
    /// </summary>
    IEnumerator GetRandomGun(int value)
    {
        switch (value)
        {
            case 0:
                StartCoroutine(Gun1[1].coroutineFire(fireRateGun1));
                yield return Gun1[0].coroutineFire(fireRateGun1);

                break;
            case 1:
                StartCoroutine(Gun2[1].coroutineFire(durationGun2));
                yield return Gun2[0].coroutineFire(durationGun2);

                break;
            case 2:
                StartCoroutine(Gun3[1].coroutineFire(fireRateGun3));
                yield return Gun3[0].coroutineFire(fireRateGun3);

                break;
        }
    }

    IEnumerator GetRandomBodyGun(int value)
    {
        switch (value)
        {
            case 0:
                yield return BodyGun.coroutineFire_1(fireRateBodyGun1, amountBulletBodyGun1);
                break;

            case 1:
                yield return BodyGun.coroutineFire_2(fireRateBodyGun2, delayShotBodyGun2);
                break;
            case 2:
                yield return BodyGun.coroutineFire_3(baseDeltaTimeBodyGun3);
                break;
        }
    }

    void Shuffle(List<int> list)
    {
        // Swaps each slot with a random slot at or after it; the exclusive maximum keeps the index
        // in range. Every order is equally likely.
        for (int i = 0; i < list.Count; i++)
        {
            var temp = list[i] ;
            var randomIndex = Random.Range(i, list .Count );
            list [i] = list[randomIndex ];
            list [randomIndex ]= temp ;
        }
    }

    void MoveRandom(Transform _thistransform, Vector2 centerPoint, float speedRandom)
    {
        // Collects the three quadrants other than the current one. From (1, 3) around (0, 2.5),
        // the boss is in quadrant 1, so the target is quadrant 2, 3 or 4.
        List<int> temp = new List<int>();
        for (int i = 1; i < 5; i++)
        {
            if (i != CheckCurrentPosition(_thistransform.position, centerPoint))
            {
                temp.Add(i);
            }
        }
        // Speed-based, at 0.5 to 0.9 units per second for the default 0.7. Each completed move
        // starts the next, so wandering continues until the tweens are killed.
        _thistransform.DOMove(GetRandomPosInRange(temp[Random.Range(0, temp.Count)], centerPoint), Random.Range((float)(speedRandom - 0.2f), (float)(speedRandom + 0.2f))).SetSpeedBased().SetEase(_curveIdle).OnComplete((() => {       MoveRandom(_thistransform, centerPoint, speedRandom); }));
    }

    int CheckCurrentPosition(Vector3 currentPos, Vector2 centerPoint)
    {
        // Quadrants: 1 upper right, 2 lower right, 3 upper left, 4 lower left. A point exactly on
        // a center line counts as left or lower.
        if (currentPos.x > centerPoint.x)
        {
            if (currentPos.y > centerPoint.y)
            { 
          
                return 1;
            }
            else
            {
                
                return 2;
            }
        }
        else
        {
            if (currentPos.y > centerPoint.y)
            {
              
                return 3;
            }
            else
            {
              
                return 4;
            }
        }
    }

    Vector3 GetRandomPosInRange(int currentPart, Vector2 centerPoint)
    {
        // Boxes keep 0.5 from the center's x and 1.5 from the screen edge, and lie within 1 unit
        // above or below the center. With half-width 2.8125 and center (0, 2.5), quadrant 1 has x
        // from 0.5 to 1.3125 and y from 2.5 to 3.5.
        switch (currentPart)
        {
            case 1:
                return new Vector3(Random.Range(0.5f + centerPoint.x, screenWidth - 1.5f), Random.Range(centerPoint.y, centerPoint.y + 1), 0);
            case 2:
                return new Vector3(Random.Range(0.5f + centerPoint.x, screenWidth - 1.5f), Random.Range(centerPoint.y - 1, centerPoint.y), 0);
            case 3:
                return new Vector3(Random.Range(-screenWidth + 1.5f, -0.5f + centerPoint.x), Random.Range(centerPoint.y, centerPoint.y + 1), 0);
            case 4:
                return new Vector3(Random.Range(-screenWidth + 1.5f, -0.5f + centerPoint.x), Random.Range(centerPoint.y - 1, centerPoint.y), 0);
        }
        // MoveRandom only passes 1 to 4, so it never receives this value.
        return Vector3.zero;
    }
}
