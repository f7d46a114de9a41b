/*
 * Turret that fires bursts from every fire point at once while its Enemy asks it to attack. Awake
 * connects StartAttack and StopAttack to the Enemy's delegates, and each enable sets burst size
 * and timing by difficulty. The firing coroutine loops until StopAttack or disabling stops it.
 * Example on Hard: three volleys 0.2 s apart, then a 1 s pause, repeated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FixedBunker1 : MonoBehaviour
{
    public GameObject BulletPrefabs;
    public Transform[] listFirePoint;
    public Animator Animator_Barrel;

    private float delaySpawn, delayBullet;
    private int maxbullet1Attack;
    private Transform parentBullet;
    private AudioSource audio_shot;
    private Enemy m_enemy;

    void Awake()
    {
        audio_shot = GetComponent<AudioSource>();
        m_enemy = GetComponent<Enemy>();
        // The handlers are added in Awake, which runs only once, so they are not added a second
        // time when the object is enabled again.
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }

    void OnEnable()
    {
        ResetParameter();
    }

    IEnumerator StartSpawnBullet()
    {
        // Waits one frame before reading the Enemy's bullet parent.
        yield return null;
        parentBullet = GetComponent<Enemy>().tr_parentBullet;
        while (true)
        {
            for (int j = 0; j < maxbullet1Attack; j++)
            {
                for (int i = 0; i < listFirePoint.Length; i++)
                {
                    audio_shot.Play();
                    // Each fire point spawns one bullet per volley, and every bullet is parented
                    // under the Enemy's bullet container.
                    SimplePool.Spawn(BulletPrefabs, listFirePoint[i].position, listFirePoint[i].rotation).transform.parent = parentBullet;
                }
                // The barrel's attack animation restarts from time 0 on every volley.
                Animator_Barrel.Play("attack", 0, 0f);
                yield return new WaitForSeconds(delayBullet);
            }
            yield return new WaitForSeconds(delaySpawn);
        }
    }

    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case StaticVariable.DifficultlyType.Normal:
                delaySpawn = 1;
                delayBullet = 0.2f;
                maxbullet1Attack = 2;
                break;
            case StaticVariable.DifficultlyType.Hard:
                delaySpawn = 1;
                delayBullet = 0.2f;
                maxbullet1Attack = 3;
                break;
            case StaticVariable.DifficultlyType.Crazy:
                delaySpawn = 1;
                delayBullet = 0.2f;
                maxbullet1Attack = 4;
                break;
        }
    }

    void StartAttack()
    {
        StartCoroutine(StartSpawnBullet());
    }

    void StopAttack()
    {
        // Stopping all coroutines ends the endless firing loop; StartAttack has to be called again
        // to resume.
        StopAllCoroutines();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
