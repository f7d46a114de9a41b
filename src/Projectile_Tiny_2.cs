/*
 * Holds two pooled behaviours. The first hits an area the moment it is enabled: it damages enemies
 * within a 1-unit radius by a third of the ship's base damage and despawns enemy bullets there.
 * The second is a wandering projectile that picks a new random heading and speed every fifth of
 * its lifetime. It despawns after timeDespawn seconds, or bursts into an explosion on hitting an
 * enemy.
 */
using UnityEngine;
using System.Collections;

public class Damage_Projectile_Tiny_4 : MonoBehaviour
{

    int amount;
    float radius = 1f;

    /// <summary>
    /// This buffer of 20 is reused on every enable, so colliders beyond 20 in the circle are not
    /// reported and amount never exceeds 20.
    /// </summary>
    private Collider2D[] _results = new Collider2D[20];
     

    private void OnEnable()
    {
        impactBomb();
    }

     private void impactBomb()
    {   

        amount = Physics2D.OverlapCircleNonAlloc(transform.position, radius, _results);
        if (amount > 0)
        {
            for (int i = 0; i < amount; i++)
            {
                if (_results[i].CompareTag("enemy"))
                {
                    // Integer division applies here, so a base damage of 100 deals 33.
                    _results[i].GetComponent<HealthManager>().DecreaHealth(VELDANIA.Ship.TinyShip.BaseTinyShip.instance.baseDamageShip/3);

                }
                else if (_results[i].CompareTag("bullet_enemy"))
                {
                    SimplePool.Despawn(_results[i].gameObject);
                }
            }
        }
    } 
}
/// <summary>
/// Script for electric projectile of Tiny Ship 4
/// </summary>

[RequireComponent(typeof(Rigidbody2D))]
public class Projectile_Electric_Tiny_4 : MonoBehaviour
{

    private Rigidbody2D m_rigid;
    public TrailRenderer m_trail;
    public GameObject explosion;
    public float timeDespawn;
     private void Awake()
    {
        m_rigid = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        if (m_rigid == null)
            m_rigid = GetComponent<Rigidbody2D>();

        StartCoroutine(LifeTime(timeDespawn));
        StartCoroutine(Noise());

    }

    private void OnDisable()
    {
        m_trail.Clear();
        // Both coroutines belong to this object, so stopping them here lets a respawned copy
        // restart its lifetime and wandering from scratch.
        StopAllCoroutines();
    }

    private IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);
        SimplePool.Despawn(gameObject);
    }

    private IEnumerator Noise()
    {
        while (true)
        {
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            // The integer Random.Range excludes its upper bound, so the speed is 6 to 12.
            m_rigid.velocity = transform.up * Random.Range(6, 13);

            // For example, a timeDespawn of 2 re-aims every 0.4 s, which gives about five heading
            // changes before LifeTime despawns it.
            yield return new WaitForSeconds(timeDespawn / 5);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("enemy"))
        {
            SimplePool.Spawn(explosion, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }
    }
}
