/*
 * Controls a pooled bullet that slows down and then bursts. On each enable it gets a slightly
 * random start speed and grows in scale, then loses deltaSpeed per frame until it reaches
 * minSpeed, spawns a ring of mini bullets and despawns. Hitting the player or support ship ends it
 * sooner, with a spark explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BulletGun1 : MonoBehaviour
{
    public GameObject miniBullet;
    public float maxSpeed = 4;
    public float minSpeed = .3f;
    public float deltaSpeed;
    public int  BulletDamage;
    public float StartSizeBullet; 
    private float currentSpeed;
    private Rigidbody2D _rigibody;


    public AudioSource s_spawn;
    
    
    
    
    void Awake()
    {
        _rigibody= this.GetComponent <Rigidbody2D>();
    }

    void OnEnable()
    {
        // With the default maxSpeed of 4, the start speed ranges from 3.6 to 4.4.
        currentSpeed = maxSpeed + Random.Range(-0.4f, 0.4f);
        StartCoroutine(startMove(minSpeed));
        transform.localScale = new Vector3(StartSizeBullet, StartSizeBullet, 1);
        transform.DOScale(new Vector3(1.3f, 1.3f, 1), 3);
        s_spawn.Play();
    }

    IEnumerator startMove(float minSpeed)
    {
        // The slowdown is counted in frames: with deltaSpeed 0.05 and a start speed of 4, 74
        // frames pass before the speed reaches 0.3 or lower. deltaSpeed must be positive or the
        // burst never happens.
        while (currentSpeed > minSpeed)
        {
            currentSpeed -= deltaSpeed;
            _rigibody.velocity = currentSpeed * transform.up;
            yield return null;
        }
        SpawnMiniBullet(12);
        SimplePool.Despawn(this.gameObject);
    }

    void SpawnMiniBullet(int totalBullet)
    {
        s_spawn.Play();
        for (int i = 0; i < totalBullet; i++)
        {
            // Twelve bullets at i × 30 degrees form an even ring.
            SimplePool.Spawn(miniBullet, transform.position, Quaternion.Euler(0,0,i*360f /totalBullet));
        }
    }

    void OnDisable()
    {
        // Stops the slowdown and the scale tween so a reused bullet starts fresh on its next
        // enable.
        StopAllCoroutines();
        transform.DOKill(false);

    }

    private void OnTriggerEnter2D(Collider2D _other) {
        if (_other.tag == "Player") {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", (this.transform.position));
            SimplePool.Despawn(this.gameObject);
        } else if (_other.tag == "SupportShip") {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", (this.transform.position));
            SimplePool.Despawn(this.gameObject);
        }
    }
}
