/*
 * An enemy bullet: each time it is enabled it first darts a short random distance downward, then,
 * after a difficulty-based pause, curves through the player's position and on past it before
 * returning to the pool. The first tween's completion callback starts the coroutine that builds
 * the second path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BulletDotween : DamageBulletEnemy
{
    public AnimationCurve _curverOrbit1;
    public AnimationCurve _curverOrbit2;

    private float speedOrbit2;
    private float delayOrbit2;
    /// <summary>
    /// Start runs after the first OnEnable, but the 0.5 s first tween finishes after Start, so
    /// speedOrbit2 is set before DelayMoveToOrbit2 reads it.
    /// </summary>
    void Start()
    {
        BulletDamage = 10;
        SetParameterDifficultly();
    }
    private void OnEnable()
    {
        MoveToOrbit1();
    }
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }else if(_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }
    }

    void MoveToOrbit1()
    {
        // The integer Random.Range gives -10 to 9 degrees of jitter. Example: z = 270 with jitter
        // 0 gives 360, so sin = 0 and cos = 1, and the offset is (0, -delta).
        float _angleMove = transform.eulerAngles.z + Random.Range(-10, 10) + 90;
        float delta = Random.Range(1f, 2f);
        // The y offset is negated after Abs, so the dart is always downward. The x sign flips for
        // z of 180 or more.
        if (transform.eulerAngles.z < 180)
        {
            transform.DOMove(transform.position + new Vector3(delta * Mathf.Sin((_angleMove * Mathf.Deg2Rad)), -Mathf.Abs(delta * Mathf.Cos((_angleMove * Mathf.Deg2Rad))), 0), 0.5f).SetEase(_curverOrbit1).OnComplete(MoveToOrbit2);
        }
        else
        {

            transform.DOMove(transform.position + new Vector3(-delta * Mathf.Sin((_angleMove * Mathf.Deg2Rad)), -Mathf.Abs(delta * Mathf.Cos((_angleMove * Mathf.Deg2Rad))), 0), 0.5f).SetEase(_curverOrbit1).OnComplete(MoveToOrbit2);
        }
    }
    void MoveToOrbit2()
    {
        StartCoroutine(DelayMoveToOrbit2());
    }
    IEnumerator DelayMoveToOrbit2()
    {
        yield return new WaitForSeconds(delayOrbit2);
        Vector3[] waypoints = new Vector3[3];
        waypoints[0] = this.transform.position;
        if (PlayerClient.instance != null)
            waypoints[1] = PlayerClient.instance.transform.position;
        else
            waypoints[1] = new Vector3(Random.Range(-2f, 2f), -4, 0);

        // This mirrors the start across the target, so the path runs on past it by the same
        // distance. Example: start (0, 2) and target (1, -3) give (2, -8).
        waypoints[2] = waypoints[1] * 2 - waypoints[0];
        // With SetSpeedBased, speedOrbit2 is in units per second rather than a duration.
        transform.DOPath(waypoints, speedOrbit2, PathType.CatmullRom, PathMode.Sidescroller2D, 10, null).SetSpeedBased(true).SetEase(_curverOrbit2).OnComplete(DeSpawnGameobject);
    }
    void DeSpawnGameobject()
    {
        SimplePool.Despawn(this.gameObject);
    }

    void SetParameterDifficultly()
    {
        // A value outside 0 to 2 leaves both fields at zero.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                speedOrbit2 = 2.7f;
                delayOrbit2 = 0f;
                break;
            case 1:
                speedOrbit2 = 4.0f;
                delayOrbit2 = 0f;
                break;
            case 2:
                speedOrbit2 = 5f;
                delayOrbit2 = 0f;
                break;
        }
    }

    private void OnDisable()
    {
        // Pooled objects are reused, so leftover tweens and the waiting coroutine must stop here
        // or they would move the next activation.
        transform.DOKill();
        StopAllCoroutines();
    }
}
