/*
 * Turret with three groups of four fire points, at indices 0–3, 4–7 and 8–11. Each group runs its
 * own endless firing loop. The groups start one after another, delayChangeGun apart, after a 1 s
 * lead-in, so listFirePoint needs at least 12 entries. Example on Crazy: the groups start at 1 s,
 * 1.2 s and 1.4 s, and each fires four volleys 0.2 s apart and then waits 1.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FixedBunker2 : MonoBehaviour
{
    public GameObject BulletPrefabs;
    public Transform[] listFirePoint;

    private float delaySpawn, delayChangeGun, delayBullet;
    private int maxbullet1Attack;
    private Transform parentBullet;
    private AudioSource audio_shot;
    private Enemy m_enemy;

    void Awake()
    {
        audio_shot = GetComponent<AudioSource>();
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }

    void OnEnable()
    {
        ResetParameter();
    }

    IEnumerator StartSpawnBullet()
    {
        yield return null;
        parentBullet = GetComponent<Enemy>().tr_parentBullet;

        yield return new WaitForSeconds(1);
        // This coroutine only starts the three group loops and then ends; the loops keep running
        // on their own.
        StartCoroutine(BarrelSpawn(0));

        yield return new WaitForSeconds(delayChangeGun);
        StartCoroutine(BarrelSpawn(4));

        yield return new WaitForSeconds(delayChangeGun);
        StartCoroutine(BarrelSpawn(8));
    }

    IEnumerator BarrelSpawn(int startIndex)
    {
        while (true)
        {
            for (int j = 0; j < maxbullet1Attack; j++)
            {
                for (int i = 0; i < 4; i++)
                {
                    audio_shot.Play();
                    // startIndex shifts the 0–3 range to this group's four fire points.
                    SimplePool.Spawn(BulletPrefabs, listFirePoint[i + startIndex].position, listFirePoint[i + startIndex].rotation).transform.parent = parentBullet;
                }

                yield return new WaitForSeconds(delayBullet);
            }
            // One cycle for a group lasts maxbullet1Attack × delayBullet + delaySpawn; on Normal
            // that is 2 × 0.2 + 1.7 = 2.1 s.
            yield return new WaitForSeconds(delaySpawn);
        }

    }

    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case StaticVariable.DifficultlyType.Normal:
                delaySpawn = 1.7f;
                delayChangeGun = 0.3f;
                delayBullet = 0.2f;
                maxbullet1Attack = 2;
                break;
            case StaticVariable.DifficultlyType.Hard:
                delaySpawn = 1.6f;
                delayChangeGun = 0.25f;
                delayBullet = 0.2f;
                maxbullet1Attack = 3;
                break;
            case StaticVariable.DifficultlyType.Crazy:
                delaySpawn = 1.5f;
                delayChangeGun = 0.2f;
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
        // All three group loops and the starter were started on this component, so this one call
        // stops them all.
        StopAllCoroutines();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
