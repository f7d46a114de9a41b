/*
 * Moves a two-handed enemy along curved paths across the screen and fires short bullet bursts from
 * both hands after each move. OnEnable sets burst size and timings by difficulty and starts the
 * first move after one second. Each move tweens to a random point on the other side of the centre
 * with a tilt; then both hands swing their bones to random angles and each spawns a burst. When
 * hand 0 finishes, the next move starts after delayMove, so the cycle repeats until OnDisable
 * stops the coroutines and kills the body and bone tweens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;


public class mEnemy17 : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform[] Hands = new Transform[2];
    Transform[] firePoints = new Transform[2];
    Transform[] hand_bone_1 = new Transform[2];
    Transform[] hand_bone_2 = new Transform[2];
    private AudioSource s_gunShot;
    public AnimationCurve curveMove;

    private int maxBulletSpawn = 3;
    private float delaySpawnBullet = 0.1f;
    private float durationMove = 1f;
    private float delayMove = .5f;

    void Awake()
    {
        // Each hand needs a chain of first children three deep: two bones and then the fire point;
        // the bone and fire point arrays have room for two hands.
        for (int i = 0; i < Hands.Length; i++)
        {
            hand_bone_1[i] = Hands[i].GetChild(0);
            hand_bone_2[i] = Hands[i].GetChild(0).GetChild(0);
            firePoints[i] = Hands[i].GetChild(0).GetChild(0).GetChild(0);
        }

        s_gunShot = GetComponent<AudioSource>();
    }
    void Start()
    {
    }
    void OnEnable()
    {
        ResetParameter();
        StartCoroutine(delayFirstMove());
    }

    IEnumerator delayFirstMove()
    {
        yield return new WaitForSeconds(1f);
        transform.DOKill();
        StartMove();
    }

    void StartMove()
    {
        Vector3[] paths = new Vector3[3];
        float posX, posY;
        // The target x lies on the other side of the centre, at least 1 unit from the centre and
        // from the side bound; y ranges from -1 to 1 below the top bound.
        if (transform.position.x > 0)
            posX = Random.Range(-GeneralData.ScreenRangeX + 1, -1f);
        else
            posX = Random.Range(1f, GeneralData.ScreenRangeX - 1f);
        posY = Random.Range(-1f, GeneralData.ScreenRangeY - 1f);
        paths[0] = transform.position;
        paths[2] = new Vector3(posX, posY, 0);
        // Either branch puts the middle point one third of the way along x and one third of the
        // way up from the lower endpoint: from (3, 0) to (-3, 3), and from (3, 3) to (-3, 0), it
        // is (1, 1).
        if (posY > transform.position.y)
            paths[1] = new Vector3(transform.position.x + (posX - transform.position.x) / 3f,
                transform.position.y + (posY - transform.position.y) * 1 / 3f, 0);
        else
            paths[1] = new Vector3(transform.position.x + (posX - transform.position.x) / 3f,
                transform.position.y + (posY - transform.position.y) * 2 / 3f, 0);
        // The hands start their attack only after the whole path has finished.
        transform.DOPath(paths, durationMove, PathType.CatmullRom).SetEase(curveMove).OnComplete(() =>
        {
            PreAttack(0);
            PreAttack(1);
        });
        // Tilt and return each take 0.45 of the move time, so the body is level again by 90
        // percent of the move; moving right tilts to -25 degrees, moving left to 25.
        var durationRotate = durationMove * 0.45f;
        if (posX > transform.position.x)
            transform.DORotate(new Vector3(0, 0, -25), durationRotate).SetEase(Ease.Linear).OnComplete(() =>
            {
                transform.DORotate(new Vector3(0, 0, 0), durationRotate).SetEase(Ease.Linear);
            });
        else
            transform.DORotate(new Vector3(0, 0, 25), durationRotate).SetEase(Ease.Linear).OnComplete(() =>
            {
                transform.DORotate(new Vector3(0, 0, 0), durationRotate).SetEase(Ease.Linear);
            });
    }

    void PreAttack(int index)
    {
        var _duration = 0.2f;
        // Integer Random.Range excludes its maximum, so bone 1 gets -30 to 9 degrees and bone 2
        // gets -25 to 14.
        var target_AngleBone_1 = Random.Range(-30, 10);
        var target_AngleBone_2 = Random.Range(-25, 15);
        // Two stages: bone 1 swings alone first, then both bones swing to new angles, and the
        // burst starts only when bone 2's swing completes.
        hand_bone_1[index].DOLocalRotate(new Vector3(0, 0, target_AngleBone_1), _duration).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                target_AngleBone_1 = Random.Range(-30, 10);
                target_AngleBone_2 = Random.Range(-25, 15);
                hand_bone_1[index].DOLocalRotate(new Vector3(0, 0, target_AngleBone_1), _duration).SetEase(Ease.Linear);
                hand_bone_2[index].DOLocalRotate(new Vector3(0, 0, target_AngleBone_2), _duration).SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        StartCoroutine(SpawnBullet(index, maxBulletSpawn, delaySpawnBullet));
                    });
            });
    }

    IEnumerator SpawnBullet(int index, int maxBullet, float delayBullet)
    {
        for (int i = 0; i < maxBullet; i++)
        {
            SimplePool.Spawn(bulletPrefab, firePoints[index].position, firePoints[index].rotation);
            s_gunShot.Play();
            yield return new WaitForSeconds(delayBullet);
        }

        // Only hand 0 starts the next move, so one new cycle begins per move although both hands
        // fire.
        if (index == 0)
        {
            yield return new WaitForSeconds(delayMove);
            StartMove();
        }
    }

    /// <summary>
    /// For a difficulty outside 0..2 the fields keep their initial or previous values.
    /// </summary>
    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                maxBulletSpawn = 2;
                delaySpawnBullet = 0.1f;
                durationMove = 1.1f;
                delayMove = 0.5f;
                break;
            case 1:
                maxBulletSpawn = 3;
                delaySpawnBullet = 0.1f;
                durationMove = 1f;
                delayMove = 0.4f;
                break;
            case 2:
                maxBulletSpawn = 4;
                delaySpawnBullet = 0.1f;
                durationMove = 0.9f;
                delayMove = 0.3f;
                break;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        transform.DOKill();
        for (int i = 0; i < Hands.Length; i++)
        {
            hand_bone_1[i].DOKill();
            hand_bone_2[i].DOKill();
        }
    }
}
