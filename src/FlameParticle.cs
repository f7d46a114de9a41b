/*
 * Pooled flame piece that drifts along up × speed (default -3, so along its local down). It
 * despawns after time2despawn seconds, or earlier on its first hit on the player or support ship,
 * where it deals damage.
 */
using System.Collections;
using UnityEngine;

public class FlameParticle : DamageBulletEnemy
{
    private Transform m_transform;
    private Rigidbody2D m_rigid;

    [Range(0, 100)]
    public int damage;

    public float time2despawn = 3;
    public float speed = -3;

    #region Unity Func
    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();

        // BulletDamage is set once per instance, here in Awake.
        BulletDamage = damage;
    }

    private void OnEnable()
    {
        m_rigid.velocity = m_transform.up * speed;
        StartCoroutine(lifeTime());
    }

    private void OnDisable()
    {
        // Stops lifeTime so that a flame despawned early by a hit is not despawned again later.
        StopAllCoroutines();
    }
    #endregion

    private IEnumerator lifeTime()
    {
        yield return new WaitForSeconds(time2despawn);

        SimplePool.Despawn(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            SimplePool.Despawn(gameObject);
        } 
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            SimplePool.Despawn(gameObject);
        }
    }
}
