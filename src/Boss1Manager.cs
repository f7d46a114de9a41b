/*
 * Drives a two-phase boss: after an entry move it loops random quadrant-to-quadrant movement while
 * coroutines fire timed bursts from mini guns, wing guns and wave guns, with burst sizes and
 * delays chosen in Awake from StaticVariable.Choose_difficultly. Other objects report broken guns
 * through the public methods, and two counters react to those reports. One starts shielded bomb
 * runs across the screen; the other, once it reaches zero, starts the change to a second phase
 * with a head gun, fireball wave guns and two swinging fire hands. Movement and bone motion are
 * DOTween chains that restart themselves from OnComplete, so DOKill on the transform or bone ends
 * a loop, and StopAllCoroutines ends every attack at once. BossDied plays the death sequence and
 * hands the result to LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Boss1Manager : MonoBehaviour {
    /// <summary>
    /// Each Awake overwrites this, so if more than one boss exists the last one awakened is the one
    /// referenced.
    /// </summary>
    public static Boss1Manager _instance;
    void Awake() {
        _instance = this;
        // Builds lists parallel to ListMiniGun, so index i of AnimatorMiniGun and FirePointMiniGun
        // belongs to ListMiniGun[i]; MiniGunFire relies on this. Each gun's third child (index 2)
        // is taken as its muzzle.
        for (int i = 0; i < ListMiniGun.Count; i++) {
            AnimatorMiniGun.Add(ListMiniGun[i].GetComponent<Animator>());
            FirePointMiniGun.Add(ListMiniGun[i].transform.GetChild(2));
        }

        for (int i = 0; i < ListWingGun.Count; i++) {
            FirePointWingGun.Add(ListWingGun[i].transform.GetChild(2));
        }

        for (int i = 0; i < ListGunWave.Count; i++) {
            FirePointGunWave.Add(ListGunWave[i].transform.GetChild(2));
            AnimatorWaveGun.Add(ListGunWave[i].GetComponent<Animator>());
        }

        // The head gun's second and third children are its two muzzles; SpawnBulletGunHead fires
        // from both at once.
        FirePointGunHead1 = GunHead.transform.GetChild(1);
        FirePointGunHead2 = GunHead.transform.GetChild(2);

        // Each V2 hand is a chain of three nested bones, taking the first child at each level,
        // with the fire particle one level below the last bone. Index 0 of the bone and particle
        // arrays is HandV2_1, index 1 is HandV2_2.
        HandV2LeftBone[0] = HandV2_1.transform.GetChild(0);
        HandV2LeftBone[1] = HandV2_1.transform.GetChild(0).GetChild(0);
        HandV2LeftBone[2] = HandV2_1.transform.GetChild(0).GetChild(0).GetChild(0);
        FireHandParticle[0] = HandV2_1.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<ParticleSystem>();

        HandV2RightBone[0] = HandV2_2.transform.GetChild(0);
        HandV2RightBone[1] = HandV2_2.transform.GetChild(0).GetChild(0);
        HandV2RightBone[2] = HandV2_2.transform.GetChild(0).GetChild(0).GetChild(0);
        FireHandParticle[1] = HandV2_2.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<ParticleSystem>();

        // Difficulty 0, 1 and 2 each set their own values; any other value leaves the field
        // initializers in place.
        ResetGunWaveV1Parameter();
        ResetHeadGunParameter();
        ResetMiniGunParameter();
        ResetWaveGunV2Parameter();
        ResetWingGunParameter();
        ResetFallingBombParameter();
        ResetFireHandParameter();
    }
    void Start() {
        WarningBoss.SetActive(true);
        Shield1.SetActive(true);
        // Waits 2 s, glides to (0, 2) over 2 s, then StartAttack begins movement and firing;
        // warning and shield are up during the entry.
        transform.DOMove(new Vector3(0, 2f, 0), 2f).SetDelay(2f).SetEase(Ease.OutSine).OnComplete(StartAttack);
        // Endless health is set here rather than in Awake because it scales with the time elapsed
        // since LevelManager's level start.
        if (StaticVariable.playmode == PlayMode.ENDLESS){
            ResetHealthBossEndless();
        }
    }
    #region ResetHealthBoss_Endless
    void ResetHealthBossEndless(){
        // Health grows 3% per second of level time: after 100 s, 900 * (1 + 0.03 * 100) = 3600, so
        // totalHealthBoss becomes 72000.
        float healthMain = 900 * (1+0.03f*(Time.time - LevelManager.instance.timestartLevel));
        float totalHealthBoss = healthMain * 20;
        // Sorting ascending by BaseHealthGun puts the weakest gun at index 0, so it receives
        // exactly totalHealthBoss and each other gun gets that amount times its base ratio; a base
        // of 30 against a weakest base of 10 gives 3 * 72000 = 216000. StartHealth is set to the
        // same value.
        System.Array.Sort(allGunOfBoss,compareHealth);
        for (int i = 0; i < allGunOfBoss.Length; i++)
        {
            allGunOfBoss[i].health = Mathf.RoundToInt((float)allGunOfBoss[i].BaseHealthGun / (float)allGunOfBoss[0].BaseHealthGun * totalHealthBoss);
            allGunOfBoss[i].StartHealth = allGunOfBoss[i].health;
            Debug.Log("healthgunboss " + allGunOfBoss[i].health);
        }
    }
    /// <summary>
    /// Ascending comparison for Array.Sort; equal bases return 0, and since Array.Sort is not
    /// stable their relative order is not fixed.
    /// </summary>
    int compareHealth(GunBossManager gun1,GunBossManager gun2){
        if (gun1.BaseHealthGun > gun2.BaseHealthGun){
            return 1;
        }else if (gun1.BaseHealthGun == gun2.BaseHealthGun){
            return 0;
        }else {
            return -1;
        }
    }
    #endregion
    /// <summary>
    /// Called after the entry move and again after every bomb run, and in both cases it restarts
    /// the first-phase attacks.
    /// </summary>
    void StartAttack() {
        MoveRandom();
        StartCoroutine(BossV1Attack());
    }
    /// <summary>
    /// Keeps the shield for 2 s, then makes only unbroken mini and wing guns hittable before
    /// starting the three first-phase loops, which wait a further 1 s, 4 s and 5 s of their own.
    /// </summary>
    IEnumerator BossV1Attack() {
        yield return new WaitForSeconds(2f);
        Shield1.SetActive(false);
        for (int i = 0; i < ListMiniGun.Count; i++) {
            if (!MiniGunBroken[i]) {
                ListMiniGun[i].GetComponent<Collider2D>().enabled = true;
            }
        }
        for (int i = 0; i < ListWingGun.Count; i++) {
            if (!WingGunBroken[i]) {
                ListWingGun[i].GetComponent<Collider2D>().enabled = true;
            }
        }
        StartCoroutine(MiniGunAttack());
        StartCoroutine(WingGunAttack());
        StartCoroutine(GunWaveAttackType1());
    }
    /// <summary>
    /// Second-phase set: mini guns keep firing, wing guns and the first wave attack are not
    /// restarted, the wave guns switch to fireballs, and the head gun and both hands join.
    /// </summary>
    void BossV2Attack() {
        StartGunHead();
        StartCoroutine(GunWaveAttackType2());
        StartCoroutine(MiniGunAttack());
        StartHandV2Idle(0);
        StartHandV2Idle(1);
        StartCoroutine(ThreatHandAttack());
    }
    void ClearAll() {
        StopAllCoroutines();
    }
    #region MiniGun
    /// <summary>
    /// Each gun index costs MiniGunMaxBullet * MiniGunDelay1 even when MiniGunFire returns early
    /// for a broken gun, so cycles do not shorten as guns break. At difficulty 1 with six guns a
    /// cycle lasts 6 * 2 * 0.2 + 3 = 5.4 s.
    /// </summary>
    IEnumerator MiniGunAttack() {
        yield return new WaitForSeconds(1f);
        while (true) {
            for (int j = 0; j < ListMiniGun.Count; j++) {
                for (int i = 0; i < MiniGunMaxBullet; i++) {
                    MiniGunFire(j);
                    yield return new WaitForSeconds(MiniGunDelay1);
                }
            }
            yield return new WaitForSeconds(MiniGunDelay2);
        }
    }

    void ResetMiniGunParameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            MiniGunMaxBullet = 1;
            MiniGunDelay1 = 0.15f;
            MiniGunDelay2 = 3f;
            break;
            case 1:
            MiniGunMaxBullet = 2;
            MiniGunDelay1 = 0.2f;
            MiniGunDelay2 = 3f;
            break;
            case 2:
            MiniGunMaxBullet = 3;
            MiniGunDelay1 = 0.2f;
            MiniGunDelay2 = 2.7f;
            break;
            default: break;
        }
    }
    #endregion
    #region Spawn_bulletMiniGun
    /// <summary>
    /// index must be valid both in MiniGunBroken, which has six entries, and in the cached lists.
    /// Play starts the fire clip from time 0, so each shot restarts it.
    /// </summary>
    void MiniGunFire(int index) {
        if (MiniGunBroken[index]) return;
        SimplePool.Spawn(BulletMiniGunPrefabs, FirePointMiniGun[index].position, FirePointMiniGun[index].rotation);
        AnimatorMiniGun[index].Play("MiniGunfire", 0, 0f);
    }
    #endregion
    #region WingGun
    void GunWingFire(int index, float childAngle) {
        if (WingGunBroken[index]) return;
        // The spawned bullet's first child gets an absolute rotation, so the fan angle does not
        // depend on the muzzle's rotation.
        SimplePool.Spawn(BulletGunWingPrefabs, FirePointWingGun[index].position, FirePointWingGun[index].rotation).transform.GetChild(0).rotation = Quaternion.Euler(0, 0, childAngle);
        AudioManager.instance.PlaySound(AudioConfig.smallbullet);
    }
    /// <summary>
    /// The fan is fixed when the coroutine starts: an integer start angle from 0 to 359 and a step
    /// of +11 or -11 degrees. With start 100, step 11 and three bullets, the children point at 100,
    /// 111 and 122 on every cycle until the coroutine is restarted.
    /// </summary>
    IEnumerator WingGunAttack() {
        yield return new WaitForSeconds(4f);
        float startAngle = Random.Range(0, 360);
        float deltaAngle = 11f;
        if (Random.Range(0, 2) == 0) {
            deltaAngle = -11;
        }
        while (true) {
            for (int j = 0; j < ListWingGun.Count; j++) {
                for (int i = 0; i < WingGunMaxBullet; i++) {
                    GunWingFire(j, startAngle + deltaAngle * i);
                    yield return new WaitForSeconds(WingGunDelay1);
                }
                yield return new WaitForSeconds(WingGunDelay2);
            }
            yield return new WaitForSeconds(WingGunDelay3);
        }
    }
    void ResetWingGunParameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            WingGunMaxBullet = 1;
            WingGunDelay1 = 0.12f;
            WingGunDelay2 = 0.5f;
            WingGunDelay3 = 7f;
            break;
            case 1:
            WingGunMaxBullet = 3;
            WingGunDelay1 = 0.12f;
            WingGunDelay2 = 0.6f;
            WingGunDelay3 = 5f;
            break;
            case 2:
            WingGunMaxBullet = 3;
            WingGunDelay1 = 0.12f;
            WingGunDelay2 = 0.5f;
            WingGunDelay3 = 4f;
            break;
            default: break;
        }
    }
    #endregion
    #region GunWaveAttackType1
    /// <summary>
    /// Re-enables the animator that RotateToPlayer disabled, so the attack clip can play for this
    /// shot.
    /// </summary>
    void SpawnBulletWave(int index) {
        if (WaveGunBroken[index]) return;
        AnimatorWaveGun[index].enabled = true;
        SimplePool.Spawn(BulletWaveSoundPrefabs, FirePointGunWave[index].position, FirePointGunWave[index].rotation);
        AnimatorWaveGun[index].Play("attack", 0, 0f);
    }
    /// <summary>
    /// Each wave gun stops tracking while it fires its burst. It then tracks the player within its
    /// own arc (-60..-10 for index 0, 10..60 for the others) while the next gun fires.
    /// coroutineRotateGunWave holds one handle per gun, so the old tracking loop is stopped before
    /// a new one starts and the loops do not pile up.
    /// </summary>
    IEnumerator GunWaveAttackType1() {
        yield return new WaitForSeconds(5f);
        while (true) {
            for (int j = 0; j < ListGunWave.Count; j++) {
                if (coroutineRotateGunWave[j] != null) StopCoroutine(coroutineRotateGunWave[j]);
                for (int i = 0; i < GunWaveV1MaxBullet; i++) {
                    SpawnBulletWave(j);
                    yield return new WaitForSeconds(GunWaveV1Delay1);
                }
                if (j == 0) {
                    coroutineRotateGunWave[j] = StartCoroutine(RotateToPlayer(ListGunWave[j].transform, -60, -10, j));
                } else {
                    coroutineRotateGunWave[j] = StartCoroutine(RotateToPlayer(ListGunWave[j].transform, 10, 60, j));
                }
                yield return new WaitForSeconds(GunWaveV1Delay2);
            }
            yield return new WaitForSeconds(GunWaveV1Delay3);
        }
    }
    void ResetGunWaveV1Parameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            GunWaveV1MaxBullet = 3;
            GunWaveV1Delay1 = 0.12f;
            GunWaveV1Delay2 = 1f;
            GunWaveV1Delay3 = 7f;
            break;
            case 1:
            GunWaveV1MaxBullet = 4;
            GunWaveV1Delay1 = 0.12f;
            GunWaveV1Delay2 = 0.8f;
            GunWaveV1Delay3 = 5f;
            break;
            case 2:
            GunWaveV1MaxBullet = 5;
            GunWaveV1Delay1 = 0.12f;
            GunWaveV1Delay2 = 0.5f;
            GunWaveV1Delay3 = 3f;
            break;
            default: break;
        }
    }
    /// <summary>
    /// Polls every 0.3 s and starts a 0.3 s local rotation tween toward the clamped angle, so the
    /// gun follows the player with about that lag. The animator is disabled first, leaving rotation
    /// to the tweens. The loop runs until GunWaveAttackType1 or StopAllCoroutines stops it.
    /// </summary>
    IEnumerator RotateToPlayer(Transform _transform, float minAngle, float maxAngle, int index) {
        AnimatorWaveGun[index].enabled = false;
        float TargetAngle = 0;
        while (true) {
            yield return new WaitForSeconds(0.3f);
            if (PlayerClient.instance.gameObject != null) {
                // GetAngle2Vector's result is shifted by 90 degrees and clamped, so the target
                // angle stays inside the gun's arc wherever the player is.
                TargetAngle = Mathf.Clamp(StaticFuntion.GetAngle2Vector(_transform.position, PlayerClient.instance.gameObject.transform.position) + 90, minAngle, maxAngle);
                _transform.DOLocalRotate(new Vector3(0, 0, TargetAngle), 0.3f);
            }
        }
    }
    #endregion
    #region Transform to boss version2
    /// <summary>
    /// Shield2 and Is_Transform cover the whole change, which lasts 3 + 2 + 2.5 = 7.5 s, and
    /// Is_Transform makes RotateEffectExplosion ignore hits meanwhile. Parts animate with a 0.5 s
    /// stagger in this order: wave guns, wing, V1 hand, V2 hands, head.
    /// </summary>
    IEnumerator TransformToV2() {
        Shield2.SetActive(true);
        Is_BossV2 = true;
        Is_Transform = true;
        yield return new WaitForSeconds(3f);        
        // The leg begun by the MoveRandom call that started this coroutine keeps running for the
        // first 3 s; DOKill stops it before the animations, and MoveRandom restarts movement near
        // the end.
        transform.DOKill();
        _animator_GunwaveTransform.enabled = true;
        _animator_GunwaveTransform.Play("transform",0,0f);
        // Wave guns become hittable here, because BossV1Attack only enables colliders on mini and
        // wing guns.
        for (int i = 0; i < ListGunWave.Count; i++) {
            ListGunWave[i].GetComponent<Collider2D>().enabled = true;
        }
        yield return new WaitForSeconds(0.5f);
        _animator_WingTransform.enabled = true;
        _animator_WingTransform.Play("transform",0,0f);
        yield return new WaitForSeconds(0.5f);
        _animator_HandV1Transform.enabled = true;
        _animator_HandV1Transform.Play("transform",0,0f);
        yield return new WaitForSeconds(0.5f);
        HandV2_1.SetActive(true);
        HandV2_2.SetActive(true);
        _animator_HandV2Transform_1.enabled = true;
        _animator_HandV2Transform_2.enabled = true;
        _animator_HandV2Transform_1.Play("transform",0,0f);
        _animator_HandV2Transform_2.Play("transform",0,0f);
        yield return new WaitForSeconds(0.5f);
        _animator_HeadTransform.enabled = true;
        _animator_HeadTransform.Play("transform",0,0f);
        MoveRandom();
        yield return new WaitForSeconds(2.5f);
        BossV2Attack();
        Is_Transform = false;
        Shield2.SetActive(false);
    }
    /// <summary>
    /// Same tracking pattern as RotateToPlayer, but it polls every 0.2 s with a slower 0.7 s tween
    /// and does not touch any animator.
    /// </summary>
    IEnumerator GunHeadRotateToPlayer(Transform _transform, float minAngle, float maxAngle) {
        float TargetAngle = 0;
        while (true) {
            yield return new WaitForSeconds(0.2f);
            if (PlayerClient.instance.gameObject != null) {
                TargetAngle = Mathf.Clamp(StaticFuntion.GetAngle2Vector(_transform.position, PlayerClient.instance.gameObject.transform.position) + 90, minAngle, maxAngle);
                _transform.DOLocalRotate(new Vector3(0, 0, TargetAngle), 0.7f);
            }
        }
    }
    /// <summary>
    /// One call fires a pair of bullets, one from each muzzle, with a single sound.
    /// </summary>
    void SpawnBulletGunHead() {
        if (GunHeadBroken) return;
        AudioManager.instance.PlaySound(AudioConfig.smallbullet);
        SimplePool.Spawn(BulletGunHeadPrefabs, FirePointGunHead1.transform.position, FirePointGunHead1.transform.rotation);
        SimplePool.Spawn(BulletGunHeadPrefabs, FirePointGunHead2.transform.position, FirePointGunHead2.transform.rotation);
    }
    /// <summary>
    /// No initial delay, so the head starts firing as soon as BossV2Attack runs.
    /// </summary>
    IEnumerator GunHeadAttack() {
        while (true) {
            for (int i = 0; i < GunHeadMaxBullet; i++) {
                SpawnBulletGunHead();
                yield return new WaitForSeconds(GunHeadDelay1);
            }
            yield return new WaitForSeconds(GunHeadDelay2);
        }
    }
    void ResetHeadGunParameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            GunHeadMaxBullet = 3;
            GunHeadDelay1 = 0.1f;
            GunHeadDelay2 = 3f;
            break;
            case 1:
            GunHeadMaxBullet = 5;
            GunHeadDelay1 = 0.1f;
            GunHeadDelay2 = 2.5f;
            break;
            case 2:
            GunHeadMaxBullet = 6;
            GunHeadDelay1 = 0.1f;
            GunHeadDelay2 = 2f;
            break;
            default: break;
        }
    }
    /// <summary>
    /// Head tracking is limited to the -60..60 degree arc.
    /// </summary>
    void StartGunHead() {
        StartCoroutine(GunHeadRotateToPlayer(GunHead.transform, -60, 60));
        StartCoroutine(GunHeadAttack());
    }
    #endregion
    #region GunWaveAttackType2
    /// <summary>
    /// Each fireball leaves along the muzzle's z angle minus 90, plus an integer spread from -15 to
    /// 14 degrees. The animator is slowed to 0.3 speed before the attack clip plays.
    /// </summary>
    void SpawnBulletFireBall(int index) {
        if (WaveGunBroken[index]) return;
        AudioManager.instance.PlaySound(AudioConfig.smallexplosion);
        AnimatorWaveGun[index].speed = 0.3f;
        AnimatorWaveGun[index].enabled = true;
        SimplePool.Spawn(BulletFireBallPrefabs, FirePointGunWave[index].position, Quaternion.Euler(0, 0, FirePointGunWave[index].eulerAngles.z + Random.Range(-15, 15) - 90));
        AnimatorWaveGun[index].Play("attack", 0, 0f);
    }
    /// <summary>
    /// No tracking coroutine is started here, so the guns fire along whatever rotation they
    /// currently hold.
    /// </summary>
    IEnumerator GunWaveAttackType2() {
        yield return new WaitForSeconds(3f);
        while (true) {
            for (int j = 0; j < ListGunWave.Count; j++) {
                for (int i = 0; i < GunWaveV2MaxBullet; i++) {
                    SpawnBulletFireBall(j);
                    yield return new WaitForSeconds(GunWaveV2Delay1);
                }
                yield return new WaitForSeconds(GunWaveV2Delay2);
            }
            yield return new WaitForSeconds(GunWaveV2Delay3);
        }
    }
    void ResetWaveGunV2Parameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            GunWaveV2MaxBullet = 1;
            GunWaveV2Delay1 = 0.4f;
            GunWaveV2Delay2 = 0.7f;
            GunWaveV2Delay3 = 3f;
            break;
            case 1:
            GunWaveV2MaxBullet = 3;
            GunWaveV2Delay1 = 0.3f;
            GunWaveV2Delay2 = 0.6f;
            GunWaveV2Delay3 = 1.7f;
            break;
            case 2:
            GunWaveV2MaxBullet = 5;
            GunWaveV2Delay1 = 0.3f;
            GunWaveV2Delay2 = 0.5f;
            GunWaveV2Delay3 = 1.5f;
            break;
            default: break;
        }
    }
    #endregion
    #region RotateIdleHand
    /// <summary>
    /// Ping-pong loop: each tween's OnComplete calls RotateIdle again with is_back flipped,
    /// swinging between nextAngle and backAngle every timeRotate seconds until DOKill on that bone
    /// breaks the chain.
    /// </summary>
    void RotateIdle(Transform thisTransform, float timeRotate, float nextAngle, float backAngle, bool is_back) {
        if (!is_back) {
            thisTransform.DOLocalRotate(new Vector3(0, 0, nextAngle), timeRotate).SetEase(Ease.InOutSine).OnComplete(delegate () { RotateIdle(thisTransform, timeRotate, nextAngle, backAngle, !is_back); });
        } else {
            thisTransform.DOLocalRotate(new Vector3(0, 0, backAngle), timeRotate).SetEase(Ease.InOutSine).OnComplete(delegate () { RotateIdle(thisTransform, timeRotate, nextAngle, backAngle, !is_back); });
        }
    }
    /// <summary>
    /// Bone 2 swings through mirrored ranges on the two hands (9..-5 on the left, 5..-9 on the
    /// right), while bones 0 and 1 use the same ranges on both.
    /// </summary>
    void StartHandV2Idle(int index) {
        if (index == 0) {
            RotateIdle(HandV2LeftBone[0], 1f, -9, 0, false);
            RotateIdle(HandV2LeftBone[1], 1f, -3, 0, false);
            RotateIdle(HandV2LeftBone[2], 1f, 9, -5, false);
        } else {
            RotateIdle(HandV2RightBone[0], 1f, -9, 0, false);
            RotateIdle(HandV2RightBone[1], 1f, -3, 0, false);
            RotateIdle(HandV2RightBone[2], 1f, 5, -9, false);
        }
    }
    /// <summary>
    /// Stops that hand's fire and kills every tween on its three bones, which ends the RotateIdle
    /// chains and any attack sweep in progress.
    /// </summary>
    public void StopHandV2Idle(int index) {
        FireHandParticle[index].Stop();
        if (index == 0) {
            HandV2LeftBone[0].DOKill();
            HandV2LeftBone[1].DOKill();
            HandV2LeftBone[2].DOKill();
        } else {
            HandV2RightBone[0].DOKill();
            HandV2RightBone[1].DOKill();
            HandV2RightBone[2].DOKill();
        }
    }
    #endregion
    #region HandV2_Attack
    /// <summary>
    /// Spends 0.5 s bringing the bone to startAngle, then HandV2RotateAttack sweeps it to
    /// targetAngle over timeRotate seconds.
    /// </summary>
    void HandV2PreAttack(Transform thisTransform, float timeRotate, float startAngle, float targetAngle, int index, bool endBone) {
        thisTransform.DOKill();
        thisTransform.DOLocalRotate(new Vector3(0, 0, startAngle), 0.5f).SetEase(Ease.Linear).OnComplete(delegate () { HandV2RotateAttack(thisTransform, timeRotate, targetAngle, index, endBone); });
    }
    /// <summary>
    /// Only the end bone starts the fire for the sweep's duration and restarts idle on both hands
    /// when its sweep finishes; the other bone only rotates.
    /// </summary>
    void HandV2RotateAttack(Transform thisTransform, float timeRotate, float targetAngle, int index, bool endBone) {
        if (endBone) {            
            thisTransform.DOLocalRotate(new Vector3(0, 0, targetAngle), timeRotate).SetEase(Ease.Linear).OnComplete(Start2HandV2Idle);
            ActiveFireHand(index, timeRotate);
        } else {
            thisTransform.DOLocalRotate(new Vector3(0, 0, targetAngle), timeRotate).SetEase(Ease.Linear);
        }
    }
    /// <summary>
    /// Splits the sweep between bones 0 and 1 at 7% and 93%, rounded. For start -25 and target 30,
    /// bone 0 goes from -2 to 2 and bone 1 from -23 to 28, while bone 2 straightens to 0. Idle
    /// stops on both hands, so the other hand holds still until Start2HandV2Idle runs after the
    /// sweep.
    /// </summary>
    void StartHandAttackType1(int index, float timeAttack, float startAngle, float targetAngle) {
        StopHandV2Idle(0);
        StopHandV2Idle(1);
        if (index == 0) {
            if (HandGunBroken[index]) return;
            HandV2PreAttack(HandV2LeftBone[0], timeAttack, Mathf.RoundToInt(startAngle * 0.07f), Mathf.RoundToInt(targetAngle * 0.07f), index, false);
            HandV2PreAttack(HandV2LeftBone[1], timeAttack, Mathf.RoundToInt(startAngle * 0.93f), Mathf.RoundToInt(targetAngle * 0.93f), index, true);
            HandV2LeftBone[2].DOLocalRotate(Vector3.zero, 0.5f);
        } else {
            if (HandGunBroken[index]) return;
            HandV2PreAttack(HandV2RightBone[0], timeAttack, Mathf.RoundToInt(startAngle * 0.07f), Mathf.RoundToInt(targetAngle * 0.07f), index, false);
            HandV2PreAttack(HandV2RightBone[1], timeAttack, Mathf.RoundToInt(startAngle * 0.93f), Mathf.RoundToInt(targetAngle * 0.93f), index, true);
            HandV2RightBone[2].DOLocalRotate(Vector3.zero, 0.5f);
        }
    }
    /// <summary>
    /// Same sweep as StartHandAttackType1, but only this hand's idle is stopped, since
    /// ThreatHandAttack calls it for both hands together.
    /// </summary>
    void StartHandAttackType2(int index, float timeAttack, float startAngle, float targetAngle) {
        StopHandV2Idle(index);
        if (index == 0) {
            if (HandGunBroken[index]) return;
            HandV2PreAttack(HandV2LeftBone[0], timeAttack, Mathf.RoundToInt(startAngle * 0.07f), Mathf.RoundToInt(targetAngle * 0.07f), index, false);
            HandV2PreAttack(HandV2LeftBone[1], timeAttack, Mathf.RoundToInt(startAngle * 0.93f), Mathf.RoundToInt(targetAngle * 0.93f), index, true);
            HandV2LeftBone[2].DOLocalRotate(Vector3.zero, 0.5f);
        } else {
            if (HandGunBroken[index]) return;
            HandV2PreAttack(HandV2RightBone[0], timeAttack, Mathf.RoundToInt(startAngle * 0.07f), Mathf.RoundToInt(targetAngle * 0.07f), index, false);
            HandV2PreAttack(HandV2RightBone[1], timeAttack, Mathf.RoundToInt(startAngle * 0.93f), Mathf.RoundToInt(targetAngle * 0.93f), index, true);
            HandV2RightBone[2].DOLocalRotate(Vector3.zero, 0.5f);
        }
    }
    /// <summary>
    /// Every delayhandAttack seconds it picks one of four moves with an integer from 0 to 3. Moves
    /// 0 and 1 sweep a single hand from -25 to 30; moves 2 and 3 sweep both hands through ±20 in
    /// opposite directions. At difficulty 0 only moves 0 and 1 can be picked.
    /// </summary>
    IEnumerator ThreatHandAttack() {
        int RandomAttackType = Random.Range(0, 4);
        while (true) {
            yield return new WaitForSeconds(delayhandAttack);
            RandomAttackType = Random.Range(0, 4);
            if (StaticVariable.Choose_difficultly == 0) RandomAttackType = Random.Range(0, 2);
            switch (RandomAttackType) {
                case 0: StartHandAttackType1(0, 1.5f, -25, 30); break;
                case 1: StartHandAttackType1(1, 1.5f, -25, 30); break;
                case 2:
                StartHandAttackType2(0, 1.5f, -20, 20);
                StartHandAttackType2(1, 1.5f, -20, 20);
                break;
                case 3:
                StartHandAttackType2(0, 1.5f, 20, -20);
                StartHandAttackType2(1, 1.5f, 20, -20);
                break;
                default: break;
            }
        }
    }
    /// <summary>
    /// Seconds between hand attacks; the first attack also waits this long.
    /// </summary>
    float delayhandAttack;
    void ResetFireHandParameter() {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            delayhandAttack = 7;
            break;
            case 1:
            delayhandAttack = 5;
            break;
            case 2:
            delayhandAttack = 4.5f;
            break;
            default: break;
        }
    }
    void Start2HandV2Idle() {
        StartHandV2Idle(0);
        StartHandV2Idle(1);
    }
    /// <summary>
    /// The main duration is changed only while the particle system is not playing, because a
    /// playing system cannot take a new duration. The sound plays for the same time on the
    /// particle's object.
    /// </summary>
    void ActiveFireHand(int index, float timeActive) {
        if (HandGunBroken[index]) return;
        ParticleSystem.MainModule _main = FireHandParticle[index].main;
        if (!FireHandParticle[index].isPlaying){
            _main.duration = timeActive;
        }
        AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, timeActive, FireHandParticle[index].gameObject);
        FireHandParticle[index].Play();
    }
    #endregion
    /// <summary>
    /// Seconds between bombs in a bomb run; ResetFallingBombParameter overwrites it according to
    /// difficulty.
    /// </summary>
    float delayFallingBoom = 0.15f;
    public void BossDied() {
        StartCoroutine(DelayBossDie());
    }
    /// <summary>
    /// Handle of the current FallingBoomBoss loop, kept so that FlyLeftRight can stop the previous
    /// leg's bombs.
    /// </summary>
    Coroutine coroutine_fallingBoom;
    /// <summary>
    /// Stops movement tweens, then seven explosions at random offsets within ±2 in x and ±1 in y
    /// take 3.5 s, followed by the big explosion and a 1.4 s pause. Gold, the kill count and 500
    /// score are granted in both modes; only the normal mode finishes the level and hides the boss.
    /// </summary>
    IEnumerator DelayBossDie() {
        transform.DOKill();
        CameraShake.instance.Shake(5.5f, 0.4f, 0.3f);
        for (int i = 0; i < 7; i++) {
            GeneralData.instance.SpawnExplosion("Explosion_Big", new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + Random.Range(-1f, 1f), 0));
            yield return new WaitForSeconds(0.5f);
        }
        SimplePool.Spawn(ExplosionBossDie, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1.4f);
        // Boss die Spawn Gold
        LevelManager.instance.SpawnGold(transform.position, 0, 15, 25);
        LevelManager.instance.SpawnGold(transform.position, 1, 7, 14);
        LevelManager.instance.SpawnGold(transform.position, 2, 1, 3);
        //Boss kill
        LevelManager.instance.totalEnemyKilled++;
        EndGameManager.instance.AddScore(500);
        
        //Done level
        if (StaticVariable.playmode == PlayMode.ENDLESS){
            // In endless mode the boss object stays active after LevelManager is told.
            LevelManager.instance.BossEndLessDied();
            yield break;
        }
        LevelManager.instance.DoneLevel();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The screen is split into four quadrants around (0, 2.5): 1 right-top, 2 right-bottom, 3
    /// left-top, 4 left-bottom. The current quadrant is left out, so a boss in quadrant 1 moves to
    /// a random point in quadrant 2, 3 or 4.
    /// </summary>
    void MoveRandom() {
        // Runs before each leg, so a wing-gun count of zero starts the second phase at the next
        // move.
        CheckBreakAllWingGun();
        List<int> list_ = new List<int>();
        for (int i = 1; i < 5; i++) {
            if (i != CheckCurrentPosition(transform.position, new Vector3(0, 2.5f, 0))) {
                list_.Add(i);
            }
        }
        // SetSpeedBased makes the 0.7-0.9 value a speed in units per second rather than a
        // duration. OnComplete chains the next leg, so the loop continues until DOKill on the
        // transform.
        transform.DOMove(GetRandomPosInRange(list_[Random.Range(0, list_.Count)]), Random.Range(0.7f, 0.9f)).SetSpeedBased(true).SetEase(_curveIdle).OnComplete(MoveRandom);
    }

    /// <summary>
    /// A point exactly on the center x counts as left and one exactly on the center y counts as
    /// bottom, because both tests are strict greater-than.
    /// </summary>
    int CheckCurrentPosition(Vector3 currentPos, Vector3 centerPoint) {
        if (currentPos.x > centerPoint.x) {
            if (currentPos.y > centerPoint.y) {
                return 1;
            } else {
                return 2;
            }
        } else {
            if (currentPos.y > centerPoint.y) {
                return 3;
            } else {
                return 4;
            }
        }
    }
    /// <summary>
    /// Targets stay 0.5 from the vertical center line and 1.5 inside GeneralData.ScreenRangeX; top
    /// quadrants use y from 2 to 3 and bottom ones use y from 1 to 2.
    /// </summary>
    Vector3 GetRandomPosInRange(int currentPart) {
        switch (currentPart) {
            case 1:
            return new Vector3(Random.Range(0.5f, GeneralData.ScreenRangeX - 1.5f), Random.Range(2f, 3f), 0);
            case 2:
            return new Vector3(Random.Range(0.5f, GeneralData.ScreenRangeX - 1.5f), Random.Range(1f, 2f), 0);
            case 3:
            return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 1.5f, -0.5f), Random.Range(2f, 3f), 0);
            case 4:
            return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 1.5f, -0.5f), Random.Range(1f, 2f), 0);
            default:
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Counts down from 2. At zero it sets Is_BossV2, which also stops ReportGunBroken from
    /// starting more bomb runs; the phase change itself waits for CheckBreakAllWingGun.
    /// </summary>
    public void CheckGunWingAvailable() {
        totalGunWing--;
        if (totalGunWing == 0) {
            Is_BossV2 = true;
            
        }
    }
    /// <summary>
    /// Decrementing to -1 makes this run only once. StopAllCoroutines ends every first-phase attack
    /// and any bomb loop before TransformToV2 starts.
    /// </summary>
    void CheckBreakAllWingGun(){
        if (totalGunWing == 0){
            totalGunWing--;
            StopAllCoroutines();
            StartCoroutine(TransformToV2());
        }
    }
    /// <summary>
    /// Pushes the boss away from the explosion along x by DistanceEffect over 0.7 s and tilts it;
    /// an explosion left of the boss moves it right and rotates it to -AngleRotateEffect. DOKill
    /// interrupts whatever movement chain was running, and RotateEffectBack later resumes
    /// MoveRandom.
    /// </summary>
    public void RotateEffectExplosion(Vector3 PosExplosion, float AngleRotateEffect, float DistanceEffect) {
        if (Is_Transform) return;
        transform.DOKill();
        if (PosExplosion.x < transform.position.x) {
            // The return position is read when the push ends, so subtracting DistanceEffect brings
            // the boss back to where the push began.
            transform.DOMove(transform.position + new Vector3(DistanceEffect, 0, 0), 0.7f).SetEase(Ease.OutSine).OnComplete(delegate () { RotateEffectBack(transform.position - new Vector3(DistanceEffect, 0, 0)); });
            transform.DORotate(new Vector3(0, 0, -AngleRotateEffect), 0.7f).SetEase(Ease.OutSine);
        } else {
            transform.DOMove(transform.position + new Vector3(-DistanceEffect, 0, 0), 0.7f).SetEase(Ease.OutSine).OnComplete(delegate () { RotateEffectBack(transform.position - new Vector3(-DistanceEffect, 0, 0)); });
            transform.DORotate(new Vector3(0, 0, AngleRotateEffect), 0.7f).SetEase(Ease.OutSine);
        }
    }
    void RotateEffectBack(Vector3 backPos) {
        transform.DOKill();
        transform.DORotate(new Vector3(0, 0, 0), 1f).SetEase(Ease.InOutSine).OnComplete(MoveRandom);
        transform.DOMove(backPos, 1f).SetEase(Ease.InOutSine);
    }
    /// <summary>
    /// Counts down from 13. During the first phase, each time 12, 8 or 4 guns are left a bomb run
    /// starts; at zero the boss's first child collider is enabled.
    /// </summary>
    public void ReportGunBroken() {
        totalGunBoss1--;
        if (totalGunBoss1 == 0) {
            transform.GetChild(0).GetComponent<Collider2D>().enabled = true;
        }
        if (totalGunBoss1 > 0 && totalGunBoss1 % 4 == 0 && !Is_BossV2) {
            StartCoroutine(DelayFallingBomb());
        }
        
    }
    int totalFlyLeftRight = 4;
    /// <summary>
    /// Legs count down from totalLoop: even counts fly to x = -7 and odd counts to x = 7, each
    /// taking 2.5 s, and zero returns to (0, 2) before calling StopFlyLeftRight. Bombs drop on
    /// every leg except the first and the return; with totalLoop 4 they fall on legs 3, 2 and 1.
    /// </summary>
    void FlyLeftRight(int currentLoop,int totalLoop) {
        if (coroutine_fallingBoom != null) StopCoroutine(coroutine_fallingBoom);
        if(currentLoop != totalLoop && currentLoop != 0){
            // The bomb count is sized to the 2.5 s leg: at a 0.14 s delay, 2.5 / 0.14 ≈ 17.86,
            // truncated to 17, plus 1 gives 18. The count only sets the skipped index, and the
            // loop itself is stopped by the next leg.
            coroutine_fallingBoom = StartCoroutine(FallingBoomBoss((int)(2.5f/delayFallingBoom) + 1));
        }
        if (currentLoop == 0) {            
            transform.DOMove(new Vector3(0, 2f, 0), 1.5f).SetEase(Ease.InOutSine).OnComplete(StopFlyLeftRight);
            transform.DORotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InOutSine);
            return;
        }
        if (currentLoop % 2 == 0) {
            transform.DOMove(new Vector3(-7f, 2f, 0), 2.5f).SetEase(Ease.InOutSine).OnComplete(()=>FlyLeftRight(currentLoop-1,totalLoop));
            transform.DORotate(new Vector3(0, 0, 9), 0.5f).SetEase(Ease.InOutSine);
        } else {
            transform.DOMove(new Vector3(7f, 2f, 0), 2.5f).SetEase(Ease.InOutSine).OnComplete(()=>FlyLeftRight(currentLoop-1,totalLoop));
            transform.DORotate(new Vector3(0, 0, -9), 0.5f).SetEase(Ease.InOutSine);
        }
    }
    /// <summary>
    /// Set true while Shield1 is up for a bomb run and false when the run ends.
    /// </summary>
    [HideInInspector]
    public bool TurnOnShieldBoss;
    /// <summary>
    /// Ends the bomb run: StopAllCoroutines also stops the last bomb loop, then StartAttack
    /// restarts movement and the first-phase attacks.
    /// </summary>
    void StopFlyLeftRight() {
        TurnOnShieldBoss = false;
        Shield1.SetActive(false);
        StopAllCoroutines();
        transform.DOKill();
        StartAttack();
    }
    /// <summary>
    /// StopAllCoroutines ends the attack loops so the boss only drops bombs while crossing, and
    /// DOKill ends the MoveRandom chain.
    /// </summary>
    void StartFlyLeftRight(int totalLoop) {
        TurnOnShieldBoss = true;
        Shield1.SetActive(true);
        StopAllCoroutines();
        transform.DOKill();
        FlyLeftRight(totalLoop, totalLoop);
    }

    /// <summary>
    /// At difficulty 0 and 1, reject_index_2 ends up as -1, so exactly one bomb is skipped: number
    /// totalBomb/2 counting from 1, which is the 9th of 18. This leaves a gap in the line of bombs.
    /// Difficulty 2 skips none.
    /// </summary>
    IEnumerator FallingBoomBoss(int totalBomb) {
        int cnt = 0;
        int reject_index_1 = 0;
        int reject_index_2 = 0;
        switch(StaticVariable.Choose_difficultly){
            case 0:
            reject_index_1 = totalBomb/2;
            reject_index_2 = totalBomb/2 + 1;
            reject_index_2 = -1;
            break;
            case 1:
            reject_index_1 = totalBomb/2;
            reject_index_2 = totalBomb/2 + 1;
            reject_index_2 = -1;
            break;
            case 2:reject_index_1 = -1;reject_index_2 = -1; break;
            default: break;
        }
        Debug.Log("reject_index_" + reject_index_1);
        Debug.Log("reject_index_" + reject_index_2);
        while (true) {
            cnt ++;
            if (cnt != reject_index_1 && cnt != reject_index_2){
                SimplePool.Spawn(BombBossPrefabs, transform.position, Quaternion.identity);
            }
            yield return new WaitForSeconds(delayFallingBoom);
        }
    }
    /// <summary>
    /// The shield goes up 3 s before the crossing starts.
    /// </summary>
    IEnumerator DelayFallingBomb() {
        TurnOnShieldBoss = true;
        Shield1.SetActive(true);
        yield return new WaitForSeconds(3f);
        StartFlyLeftRight(totalFlyLeftRight);
    }
    /// <summary>
    /// Higher difficulties cross the screen more times and drop bombs at shorter intervals.
    /// </summary>
    void ResetFallingBombParameter () {
        switch (StaticVariable.Choose_difficultly) {
            case 0:
            totalFlyLeftRight = 3;
            delayFallingBoom = 0.17f;
            break;
            case 1:
            totalFlyLeftRight = 4;
            delayFallingBoom = 0.14f;
            break;
            case 2:
            totalFlyLeftRight = 5;
            delayFallingBoom = 0.13f;
            break;
            default: break;
        }
    }

    #region Public_parameter
    public GameObject BulletMiniGunPrefabs;
    public GameObject BulletGunWingPrefabs;
    public GameObject BulletWaveSoundPrefabs;
    public GameObject BulletGunHeadPrefabs;
    public GameObject BulletFireBallPrefabs;
    public GameObject BombBossPrefabs;
    public GameObject ExplosionBossDie;
    public GameObject WarningBoss;
    public GameObject Shield1;
    public GameObject Shield2;
    [SerializeField]
    GunBossManager[] allGunOfBoss;
    Transform FirePointGunHead1;
    Transform FirePointGunHead2;
    public List<GameObject> ListMiniGun = new List<GameObject>();
    List<Animator> AnimatorMiniGun = new List<Animator>();
    List<Transform> FirePointMiniGun = new List<Transform>();

    public List<GameObject> ListWingGun = new List<GameObject>();
    List<Transform> FirePointWingGun = new List<Transform>();

    public List<GameObject> ListGunWave = new List<GameObject>();
    List<Transform> FirePointGunWave = new List<Transform>();
    List<Animator> AnimatorWaveGun = new List<Animator>();
    /// <summary>
    /// One tracking coroutine handle per wave gun, indexed like ListGunWave.
    /// </summary>
    Coroutine[] coroutineRotateGunWave = new Coroutine[2];
    public Animator _animator_GunwaveTransform;
    public Animator _animator_WingTransform;
    public Animator _animator_HandV1Transform;
    public Animator _animator_HandV2Transform_1;
    public Animator _animator_HandV2Transform_2;
    public Animator _animator_HeadTransform;

    Transform[] HandV2LeftBone = new Transform[3];
    Transform[] HandV2RightBone = new Transform[3];
    [HideInInspector]
    public ParticleSystem[] FireHandParticle = new ParticleSystem[2];
    public GameObject HandV2_1;
    public GameObject HandV2_2;

    public GameObject GunHead;
    [HideInInspector]public bool GunHeadBroken;

    /// <summary>
    /// Broken flags are read by the fire methods, which skip a broken index; the indices match the
    /// gun lists.
    /// </summary>
    [HideInInspector]
    public bool[] MiniGunBroken = new bool[6];
    [HideInInspector]
    public bool[] WingGunBroken = new bool[2];
    [HideInInspector]
    public bool[] WaveGunBroken = new bool[2];
    [HideInInspector]
    public bool[] HandGunBroken = new bool[2];
    public AnimationCurve _curveIdle;
    /// <summary>
    /// Wing guns left before the second phase; it drops to -1 once the change has started.
    /// </summary>
    int totalGunWing = 2;
    /// <summary>
    /// Guns left to break; ReportGunBroken counts it down.
    /// </summary>
    int totalGunBoss1 = 13;
    //MiniGun
    int MiniGunMaxBullet = 3;
    float MiniGunDelay1 = 0.2f;
    float MiniGunDelay2 = 3f;
    //WingGun
    int WingGunMaxBullet = 3;
    float WingGunDelay1 = 0.12f;
    float WingGunDelay2 = 0.5f;
    float WingGunDelay3 = 4f;
    //GunWave1
    int GunWaveV1MaxBullet = 5;
    float GunWaveV1Delay1 = 0.12f;
    float GunWaveV1Delay2 = 0.5f;
    float GunWaveV1Delay3 = 4f;
    //GunHead
    int GunHeadMaxBullet = 5;
    float GunHeadDelay1 = 0.1f;
    float GunHeadDelay2 = 2f;
    //GunWave2
    int GunWaveV2MaxBullet = 4;
    float GunWaveV2Delay1 = 0.3f;
    float GunWaveV2Delay2 = 0.5f;
    float GunWaveV2Delay3 = 2f;
    /// <summary>
    /// Is_Transform is true only during TransformToV2; Is_BossV2 is set when TransformToV2 starts
    /// or when the wing-gun count reaches zero, and nothing here clears it.
    /// </summary>
    bool Is_Transform;
    bool Is_BossV2;
    #endregion
}
