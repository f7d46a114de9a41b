/*
 * Pooled boss bomb that falls at one unit per second and despawns after three seconds; touching
 * the player or a support ship damages that target, spawns a pooled explosion and despawns the
 * bomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBoss : DamageBulletEnemy
{
    public GameObject ExplosionBombBoss;
    public int DamageBomb;
    private Rigidbody2D _rigibody;
    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // Start runs once per instance, so this damage value is copied on first use rather than on
        // each pool reuse.
        BulletDamage = DamageBomb;
    }

    private void OnEnable()
    {
        // Started on each enable, so a reused bomb gets a fresh three-second timer.
        StartCoroutine(LifeTime(3));
        _rigibody.velocity = new Vector2(0, -1);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        // Colliders with any other tag are ignored.
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            SimplePool.Spawn(ExplosionBombBoss, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            SimplePool.Spawn(ExplosionBombBoss, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }
    } 


    IEnumerator LifeTime(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);
        SimplePool.Despawn(gameObject);
    }
}
