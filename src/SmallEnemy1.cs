/*
 * Makes an enemy fire one pooled bullet from FirePoint at random intervals, with the interval
 * range set by difficulty. Firing starts when the object is enabled or when the Enemy raises its
 * start-attack delegate. It stops when the object is disabled or on the stop-attack delegate.
 */
using System.Collections;
using UnityEngine;

public class SmallEnemy1 : MonoBehaviour
{
    public GameObject BulletPrefabs;

    private float minRandom;
    private float maxRandom;

    public Transform FirePoint;

    private Enemy m_enemy;

    #region Cac Ham It Su Dung
    private void ResetFireRate()
    {
        // Difficulty 1 gives waits between 3 and 3.5 seconds. Any value other than 0, 1 or 2 keeps
        // the previous range, which is 0 to 0 before the first set.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 5;
                maxRandom = 7;
                break;
            case 1:
                minRandom = 3;
                maxRandom = 3.5f;
                break;
            case 2:
                minRandom = 2.5f;
                maxRandom = 3;
                break;
        }
    }

    #region Unity Func
    private void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }

    private void OnEnable()
    {
        ResetFireRate();
        StartAttack();
    }

    private void OnDisable()
    {
        StopAttack();
    }
    #endregion
    #endregion

    private IEnumerator StartFire()
    {
        // A random start delay of 0–2 seconds keeps enemies that spawn together from firing in
        // step.
        yield return new WaitForSeconds(Random.Range(0f, 2f));

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));
            SimplePool.Spawn(BulletPrefabs, FirePoint.position, FirePoint.rotation);
        }
    }

    private void StartAttack()
    {
        StartCoroutine(StartFire());
    }

    private void StopAttack()
    {
        StopAllCoroutines();
    }
}
