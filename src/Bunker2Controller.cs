/*
 * Fires a single missile launcher in repeating volleys while its Enemy component signals an
 * attack. Awake subscribes StartAttack and StopAttack to the Enemy delegates. OnEnable chooses the
 * gap between missiles from the difficulty. The shooting coroutine alternates a 2 s pause with
 * three missiles, and it stops on StopAttack or when the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bunker2Controller : MonoBehaviour
{
    public Transform firePoint;
    public ParticleSystem muzzleFlash;
    public GameObject missile;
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
        // Difficulty 0, 1 and 2 give 0.8, 0.65 and 0.5 s between missiles. Any other value keeps
        // whatever delay was set before.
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

    private IEnumerator threadShoot()
    {
        var wait4Fire = new WaitForSeconds(2);
        while (true)
        {
            yield return wait4Fire;
            // On difficulty 1 one cycle takes 2 + 3 × 0.65 = 3.95 s.
            for (int i = 0; i < 3; i ++)
            {
                muzzleFlash.Play();
                missileSound.Play();
                SimplePool.Spawn(missile, firePoint.position, firePoint.rotation);
                yield return delayShot;
            }
        }
    }

    private void StartAttack()
    {
        StartCoroutine(threadShoot());
    }

    private void StopAttack()
    {
        StopAllCoroutines();
    }
}
