/*
 * Gives a pooled enemy a random attack type on each enable and runs its firing loop. The loop
 * keeps the enemy's insideScreen flag off for about three seconds, then raises its starting health
 * by 30 percent, refills its health and starts shooting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class smallEnemyBoss3 : MonoBehaviour
{
    public GameObject m_bullet;
    public GameObject bullet_supper;
    public ParticleSystem Spark;
    Transform m_transform;
    int attackType;
    WaitForSeconds wait4fire;
    public AudioSource shotEffect, shotSupperEffect;
    public Enemy m_enemy;
    private void Awake() {
        m_transform = transform;
        wait4fire = new WaitForSeconds(3f);
        shotEffect = GetComponent<AudioSource>();
    }

    void OnEnable() {
        attackType = GetTypeEnemy();
        StartCoroutine(threadFire());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator threadFire() {
        yield return new WaitForSeconds(0.1f);
        m_enemy.insideScreen = false;
        yield return wait4fire;
        // Rounded to an int, so a StartHealth of 100 becomes 130.
        m_enemy.StartHealth = Mathf.RoundToInt(m_enemy.StartHealth * 1.3f); 
        m_enemy.health = (int)m_enemy.StartHealth;
        m_enemy.insideScreen = true;
        while (true) {
            if (attackType == 1) {
                // Shots happen only above y = -1 and within 2.5 units of x = 0; outside that area
                // the enemy still waits out the interval without firing.
                if (m_transform.position.y > -1f) {
                    if ((m_transform.position.x > 0f? m_transform.position.x : -m_transform.position.x) < 2.5f)
                    {
                        Spark.Play();
                        shotSupperEffect.Play();
                        SimplePool.Spawn(bullet_supper, m_transform.position, Quaternion.identity);
                    }
                }
                // Type 1 waits 2–3.5 seconds between checks, while type 2 waits 1–2 seconds.
                yield return new WaitForSeconds (Random.Range (2f, 3.5f));
            } else if (attackType == 2) {
                if (m_transform.position.y > -1f)
                {
                    if ((m_transform.position.x > 0f ? m_transform.position.x : -m_transform.position.x) < 2.5f)
                    {
                        Spark.Play();
                        shotEffect.Play();
                        SimplePool.Spawn(m_bullet, m_transform.position, Quaternion.identity);
                    }
                }
                yield return new WaitForSeconds (Random.Range (1f,2f));
            } else {
                break;
            }
        }
    }

    int GetTypeEnemy() {
        int r = Random.Range(0,100);
        // Random.Range(0, 100) returns 0 to 99, so 31 of the 100 values give type 1, the heavier
        // bullet, and the other 69 give type 2.
        if (r <= 30)
        {
            return 1;
        }
        else if(r > 30)
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }
}
