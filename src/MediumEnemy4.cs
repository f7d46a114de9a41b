/*
 * Turns a medium enemy through a looping tween cycle. An idle rotation leads either to an attack
 * rotation with volleys from every fire point or, when BunkerLaser is set, to a rotation with four
 * lasers on, and then back to idle. DOTween OnComplete callbacks chain each step, and the easing
 * curve shapes every turn. OnDisable kills the tweens and coroutines, so no callback resumes the
 * cycle on a disabled object.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MediumEnemy4 : MonoBehaviour
{
    public GameObject SmallBullet;
    public AnimationCurve _cuver;
    private float minRandom, maxRandom;
    public Transform[] FirePoint = new Transform[4];
    public GameObject[] LineLaser = new GameObject[4];
    public bool BunkerLaser = false;
    private AudioSource soundShotEffect;
    private void ResetFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 3f;
                maxRandom = 3.2f;
                break;
            case 1:
                minRandom = 2f;
                maxRandom = 2.7f;
                break;
            case 2:
                minRandom = 1.2f;
                maxRandom = 1.7f;
                break;
        }
    }
    void Awake()
    {
    }
    private void OnEnable()
    {
        if (soundShotEffect == null)
        {
            soundShotEffect = GetComponent<AudioSource>();
        }
        ResetFireRate();
        RotateIdle();
    }

    IEnumerator SpawnBullet(int totalBullet, float timeAttack)
    {
        // Timing scales with the attack turn. With 6 volleys over 1.5 seconds, the first waits
        // 1.5/9 = 0.17 s and each gap is 1.5/15 = 0.1 s, so the last volley fires at about 0.67 s,
        // inside the turn.
        yield return new WaitForSeconds(timeAttack / (totalBullet + 3));
        for (int i = 0; i < totalBullet; i++)
        {
            for (int a = 0; a < FirePoint.Length; a++)
            {
                soundShotEffect.Play();
                SimplePool.Spawn(SmallBullet, FirePoint[a].position, FirePoint[a].rotation);
            }
            yield return new WaitForSeconds(timeAttack / (totalBullet + 9));

        }
    }

    void RotateIdle()
    {
        // Stops the volley coroutine left over from the previous attack turn before the next cycle
        // begins.
        StopAllCoroutines();
        int rotate = 0;
        // Integer Random.Range excludes its upper bound, so this picks 0 or 1, and the turn is
        // -180 to -101 or 100 to 179 degrees.
        if (Random.Range(0, 2) == 1)
        {
            rotate = Random.Range(-180, -100);
        }
        else
        {
            rotate = Random.Range(100, 180);
        }
        if (BunkerLaser)
        {
            transform.DORotate(new Vector3(0, 0, transform.eulerAngles.z + rotate), Random.Range(minRandom, maxRandom)).SetEase(_cuver).OnComplete(ActiveLaser);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, transform.eulerAngles.z + rotate), Random.Range(minRandom, maxRandom)).SetEase(_cuver).OnComplete(RotateAttack);
        }
    }

    private void RotateAttack()
    {
        float time=Random.Range(1f, 2f);
        int rotate = 0;
        if (Random.Range(0, 2) == 1)
        {
            rotate = Random.Range(-100, -70);
        }
        else
        {
            rotate = Random.Range(70, 100);
        }
        // The volley count is 5, 6 or 7, spread over the same duration as this turn.
        StartCoroutine(SpawnBullet(Random.Range(5, 8), time));
        transform.DORotate(new Vector3(0, 0, transform.eulerAngles.z + rotate),time).SetEase(_cuver).OnComplete(RotateIdle);
    }
    private void OnDisable()
    {
        if (BunkerLaser)
        {
            SetLaserToDefault();
        }
        StopAllCoroutines();
        transform.DOKill();
    }
    void ActiveLaser()
    {
        // Lasers switched on here are switched off again, with their animator flag cleared, only
        // by SetLaserToDefault on disable.
        for (int a = 0; a < 4; a++)
        {
            LineLaser[a].SetActive(true);
        }
        float time = Random.Range(3f, 4f);
        soundShotEffect.PlayDelayed(1.3f);
        int rotate = 0;
        if (Random.Range(0, 2) == 1)
        {
            rotate = Random.Range(-100, -70);
        }
        else
        {
            rotate = Random.Range(70, 100);
        }
        transform.DORotate(new Vector3(0, 0, transform.eulerAngles.z + rotate), time).SetEase(_cuver).OnComplete(RotateIdle);
    }
    void SetLaserToDefault()
    {
        for (int a = 0; a < LineLaser.Length; a++)
        {
            LineLaser[a].GetComponent<Animator>().SetBool("active", false);
            LineLaser[a].SetActive(false);
        }
    }
}
