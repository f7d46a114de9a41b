/*
 * Twin missile launcher driven by its Enemy component's start and stop attack delegates. Awake
 * subscribes to them, and OnEnable picks the missile gap from the difficulty. Each volley spawns
 * one missile at each of the first two fire points at the same moment. A cycle is a 2 s pause and
 * then three such volleys, six missiles in all. StopAttack or disabling ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bunker2RedController : MonoBehaviour
{
    public GameObject prefab_missile;
    /// <summary>
    /// Needs at least two entries; only indices 0 and 1 are fired from.
    /// </summary>
    public Transform[] FirePoints;
    public ParticleSystem muzzleFlash;
    private AudioSource missileSound;
    private WaitForSeconds delayShot;
    private Enemy m_enemy;

    private void Awake()
    {
        missileSound = GetComponent<AudioSource>();
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += new Enemy.EnemyStartAttack(StartAttack);
        m_enemy.delegateStopAttack += new Enemy.EnemyStopAttack(StopAttack);
    }

    private void OnEnable()
    {
        // Difficulty 0, 1 and 2 map to 0.8, 0.65 and 0.5 s between volleys. Other values leave
        // delayShot unchanged.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                delayShot = new WaitForSeconds(0.8f);
                break;
            case 1:
                delayShot = new WaitForSeconds(0.65f);
                break;
            case 2:
                delayShot = new WaitForSeconds(0.5f);
                break;
            default:
                break;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator threadFire()
    {
        var wait4Fire = new WaitForSeconds(2);
        while (true)
        {
            yield return wait4Fire;
            for (int i = 0; i < 3; i ++)
            {
                muzzleFlash.Play();
                missileSound.Play();
                SimplePool.Spawn(prefab_missile, FirePoints[0].position, FirePoints[0].rotation);
                SimplePool.Spawn(prefab_missile, FirePoints[1].position, FirePoints[1].rotation);
                yield return delayShot;
            }
        }
    }

    private void StartAttack()
    {
        StartCoroutine(threadFire());
    }

    private void StopAttack()
    {
        StopAllCoroutines();
    }
}
