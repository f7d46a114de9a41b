/*
 * Moves a pooled bullet along its up direction; when it touches a collider tagged enemy, it spawns
 * a spark, passes its damage to that object's HealthManager and despawns through SimplePool. Awake
 * caches the components that OnEnable re-arms.
 */
using UnityEngine;

public class BulletShip1 : MonoBehaviour
{
    private Rigidbody2D _rigibody;
    private float speed = 12f;
    private int damage = 30;
    private GameObject _head;
    private Collider2D _collider;
    // Use this for initialization
    void Awake()
    {

        _rigibody = GetComponent<Rigidbody2D>();
        _head = transform.GetChild(0).gameObject;
        _collider = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Runs on every spawn from the pool, so damage, velocity, collider and head are reset here and
    /// not in Awake.
    /// </summary>
    void OnEnable()
    {
        damage = GeneralData.BaseBulletDamageMainShip1;
        _rigibody.velocity = transform.up * speed;
        _collider.enabled = true;
        _head.SetActive(true);
    }
    private void OnTriggerEnter2D(Collider2D _enemy)
    {
        if (_enemy.CompareTag("enemy"))
        {
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            _enemy.GetComponent<HealthManager>().DecreaHealth(damage);

            SimplePool.Despawn(gameObject);
        }


    }
}
