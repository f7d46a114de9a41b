/*
 * Flies a pooled bullet straight along its local up axis at speed 15; on hitting a collider tagged
 * enemy it deals damage, spawns a spark and returns itself to SimplePool.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BulletTiny1 : MonoBehaviour
{
    Rigidbody2D m_rigid;
    Transform m_transform;
    private float speed = 15;
    int damage;
    [SerializeField]
    private TrailRenderer _trail;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        // Damage is reread on every enable, so pooled bullets pick up the current shared value.
        damage = GeneralData.BaseBulletDamageTinyShip1;
        _trail.Clear();
    }

    private void Update()
    {
        if (Time.frameCount % 3 == 0)
        {
            m_rigid.velocity = m_transform.up * speed;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("enemy"))
        {
            other.GetComponent<HealthManager>().DecreaHealth(damage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
    }
}
