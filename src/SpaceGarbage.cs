/*
 * Sends a randomly chosen, randomly sized piece of debris across the screen from one side edge to
 * the other while it spins, then returns it to the pool on arrival. The move starts one frame
 * after enabling. The starting side depends on whether the object sits left or right of x = 0 at
 * that moment.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SpaceGarbage : MonoBehaviour
{
    [SerializeField]
    private Transform contentTypeGarbage;
    private float deltaRotate;
    private Vector3 targetPos;
    private float speedMove;
    private float randomSize;

    private void OnEnable()
    {
        StartCoroutine(delayMove());
    }

    private IEnumerator delayMove()
    {
        // startMove reads transform.position.x, so this one-frame wait lets a position set after
        // enabling within the same frame be seen.
        yield return null;
        startMove();
    }

    private void startMove()
    {
        // This clears any move tween left over from a previous pooled use.
        transform.DOKill();
        if (transform.position.x < 0)
        {
            transform.position = new Vector3(-GeneralData.ScreenRangeX - 2f, Random.Range(-GeneralData.ScreenRangeY + 4f, GeneralData.ScreenRangeY + 2f), 0);
        }
        else
        {
            transform.position = new Vector3(GeneralData.ScreenRangeX + 2f, Random.Range(-GeneralData.ScreenRangeY + 4f, GeneralData.ScreenRangeY + 2f), 0);
        }

        for (int i = 0; i < contentTypeGarbage.childCount; i++)
        {
            contentTypeGarbage.GetChild(i).gameObject.SetActive(false);
        }

        // All variants are hidden first, then exactly one random child is shown. The integer Range
        // excludes childCount.
        contentTypeGarbage.GetChild(Random.Range(0, contentTypeGarbage.childCount)).gameObject.SetActive(true);

        deltaRotate = Random.Range(-2.5f, 2.5f);
        if (transform.position.x < 0)
        {
            targetPos = new Vector3(GeneralData.ScreenRangeX + 2f, Random.Range(-GeneralData.ScreenRangeY, GeneralData.ScreenRangeY), 0);
        }
        else
        {
            targetPos = new Vector3(-GeneralData.ScreenRangeX - 2f, Random.Range(-GeneralData.ScreenRangeY, GeneralData.ScreenRangeY), 0);
        }
        speedMove = Random.Range(1f, 1.5f);
        randomSize = Random.Range(.5f, 0.9f);
        transform.localScale = new Vector3(randomSize, randomSize, 1);
        // With SetSpeedBased, speedMove is in units per second rather than a duration, so the trip
        // time grows with the distance.
        transform.DOMove(targetPos, speedMove).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
        {
            SimplePool.Despawn(gameObject);
        });
    }

    private void Update()
    {
        // Spin is deltaRotate degrees per frame, between -2.5 and 2.5, scaled by timeScale so it
        // stops while the game is paused.
        transform.Rotate(0, 0, deltaRotate * Time.timeScale);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
