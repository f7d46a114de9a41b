/*
 * Enemy bullet that takes its speed range and damage from the chosen difficulty on each enable. It
 * then speeds up along its up axis frame by frame and despawns itself. Touching the player or
 * support ship deals damage, spawns a spark explosion and despawns it at once. PreDeSpawn is the
 * exit for both paths: it kills tweens on the transform, detaches it from any parent, stops its
 * coroutines and hands the object back to SimplePool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BulletMenemy15 : MonoBehaviour
{

    private Rigidbody2D _rigibody;
    private TrailRenderer _trail;
    private float minSpeed;
    private float maxSpeed;
    private float deltaSpeed;
    public int BulletDamage_Normal,BulletDamage_Hard,BulletDamage_Crazy;



    /// <summary>
    /// Filled by ResetParameter from one of the three public per-difficulty values.
    /// </summary>
    private int BulletDamage;
    private float currentSpeed;
    

    Vector3 targetPos;


    void Awake()
    {
        GetObjectComponent();
    }

    void OnEnable()
    {
        // ResetParameter must run first, because StartMove reads minSpeed, maxSpeed and
        // deltaSpeed.
        ResetParameter();

        StartCoroutine(StartMove());
    }
    IEnumerator DelayMove()
    {
        yield return null;
        if (transform.parent.localPosition.x < 0)
        {
            targetPos = new Vector3(0.5f, 0, 0);
        }
        else
        {
            targetPos = new Vector3(-0.5f, 0, 0);
        }
        StartCoroutine(StartMove());
    }

    void OnDisable()
    {
        // Clearing the trail stops a reused bullet from drawing a streak from where it last was.
        _trail.Clear();
    }


    void PreDeSpawn()
    {
        transform.DOKill();
        // The parent is cleared before despawn so the pooled object is not left under another
        // transform.
        transform.parent = null;
        StopAllCoroutines();
        SimplePool.Despawn(gameObject);
    }

    void GetObjectComponent()
    {
        _rigibody = GetComponent<Rigidbody2D>();
        _trail = GetComponentInChildren<TrailRenderer>();
    }

    IEnumerator StartMove()
    {
        transform.DOKill();
        currentSpeed = minSpeed;
        // Speed rises by deltaSpeed once per frame, not per second. On difficulty 0 (0 to 9 in
        // steps of 0.25) that takes 36 frames; the velocity then stays at 9 for one second before
        // despawn.
        while(currentSpeed<maxSpeed)
        {
            currentSpeed += deltaSpeed;
            _rigibody.velocity = currentSpeed * transform.up;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        PreDeSpawn();
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            PreDeSpawn();
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            PreDeSpawn();
        }
    }

    void ResetParameter()
    {
        // For any other difficulty value nothing is set. On a first spawn every value is still
        // zero, so the move loop is skipped and the bullet just waits one second and despawns.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minSpeed = 0;
                maxSpeed = 9;
                deltaSpeed = 0.25f;
                BulletDamage = BulletDamage_Normal;
                break;
            case 1:
                minSpeed = 1;
                maxSpeed = 12;
                deltaSpeed = 0.3f;
                BulletDamage = BulletDamage_Hard;
                break;
            case 2:
                minSpeed = 2;
                maxSpeed = 15;
                deltaSpeed = 0.35f;
                BulletDamage = BulletDamage_Crazy;
                break;
            default:
                break;
        }
    }
}
