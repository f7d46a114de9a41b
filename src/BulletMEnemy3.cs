/*
 * Controls a pooled homing missile that launches from its parent, detaches, and then tracks the
 * player along its local right axis. It homes for 3 seconds, flies straight for 2 more and
 * despawns. StartSpawn runs the launch and then starts Homing; OnDisable undoes its child changes
 * so a reused missile starts masked again. A hit on the player or support ship spawns an explosion
 * and despawns it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletMEnemy3 : DamageBulletEnemy
{
    Rigidbody2D myRigid;
    private float moveSpeed = -5f;
    private float rotateSpeed = 600;
    private float timeHoming = 3f;
    void Awake()
    {
        myRigid = GetComponent<Rigidbody2D>();
    }
    private void OnEnable()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[3];
        timeHoming = 3f;
        rotateSpeed = 600f;
        StartCoroutine(StartSpawn());
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Small", transform.position);
            SimplePool.Despawn(gameObject);
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(BulletDamage);
                GeneralData.instance.SpawnExplosion("Explosion_Small", transform.position);
                SimplePool.Despawn(gameObject);
            }
        }
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0)
        {
            Vector2 point2Target = (Vector2)PlayerClient.instance.transform.position - (Vector2)transform.position;
            point2Target.Normalize();
            float value = Vector3.Cross(point2Target, transform.right).z;
            myRigid.angularVelocity = rotateSpeed * value;
            myRigid.velocity = transform.right * moveSpeed;
            timeHoming -= Time.deltaTime;
            // The turn rate falls by 4 per frame rather than per second, so after 100 frames it is
            // 600 - 400 = 200 whatever the frame rate.
            rotateSpeed -= 4f;
            yield return null;
        }
        myRigid.angularVelocity = 0;
        yield return new WaitForSeconds(2f);
        SimplePool.Despawn(gameObject);
    }
    IEnumerator StartSpawn()
    {
        yield return null;
        myRigid.velocity = transform.right * -3f;
        yield return new WaitForSeconds(0.3f);
        // Unparenting after the 0.3 second push lets the missile move on its own instead of with
        // the object that spawned it.
        transform.parent = null;
        transform.GetChild(0).GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(Homing());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
        transform.GetChild(0).GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
    }
}
