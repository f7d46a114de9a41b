/*
 * Once StartFire is called, fires a pair of bullets from two spawn points at random intervals,
 * after setting the health manager's isHurt flag and adding this transform to the level's enemy
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gun1Boss3Controller : MonoBehaviour
{
    public Boss3Controller m_controller;
    public GameObject bullet, burnEffect;
    public ParticleSystem spark;
    AudioSource shot_sound_effect;
    Animator CollisionSignalAnimator;
    GameObject CollisionSignal;
    public Transform[] spawnPoints;
    int hashCollision;

    Boss3HealthManager health_manager;

    private void Awake() {
        health_manager = GetComponent<Boss3HealthManager>();
        shot_sound_effect = GetComponent<AudioSource>();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator threadFire()
    {
        while (true)
        {
            // A new 1–3 second wait is drawn before each pair. Both bullets take the first spawn
            // point's rotation.
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            spark.Play();
            shot_sound_effect.Play();
            SimplePool.Spawn(bullet, spawnPoints[0].position, spawnPoints[0].rotation);
            SimplePool.Spawn(bullet, spawnPoints[1].position, spawnPoints[0].rotation);
        }
    }

    public void StartFire()
    {
        health_manager.isHurt = true;
        LevelManager.instance.listEnemy.Add(transform);
        StartCoroutine(threadFire());
    }
}
