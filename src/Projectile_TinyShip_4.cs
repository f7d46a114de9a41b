/*
 * Pooled projectile that flies along its up axis at speed 6 when enabled and, on touching an
 * enemy, spawns an explosion and despawns itself.
 */
using UnityEngine;

public class Projectile_TinyShip_4 : MonoBehaviour
{
    public GameObject prefab_projectile;
    public Rigidbody2D m_rigid;

    public GameObject explosion;

    private void OnEnable()
    {
        m_rigid.velocity = transform.up * 6;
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
