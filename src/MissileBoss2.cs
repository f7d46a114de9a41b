/*
 * Pooled homing missile. Each enable waits a frame, launches along its negative right axis, and
 * after 0.1 s steers toward the player for one second. It then coasts for seven seconds before
 * returning to the pool. Hitting the player or support ship deals damage, spawns a small explosion
 * and despawns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileBoss2 : DamageBulletEnemy
{
    private Rigidbody2D myRigid;

    private float moveSpeed = -7f;
    private float rotateSpeed = 120f;

    private float timeHoming = 3f;
    public TrailRenderer _trail;

    private void Awake()
    {
        myRigid = GetComponent<Rigidbody2D>();
        // Damage and the difficulty-based speeds are set once in Awake, not on every spawn.
        BulletDamage = GameConfig.DamageBulletEnemy[4];

        ResetFireRate();
    }

    void OnEnable()
    {
        // Reset on every spawn, so the field's initial 3 s is replaced before Homing reads it.
        timeHoming = 1f;
        StartCoroutine(StartSpawn());
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player")) {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small",transform.position);
            SimplePool.Despawn(gameObject);
        }        
        else if(_other.tag == "SupportShip") {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small",transform.position);
            SimplePool.Despawn(gameObject);
        } 
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0f) {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
            point2Target.Normalize();

            // The right axis serves as the heading because the missile moves along it.
            float value = Vector3.Cross(point2Target,transform.right).z;
            myRigid.angularVelocity = rotateSpeed * value;
            myRigid.velocity = transform.right * moveSpeed;

            timeHoming -= Time.deltaTime;
            yield return null;
        }
        myRigid.angularVelocity = 0f;

        yield return new WaitForSeconds(7);
        SimplePool.Despawn(gameObject);
    }

    IEnumerator StartSpawn()
    {
        yield return null;
        myRigid.velocity = transform.right * moveSpeed;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(Homing());
    }

    void OnDisable()
    {
        // Cancels homing and the seven-second timer when a hit despawns the missile early.
        // Clearing the trail keeps a reused missile from drawing a streak from its previous
        // position.
        StopAllCoroutines();

        if(_trail != null) _trail.Clear();
    }

    void ResetFireRate()
    {
        // Difficulty 0, 1 and 2 give speeds of 4.5, 6 and 7 and turn rates of 110, 120 and 130.
        // Other values keep the field defaults of 7 and 120.
        switch (StaticVariable.Choose_difficultly) {
            case 0:
                moveSpeed = -4.5f;
                rotateSpeed = 110f;
                break;
            case 1:
                moveSpeed = -6f;
                rotateSpeed = 120f;
                break;
            case 2:
                moveSpeed = -7f;
                rotateSpeed = 130f;
                break;
        }
    }
}
