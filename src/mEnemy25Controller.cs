/*
 * Gives a larger enemy two concurrent gun patterns, which the Enemy component starts and stops
 * through attack delegates hooked up in Awake. One pattern fires quick alternating bursts of small
 * bullets from the first two fire points. The other fires twelve-bullet spreads of large bullets
 * from the third and fourth. Both loop forever, read the difficulty once when they begin, and stop
 * together on StopAttack or disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mEnemy25Controller : MonoBehaviour
{
    private Enemy m_enemy;
    [Header("_____Attack Components_____")]
    public ParticleSystem[] MuzzleFlashs;
    public Transform[] FirePoints;
    public GameObject prefab_small_bullet, prefab_huge_bullet;
    public AudioSource audioShot1, audioShot2;

    private void Awake()
    {
        m_enemy = this.GetComponent<Enemy>();
        // Subscriptions happen once per object lifetime, so a pooled enemy keeps the same handlers
        // across reuse.
        m_enemy.delegateStartAttack += new Enemy.EnemyStartAttack(StartAttack);
        m_enemy.delegateStopAttack += new Enemy.EnemyStopAttack(StopAttack);
    }

    private void Start()
    {
        // Set in Start, so once per object lifetime rather than on each reuse.
        m_enemy.minMoveSpeed = 0.8f;
        m_enemy.maxMoveSpeed = 1.1f;
    }


    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ienumOnFire_1()
    {
        // Each wait is created once and reused in every loop. Difficulty 0, or any value not
        // listed, keeps these defaults of 3 shots per gun and a 3 second rest.
        YieldInstruction wait4fire = new WaitForSeconds(3);
        YieldInstruction delayShot = new WaitForSeconds(0.1f);
        YieldInstruction delay2gun = new WaitForSeconds(0.2f);
        int fireRate = 3;
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                wait4fire = new WaitForSeconds(2.5f);
                fireRate = 4;
                break;
            case 2:
                wait4fire = new WaitForSeconds(2f);
                fireRate = 4;
                break;
        }
        // This half second delay puts this pattern ahead of the heavy one, which waits 1.5 s.
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            // Each cycle runs two rounds of one gun and then the other. On difficulty 0 a round
            // takes 3 x 0.1 + 0.2 + 3 x 0.1 + 0.2 = 1.0 s, so 12 bullets leave in 2 s before the 3
            // s rest. On difficulty 1 it is 16 bullets in 2.4 s, then 2.5 s.
            for (int k = 0; k < 2; k++)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot1.Play();
                    SimplePool.Spawn(prefab_small_bullet, FirePoints[0].position, FirePoints[0].rotation);
                    yield return delayShot;
                }
                yield return delay2gun;
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot1.Play();
                    SimplePool.Spawn(prefab_small_bullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                yield return delay2gun;
            }
            yield return wait4fire;
        }
    }

    IEnumerator ienumOnFire_2()
    {
        YieldInstruction wait4fire = new WaitForSeconds(4);
        YieldInstruction delayShot = new WaitForSeconds(0.2f);
        YieldInstruction delay2gun = new WaitForSeconds(0.3f);
        int fireRate = 2;

        // Only the rest and the gap between guns change with difficulty; shots per gun stay at 2.
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                wait4fire = new WaitForSeconds(3.5f);
                delay2gun = new WaitForSeconds(0.25f);

                break;
            case 2:
                wait4fire = new WaitForSeconds(3f);
                delay2gun = new WaitForSeconds(0.2f);
                break;
        }
        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            for (int i = 0; i < fireRate; i++)
            {
                MuzzleFlashs[0].Play();
                audioShot2.Play();

                // Each shot is four fans of three, 10 degrees apart: along the fire point, at -90,
                // at +90 and at 180 from it, where +190 and +170 bracket the rear.
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z - 10));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 10));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z - 90));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z - 100));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z - 80));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 90));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 80));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 100));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 180));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 190));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[2].position, Quaternion.Euler(0f, 0f, FirePoints[2].eulerAngles.z + 170));
                // A cycle sends 2 x 12 = 24 bullets from each gun, 48 in all. On difficulty 0 it
                // lasts 2 x 0.2 + 0.3 + 2 x 0.2 + 4 = 5.1 s.
                yield return delayShot;
            }
            yield return delay2gun;
            for (int i = 0; i < fireRate; i++)
            {
                MuzzleFlashs[1].Play();
                audioShot2.Play();

                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z - 10));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 10));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z - 90));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z - 100));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z - 80));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 90));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 80));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 100));
                // The order differs from the first gun's block, but the same twelve angles result.
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 190));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 180));
                SimplePool.Spawn(prefab_huge_bullet, FirePoints[3].position, Quaternion.Euler(0f, 0f, FirePoints[3].eulerAngles.z + 170));
                yield return delayShot;
            }
            yield return wait4fire;
        }
    }
    /// <summary>
    /// Both patterns start together, and calling this again before StopAttack runs a second copy of
    /// each alongside the first.
    /// </summary>
    void OnFire()
    {
        StartCoroutine(ienumOnFire_1());
        StartCoroutine(ienumOnFire_2());
    }
    void StartAttack()
    {
        OnFire();
    }

    void StopAttack()
    {
        // This stops both fire patterns at once, since they are the only coroutines this component
        // starts.
        StopAllCoroutines();
    }
}
