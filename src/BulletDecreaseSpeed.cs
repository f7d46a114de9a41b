/*
 * Enemy bullet that starts at maxSpeed along its up axis and slows by deltaSpeed each frame until
 * it is at or below minSpeed. It then drifts for 11 seconds before despawning. Hitting the player
 * or support ship spawns a spark explosion and despawns it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletDecreaseSpeed : DamageBulletEnemy
{
    public float deltaSpeed;
    private float currentSpeed;  
    public float maxSpeed = 4;
    public float minSpeed = 0.3f;

    private Rigidbody2D _rigibody;

    public int BaseBulletDamage;

    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();

        // Awake runs once, so BaseBulletDamage is read only when the object is first created.
        BulletDamage = BaseBulletDamage;
    }

    void OnEnable()
    {
        currentSpeed = maxSpeed;

        StartCoroutine(startMove(minSpeed));
    }

    IEnumerator startMove(float minSpeed)
    {
        // The slowdown is per frame, not per second, so it depends on frame rate. With deltaSpeed
        // 0 or less the loop never ends and the despawn never comes.
        while (currentSpeed > minSpeed)
        {
            currentSpeed -= deltaSpeed;
            // The last value set is kept and can fall below minSpeed. With 4, 0.5 and 0.3, the
            // steps run 3.5, 3.0 and so on down to 0.5, then 0.0.
            _rigibody.velocity = currentSpeed * transform.up;
            yield return null;
        }

        yield return new WaitForSeconds(11);
        SimplePool.Despawn(this.gameObject);
    }

    void OnDisable()
    {
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        //gethit
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(this.gameObject);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(this.gameObject);
        }
    }

}//cls
