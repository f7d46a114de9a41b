/*
 * Turns each type-1 turret of a ship toward the player and has it fire pooled bullets in bursts,
 * adding one kill once all its guns are broken. Awake hooks StartAttack and StopAttack to the
 * Enemy component's delegates. OnEnable loads the difficulty settings, rebuilds the gun count and
 * starts one rotation coroutine per gun. StartAttack then starts one firing coroutine per gun and
 * lists each gun's transform in LevelManager.listEnemy. StopAttack, or a gun's break event, stops
 * those coroutines and removes the transforms again; trGunType1 and firePointGunType1 are indexed
 * in step with gunType1s.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BattleShip2 : MonoBehaviour
{
    [SerializeField]
    private Transform[] trGunType1;
    [SerializeField]
    private Transform[] firePointGunType1;
    [SerializeField]
    private List<GunChildEnemy> gunType1s;

    [SerializeField]
    private GameObject bulletGunType1Prefab;

    [SerializeField]
    private ParticleSystem[] effect;

    private float paraGun1_delayWaveAtttack;
    private float paraGun1_delayBulletSpawn;
    private int paraGun1_maxBullet1Attack;

    private Coroutine[] co_Gun1Rotate;
    private Coroutine[] co_Gun1Attack;

    private Transform tr_target;

    private Enemy m_enemy;

    private int totalgun;

    void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }

    void OnEnable()
    {
        // Reset before the loop so the count equals gunType1s.Count once OnEnable finishes.
        totalgun = 0;
        ResetParameter();
        if (tr_target == null)
        {
            // The target is only looked up while it is null, so later enables keep the transform
            // found the first time.
            tr_target = PlayerClient.instance.transform;
        }
        co_Gun1Rotate = new Coroutine[gunType1s.Count];
        co_Gun1Attack = new Coroutine[gunType1s.Count];

        for (int ii = 0; ii < gunType1s.Count; ii++)
        {
            // This runs on every enable, so the handler is removed first to keep a single one on
            // each gun when a pooled ship is reused.
            gunType1s[ii].delegateGunBreak -= StopGunType1Attack;
            gunType1s[ii].delegateGunBreak += StopGunType1Attack;
            totalgun++;
            // The rotation coroutines start on enable, so turrets track the player before the ship
            // starts attacking.
            co_Gun1Rotate[ii] = StartCoroutine(ie_GunRotate(trGunType1[ii], 5f));
        }
    }

    private void setEffectSimulateSpace()
    {
        for (int i = 0; i < effect.Length; i++)
        {
            var settings = effect[i].main;
            settings.customSimulationSpace = transform.parent;
        }
    }

    void StartAttack()
    {
        for (int i = 0; i < gunType1s.Count; i++)
        {
            // The attack coroutine must exist before StopAttack or a break handler passes it to
            // StopCoroutine.
            co_Gun1Attack[i] = StartCoroutine(ie_StartGunType1Attack(i));
            gunType1s[i].insideScreen = true;
            LevelManager.instance.listEnemy.Add(trGunType1[i]);
        }
        setEffectSimulateSpace();
    }
    void StopAttack()
    {
        for (int i = 0; i < gunType1s.Count; i++)
        {
            // Rotation also stops here, so turrets stop tracking until OnEnable starts them again.
            StopCoroutine(co_Gun1Rotate[i]);
            StopCoroutine(co_Gun1Attack[i]);
            gunType1s[i].insideScreen = false;
            LevelManager.instance.listEnemy.Remove(trGunType1[i]);
        }
    }

    IEnumerator ie_GunRotate(Transform trGun, float speedRotate)
    {
        while (true)
        {
            // The vector runs from the player to the gun; subtracting 90 degrees turns the gun's
            // up axis along it. For example, with the player straight below, atan2 gives 90 and z
            // is 0, so the gun's down axis faces the player.
            Vector3 tempAngle2point = trGun.position - tr_target.position;
            tempAngle2point.Normalize();
            Vector3 tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(tempAngle2point.y, tempAngle2point.x) * Mathf.Rad2Deg - 90);

            // At speed 5 and 60 frames per second the factor is about 0.083, so each frame closes
            // roughly 8% of the remaining angle.
            trGun.rotation = Quaternion.Lerp(trGun.rotation, Quaternion.Euler(tempAngle2bullet), speedRotate * Time.deltaTime);
            yield return null;
        }
    }
    IEnumerator ie_StartGunType1Attack(int index)
    {
        yield return new WaitForSeconds(Random.Range(0f, 2f));
        while (true)
        {
            // At difficulty 1 a burst is 4 shots 0.12 s apart, followed by a 1.4 s pause, so
            // bursts start every 1.88 s.
            for (int i = 0; i < paraGun1_maxBullet1Attack; i++)
            {
                // Spawn
                var trBullet = SimplePool.Spawn(bulletGunType1Prefab, firePointGunType1[index].position, firePointGunType1[index].rotation);
                yield return new WaitForSeconds(paraGun1_delayBulletSpawn);
            }
            yield return new WaitForSeconds(paraGun1_delayWaveAtttack);
        } 
    }
    

    /// <summary>
    /// For a difficulty outside 0 to 2 the fields keep their previous values; before any assignment
    /// the burst size is 0, and the firing loop then only waits.
    /// </summary>
    void ResetParameter()
    {
        // Harder difficulty adds a bullet per burst and takes 0.1 s off the pause between bursts;
        // shot spacing stays 0.12 s.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                paraGun1_delayWaveAtttack = 1.5f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 3;
                break;
            case 1:
                paraGun1_delayWaveAtttack = 1.4f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 4;
                break;
            case 2:
                paraGun1_delayWaveAtttack = 1.3f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 5;
                break;
        }
    }
    private void StopGunType1Attack(GunChildEnemy _gunchild)
    {
        // IndexOf gives -1 for a gun not in the list; its break still lowers the count.
        var index = gunType1s.IndexOf(_gunchild);
        if (index >= 0)
        {
            StopCoroutine(co_Gun1Rotate[index]);
            StopCoroutine(co_Gun1Attack[index]);
            LevelManager.instance.listEnemy.Remove(trGunType1[index]);
        }
        countGunBreak();
    }
    /// <summary>
    /// Only after every type-1 gun is broken does the ship add one kill.
    /// </summary>
    private void countGunBreak()
    {
        totalgun--;
        // Each break that leaves the count at or below zero adds another kill.
        if (totalgun <= 0)
        {
            LevelManager.instance.totalEnemyKilled++;
        }
    }
}
