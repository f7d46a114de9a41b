/*
 * An enemy wave bullet: it grows from half to full size over 0.5 s while slowing from 5 to 2 along
 * its up axis. It then keeps the last velocity set, and this code despawns it only when it hits
 * the player or support ship.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BulletWaveSound : DamageBulletEnemy
{
    public float deltaSpeed;
    private float currentSpeed;

    private Rigidbody2D _rigibody;
    public TrailRenderer _trail;
    private float maxSpeed = 5f;
    private float minSpeed = 2f;

    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();
    }
    void OnEnable()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[1];
        currentSpeed = maxSpeed;
        // The coroutine sets the velocity each frame and stops once the speed is at or below
        // minSpeed. A deltaSpeed of zero or less keeps it running.
        StartCoroutine(startMove(minSpeed));
        // The scale is reset here because DOKill in OnDisable can halt the grow tween partway.
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        transform.DOScale(new Vector3(1, 1, 1), 0.5f);
    }

    IEnumerator startMove(float minSpeed)
    {
        while (currentSpeed > minSpeed)
        {
            currentSpeed -= deltaSpeed;
            _rigibody.velocity = currentSpeed * transform.up;
            yield return null;
        }

    }
    void OnDisable()
    {
        // Clearing the trail stops a reused instance from drawing a line from where it was last
        // despawned.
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
