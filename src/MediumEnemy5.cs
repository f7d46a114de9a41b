/*
 * Enemy with two laser lines that sweep back and forth and are switched on at random intervals.
 * OnEnable reads the interval range for the current difficulty, starts the activation loop and
 * begins an endless ±10 degree ping-pong tween on each line. OnDisable kills the tweens, resets
 * both lines to mirrored start angles and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MediumEnemy5 : MonoBehaviour
{
    public GameObject LineLaser1, LineLaser2;
    private float minRandom;
    private float maxRandom;
    public AudioSource sound_activelaser;

    private void ResetFireRate()
    {
        // Difficulty 0, 1 and 2 give intervals of 3–4, 2–3 and 2–2.5 s. Other values keep the
        // previous range.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 3; maxRandom = 4;
                break;
            case 1:
                minRandom = 2; maxRandom = 3;
                break;
            case 2:
                minRandom = 2; maxRandom = 2.5f;
                break;
        }
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        ResetFireRate();
        StartCoroutine(threadActtack());
        RotateToAngle(LineLaser1.transform, 10, 2);
        RotateToAngle(LineLaser2.transform, -10, 2);
    }

    private IEnumerator threadActtack()
    {
        // The random start delay staggers several of these enemies so they don't fire in step.
        yield return new WaitForSeconds(Random.Range(0.2f, 0.7f));
        while (true)
        {
            LineLaser1.SetActive(true);
            LineLaser2.SetActive(true);
            yield return new WaitForSeconds(0.7f);
            sound_activelaser.Play();
            // The 0.7 s already waited is subtracted, so a whole cycle lasts Random(min, max). On
            // difficulty 0 that is 3–4 s.
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom) - 0.7f);
        }
    }

    private void OnDisable()
    {
        LineLaser1.transform.DOKill();
        LineLaser2.transform.DOKill();
        // Each line is reset to the opposite side of the angle its sweep first heads for, so the
        // next enable starts with a full 20 degree swing.
        LineLaser1.transform.localRotation = Quaternion.Euler(0, 0, -10);
        LineLaser2.transform.localRotation = Quaternion.Euler(0, 0, 10);
        StopAllCoroutines();
    }

    /// <summary>
    /// Each finished tween starts another toward the negated angle, over the same duration: 10,
    /// then -10, then 10, and so on. The chain only ends when DOKill runs on the transform.
    /// </summary>
    private void RotateToAngle(Transform _tranform, float targetAngle, float _duration)
    {
        _tranform.DOLocalRotate(new Vector3(0, 0, targetAngle), _duration)
            .OnComplete(() =>
            {
                RotateToAngle(_tranform, -targetAngle, _duration);
            });
    }
}
