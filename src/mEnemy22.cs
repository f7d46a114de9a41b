/*
 * Drops bombs from firePoint as the enemy crosses the screen. Each enable picks the bomb count by
 * difficulty and starts a coroutine. That coroutine splits the span ahead into equal slices and
 * picks one random x per slice, ordered in the direction of travel. It spawns a pooled bomb each
 * time the enemy passes the next point, treating an enemy right of centre as moving left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class mEnemy22 : MonoBehaviour
{
    public GameObject BombPrefab;
    public Transform firePoint;

    private int maxFallingBomb;
    void Start()
    {

    }
    private void OnEnable()
    {
        ResetParameter();
        StartCoroutine(CheckPointFallingBomb());
    }



    IEnumerator CheckPointFallingBomb()
    {
        // Position is read after one frame, so placement done right after enabling is seen.
        yield return null;
        List<float> listPointFallingBomb = new List<float>();
        float lengthPart = 0f;
        float rangeFallingBomb = GeneralData.ScreenRangeX - 1f;
        if (Mathf.Abs(transform.position.x) > rangeFallingBomb)
        {
            // Outside the range, the whole width from -range to +range is split. With ScreenRangeX
            // 9 and 3 bombs, the range is 8 and slices are about 5.33 wide: [-8,-2.67],
            // [-2.67,2.67] and [2.67,8].
            lengthPart = (2 * rangeFallingBomb) / maxFallingBomb;
            for (int i = 0; i < maxFallingBomb; i++)
            {
                listPointFallingBomb.Add(Random.Range(-rangeFallingBomb + lengthPart * i, -rangeFallingBomb + lengthPart * (i + 1)));
            }
            if (transform.position.x > 0)
            {
                // The list is built in rising x, so it is reversed for an enemy on the right,
                // which meets the highest x first.
                listPointFallingBomb.Reverse();
            }
        }
        else
        {
            // Starting inside the range, slices cover only the span ahead of the enemy: from
            // -|x| to +range on the left, and from -range to +x on the right.
            lengthPart = (rangeFallingBomb + Mathf.Abs(transform.position.x)) / maxFallingBomb;
            // With range 8, x = 3 and 2 bombs, slices are 5.5 wide from -8, giving [-8,-2.5] and
            // [-2.5,3].
            float startFallingBomb = transform.position.x > 0 ? -rangeFallingBomb : -Mathf.Abs(transform.position.x);
            for (int i = 0; i < maxFallingBomb; i++)
            {
                listPointFallingBomb.Add(Random.Range(startFallingBomb + lengthPart * i, startFallingBomb + lengthPart * (i + 1)));
            }
            if (transform.position.x > 0)
            {
                listPointFallingBomb.Reverse();
            }
        }
        if (transform.position.x > 0)
        {
            for (int i = 0; i < listPointFallingBomb.Count; i++)
            {
                // Each bomb waits until the enemy has passed its point, in list order, so a point
                // already behind the enemy releases at once.
                while (!(transform.position.x < listPointFallingBomb[i]))
                {
                    yield return null;
                }
                //SpawnBomb
                SimplePool.Spawn(BombPrefab, firePoint.position, Quaternion.identity);
            }
        }
        else
        {
            for (int i = 0; i < listPointFallingBomb.Count; i++)
            {
                while (!(transform.position.x > listPointFallingBomb[i]))
                {
                    yield return null;
                }
                SimplePool.Spawn(BombPrefab, firePoint.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Difficulty values other than 0, 1 or 2 keep the previous bomb count.
    /// </summary>
    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxFallingBomb = 2;
                break;

            case 1:
                maxFallingBomb = 3;
                break;

            case 2:
                maxFallingBomb = 4;
                break;

        }
    }
}
