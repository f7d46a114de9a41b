/*
 * Fires rockets from two tubes in repeating waves while its Enemy is in an attack phase. Awake
 * subscribes StartAttack and StopAttack to the Enemy's delegates, and OnEnable picks wave size and
 * delays by difficulty. On hard, a wave fires rockets at 0, 0.3, 0.8 and 1.1 s, ends at 1.6 s, and
 * the next starts 4 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Submarine : MonoBehaviour
{
    public GameObject rocketPrefab;
    [SerializeField]
    Transform[] firePoint;

    private int maxBulletSpawn;
    private float delaySpawn2Tube;
    private float delayWaveAttack;
    private float delaySpawnBullet;
    private Enemy m_enemy;
    private void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }
    private void OnEnable()
    {
        ResetParameter();
    }
    IEnumerator CorouAttack()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f,2f));
        while (true)
        {
            for (int i = 0; i < maxBulletSpawn; i ++)
            {
                //shoot
                var rocket = SimplePool.Spawn(rocketPrefab, firePoint[0].position, Quaternion.identity);
                // Rockets are parented to the submarine so they move with it until RocketSubmarine
                // detaches them at launch.
                rocket.transform.parent = transform;
                yield return new WaitForSeconds(delaySpawn2Tube);
                var rocket2 = SimplePool.Spawn(rocketPrefab, firePoint[1].position, Quaternion.identity);
                rocket2.transform.parent = transform;
                yield return new WaitForSeconds(delaySpawnBullet);
            }
            yield return new WaitForSeconds(delayWaveAttack);
        }
    }

    void StartAttack()
    {
        // Each call starts another loop, so two calls without StopAttack in between run two loops
        // at once.
        StartCoroutine(CorouAttack());
    }

    void StopAttack()
    {
        // This ends every coroutine on this component, not only the attack loop.
        StopAllCoroutines();
    }

    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxBulletSpawn = 1;
                delaySpawn2Tube = 0.3f;
                delayWaveAttack = 3f;
                delaySpawnBullet = 0.5f;
                break;

            case 1:
                maxBulletSpawn = 2;
                delaySpawn2Tube = 0.3f;
                delayWaveAttack = 4f;
                delaySpawnBullet = 0.5f;
                break;

            case 2:
                maxBulletSpawn = 2;
                delaySpawn2Tube = 0.3f;
                delayWaveAttack = 3.5f;
                delaySpawnBullet = 0.5f;
                break;
        }
    }
}
