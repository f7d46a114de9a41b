/*
 * Pooled bullet that flies straight along its up direction and, on touching an "enemy"-tagged
 * collider, shows a spark, deals damage and returns itself to the pool.
 */
using UnityEngine;

public class BulletSpShip : MonoBehaviour
{
    Rigidbody2D _rigibody;
    public float speed;
    private int damage;

    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D> ();
    }

    void OnEnable()
    {
        // Recomputed each time the bullet is reused from the pool, as one fifth of the base enemy
        // health: 100 gives 20.
        damage = GeneralData.BaseHealthEnemy / 5;
        _rigibody.velocity = transform.up * speed;
    }

    void OnTriggerEnter2D(Collider2D _enemy)
    {
        if (_enemy.CompareTag ("enemy")) {
            GeneralData.instance.SpawnExplosion ("Explosion_Spark", transform.position);
            _enemy.GetComponent<HealthManager> ().DecreaHealth (damage);
            SimplePool.Despawn (this.gameObject);
        }
    }
}
