/*
 * Enemy firing script that shoots from two fire points at once after each random wait, with the
 * wait range chosen by difficulty when the object is enabled. The Enemy's start-attack and
 * stop-attack delegates, as well as enabling and disabling, drive the firing coroutine.
 */
using System.Collections;
using UnityEngine;

public class SmallEnemy3 : MonoBehaviour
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
        // Difficulty 2 waits between 2.5 and 3 seconds. Values outside 0–2 leave the range
        // unchanged, 0 to 0 before any set.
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
        // A random 0–2 second start delay spreads out enemies spawned together.
        yield return new WaitForSeconds(Random.Range(0f, 2f));

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));

            // Both bullets spawn in the same frame, so each volley is two shots.
            SimplePool.Spawn(BulletPrefabs, FirePoint1.position, FirePoint1.rotation);
            SimplePool.Spawn(BulletPrefabs, FirePoint2.position, FirePoint2.rotation);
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
