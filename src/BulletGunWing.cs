/*
 * An enemy bullet: it decelerates along its up axis each frame, and once slow it bursts into
 * evenly spaced mini bullets and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BulletGunWing : DamageBulletEnemy
{
    public GameObject miniBullet;
    public float deltaSpeed;
    private float currentSpeed;

    private Rigidbody2D _rigibody;
    public TrailRenderer _trail;
    public float maxSpeed = 4;
    public float minSpeed = 0.3f;

    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();
        BulletDamage = 50;
    }
    void OnEnable()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[1];
        currentSpeed = maxSpeed;
        // deltaSpeed must be positive, or currentSpeed never reaches minSpeed and the burst never
        // happens.
        StartCoroutine(startMove(minSpeed));
    }

    IEnumerator startMove(float minSpeed)
    {
        // Example: maxSpeed 4, minSpeed 0.3 and deltaSpeed 0.1 take about 37 frames.
        while (currentSpeed > minSpeed)
        {
            currentSpeed -= deltaSpeed;
            _rigibody.velocity = currentSpeed * transform.up;
            yield return null;
        }
        SpawnMiniBullet(4);
        SimplePool.Despawn(this.gameObject);

    }

    void SpawnMiniBullet(int totalBullet)
    {
        for (int i = 0; i < totalBullet; i++)
        {
            // Angles start from child 0's z and step by 360 / totalBullet. Example: a child at 30
            // with 4 bullets gives 30, 120, 210 and 300.
            SimplePool.Spawn(miniBullet, transform.position, Quaternion.Euler(0, 0, transform.GetChild(0).eulerAngles.z + i * 360f / totalBullet));
        }
    }
    void OnDisable()
    {
        // Resetting the child and clearing the trail keep a reused instance from starting with the
        // old spin or a streak from its previous position.
        transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
        if (_trail != null)
            _trail.Clear();
        StopAllCoroutines();
        transform.DOKill();
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }
    }
}
