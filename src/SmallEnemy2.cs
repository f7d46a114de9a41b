/*
 * Enemy firing script that spawns one pooled bullet at FirePoint after each random wait, with the
 * wait range picked by difficulty on every enable. The Enemy's start-attack and stop-attack
 * delegates, as well as enabling and disabling, start and stop the firing coroutine.
 */
using System.Collections;
using UnityEngine;

public class SmallEnemy2 : MonoBehaviour
{
    public GameObject BulletPrefabs;

    private float minRandom;
    private float maxRandom;

    public Transform FirePoint;

    private Enemy m_enemy;

    #region Cac Ham It Su Dung
    private void ResetFireRate()
    {
        // Difficulty 0 waits 5 to 7 seconds between shots. Unknown difficulty values keep the
        // previous range, which is 0 to 0 at first.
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
        // A random 0–2 second offset before the first wait staggers enemies spawned at the same
        // moment.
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
