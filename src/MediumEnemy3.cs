/*
 * Runs two independent repeating fire patterns for a medium enemy while it is enabled: a missile
 * every few seconds, and a burst of two paired small-bullet volleys. ResetFireRate sets the random
 * gap range from the difficulty before both coroutines start. Both loops run until OnDisable stops
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MediumEnemy3 : MonoBehaviour
{
    public GameObject MissileBullet, smallBullet;
    public Transform firePoint, firePoint_left, firePoint_right;
    public ParticleSystem FireEffect_left, FireEffect_right;
    private float minRandom, maxRandom;
    public AudioSource ShotEffect, MissileEffect;

    private void ResetFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                // On difficulty 1 each gap is drawn from 2.5 to 3 seconds. Any other value keeps
                // the previous range, which starts at 0 to 0.
                minRandom = 3.5f;
                maxRandom = 4f;
                break;
            case 1:
                minRandom = 2.5f;
                maxRandom = 3f;

                break;
            case 2:
                minRandom = 1.5f;
                maxRandom = 2.5f;

                break;
        }
    }
    void Awake()
    {

    }
    private void OnEnable()
    {
        ResetFireRate();
        StartCoroutine(SpawnBullet());
        StartCoroutine(SpawnSmallBullet());
    }

    IEnumerator SpawnBullet()
    {
        yield return new WaitForSeconds(Random.Range(1f, 2f));
        while (true)
        {
            MissileEffect.Play();
            // Missiles spawn as children of this enemy, rotated to -90 degrees about z.
            SimplePool.Spawn(MissileBullet, firePoint.position, Quaternion.Euler(0, 0, -90f)).transform.parent=transform;
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));

        }
    }

    IEnumerator SpawnSmallBullet()
    {
        yield return new WaitForSeconds(Random.Range(1f, 1.5f));
        // One WaitForSeconds is created and reused for the 0.15 second gap between the two volleys
        // of every burst.
        YieldInstruction delayShot = new WaitForSeconds(0.15f);
        while (true)
        {
            SimplePool.Spawn(smallBullet, firePoint_left.position, firePoint_left.rotation);
            SimplePool.Spawn(smallBullet, firePoint_right.position, firePoint_right.rotation);
            FireEffect_left.Play();
            FireEffect_right.Play();
            ShotEffect.Play();
            yield return delayShot;
            SimplePool.Spawn(smallBullet, firePoint_left.position, firePoint_left.rotation);
            SimplePool.Spawn(smallBullet, firePoint_right.position, firePoint_right.rotation);
            FireEffect_left.Play();
            FireEffect_right.Play();
            ShotEffect.Play();
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));
        }
    }
    private void OnDisable()
    {
        StopAllCoroutines();
        // Only children from index 6 onward are switched off, which covers attached missiles.
        // Adding a child to the prefab ahead of them changes which ones get hidden.
        for (int a = 6; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.SetActive(false);
        }
    }
}
