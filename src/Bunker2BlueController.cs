/*
 * Drives a turret that fires bursts of pooled bullets while its Enemy component signals an attack.
 * Awake hooks StartAttack and StopAttack onto the Enemy start and stop delegates. StartAttack runs
 * a firing loop whose burst count depends on difficulty. StopAttack and OnDisable end it by
 * stopping every coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bunker2BlueController : MonoBehaviour
{
    public GameObject prefab_bullet;
    public Transform FirePoint;
    private ParticleSystem spark;
    private AudioSource shotSoundEffect;
    private Enemy m_enemy;

    private void Awake()
    {
        // FirePoint must carry a ParticleSystem; it is played as the spark on each shot.
        spark = FirePoint.GetComponent<ParticleSystem>();
        shotSoundEffect = GetComponent<AudioSource>();
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += new Enemy.EnemyStartAttack(StartAttack);
        m_enemy.delegateStopAttack += new Enemy.EnemyStopAttack(StopAttack);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator threadFire(int fireRate)
    {
        var delay = new WaitForSeconds(0.15f);
        var delayShot = new WaitForSeconds(0.3f);
        var wait4fire = new WaitForSeconds(2);
        while (true)
        {
            yield return wait4fire;
            // fireRate is difficulty + 1. On difficulty 2, for example, each cycle is 2 s idle and
            // then 3 bursts of 6 bullets, 18 shots in all.
            for (int i = 0; i < fireRate; i++)
            {
                for (int j = 0; j < 6; j ++)
                {
                    // The sound restarts only once it has finished, so rapid shots don't cut it
                    // off each time.
                    if (!shotSoundEffect.isPlaying)
                        shotSoundEffect.Play();
                    spark.Play();
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, FirePoint.rotation);
                    yield return delay;
                }
                yield return delayShot;
            }
        }
    }

    private void StartAttack()
    {
        StartCoroutine(threadFire(StaticVariable.Choose_difficultly + 1));
    }

    private void StopAttack()
    {
        StopAllCoroutines();
    }
}
