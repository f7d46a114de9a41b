/*
 * Drives a pooled bullet. Each time it is enabled it resets to zero scale, reads its damage and
 * launches along its local up axis. Touching an enemy-tagged collider spawns a spark, applies the
 * damage and despawns it.
 */
using UnityEngine;

public class MachineBullet : MonoBehaviour
{
   
    Rigidbody2D m_rigid;
    Transform m_transform;
    int damage;
    float speed = 15f;
    float scaleSpeed = 20f;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        m_transform.localScale = Vector3.zero;
        // Damage is read on each enable, so a reused bullet takes the current shared value.
        damage = GeneralData.BaseBulletDamageMainShip2;
        m_rigid.WakeUp();
        m_rigid.velocity = m_transform.up * speed;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        // Each axis grows by 20 per second, so full size is reached after 0.05 s.
        m_transform.localScale = Vector3.MoveTowards(m_transform.localScale,
           Vector3.one, scaleSpeed * Time.deltaTime);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("enemy"))
        {
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            other.GetComponent<HealthManager>().DecreaHealth(damage);
            SimplePool.Despawn(gameObject);
        }
    }
}
