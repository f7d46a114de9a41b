/*
 * Moves a pooled enemy bullet along its local up axis and damages the player or the support ship
 * on trigger contact. On a hit, or three seconds after being enabled, it returns itself to the
 * pool. Awake caches the body and the damage value once, and each OnEnable relaunches the bullet.
 */
using System.Collections;

using UnityEngine;

public class BaseBulletEnemy : DamageBulletEnemy
{
    private Rigidbody2D _rigibody;
    public float speed = 9f;

    private void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();
        // The damage is read from index 4 of the shared enemy-bullet damage table.
        BulletDamage = GameConfig.DamageBulletEnemy[4];
	}

    private void OnEnable()
    {
        // transform.up comes from the spawn rotation, so at 9 units per second the bullet covers
        // about 27 units before the 3-second despawn.
        _rigibody.velocity = transform.up * speed;
        StartCoroutine(delayDeSpawn(3f));
    }

    // Gây sát thương nếu va chạm vào player
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
        else
        {
            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(BulletDamage);
                GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
                SimplePool.Despawn(gameObject);
            }
        }
    }

    private IEnumerator delayDeSpawn(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        SimplePool.Despawn(gameObject);
    }

    private void OnDisable()
    {
        _rigibody.velocity = Vector2.zero;
    }
}
