/*
 * An enemy fireball: when enabled it drifts along its -right axis, then after a random 0.5 to 1.5
 * s it steers toward the player for a set time. It then drifts straight for 2 s and returns to the
 * pool. Contact with the player or support ship damages it and despawns early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletFireBall : DamageBulletEnemy
{
    private Rigidbody2D myRigid;
    private float moveSpeed = -3;
    private float rotateSpeed = 100;
    private float timeHoming = 3;
    void Awake()
    {
        myRigid = GetComponent<Rigidbody2D>();
        BulletDamage = 50;
    }
    void OnEnable()
    {
        // The config damage overwrites the 50 set in Awake. timeHoming and rotateSpeed are reset
        // because Homing used them up on the previous activation.
        BulletDamage = GameConfig.DamageBulletEnemy[3];
        timeHoming = 7;
        rotateSpeed = 600;
        StartCoroutine(StartSpawn());
    }
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }
        else if(_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small", this.transform.position);
            SimplePool.Despawn(this.gameObject);
        }
    }
    IEnumerator Homing()
    {
        while(timeHoming > 0)
        {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)this.transform.position;
            point2Target.Normalize();

            // The z of the cross product is the signed sine of the angle between the target
            // direction and right. Its sign picks the turn direction, and it shrinks toward zero
            // as they align.
            float value = Vector3.Cross(point2Target, transform.right).z;

            myRigid.angularVelocity = rotateSpeed * value;
            myRigid.velocity = transform.right*moveSpeed;
            timeHoming -= Time.deltaTime;
            // Decay is per frame, not per second: 600 falls by 3 until it passes 5, ending at 3.
            if (rotateSpeed > 5)
            {
                rotateSpeed -= 3;
            }
            yield return null;
        }
        myRigid.angularVelocity = 0f;
        yield return new WaitForSeconds(2);
        SimplePool.Despawn(this.gameObject);
    }
    IEnumerator StartSpawn()
    {
        yield return null;
        // This runs one frame after enabling, so it uses the rotation the bullet has by then.
        myRigid.velocity = transform.right * -3;
        yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
        StartCoroutine(Homing());
        
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
