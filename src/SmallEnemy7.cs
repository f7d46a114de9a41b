/*
 * Enemy firing script that fires two bullets at once, one from each fire point, with slower
 * per-difficulty waits than the other small enemies. Enabling and the Enemy's start-attack
 * delegate start the loop; disabling and the stop-attack delegate stop it.
 */
using System.Collections;
using UnityEngine;

public class SmallEnemy7 : MonoBehaviour
{
    public GameObject BulletPrefabs;

    private float minRandom;
    private float maxRandom;

    public Transform FirePoint1;
    public Transform FirePoint2;

    private Enemy m_enemy;

    #region Cac Ham It Su Dung
    private void ResetFireRate()
    {
        // Difficulty 0 waits 5 to 6 seconds and difficulty 2 waits 4 to 4.5. Other values keep the
        // previous range, 0 to 0 at first.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 5;
                maxRandom = 6;
                break;
            case 1:
                minRandom = 5f;
                maxRandom = 5.5f;
                break;
            case 2:
                minRandom = 4f;
                maxRandom = 4.5f;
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
        // The start delay here runs up to 5 seconds. The first volley fires right after it,
        // because the wait follows the spawn.
        yield return new WaitForSeconds(Random.Range(0f, 5f));

        while (true)
        {
            SimplePool.Spawn(BulletPrefabs, FirePoint1.position, FirePoint1.rotation);
            SimplePool.Spawn(BulletPrefabs, FirePoint2.position, FirePoint2.rotation);
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));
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
