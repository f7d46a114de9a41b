/*
 * Player bullet damage. Each enable fixes damage from the main ship's base damage. An enemy hit
 * deals it and despawns the bullet. With isClearBullet set, it also removes enemy bullets it
 * touches and keeps flying.
 */
using UnityEngine;

public class FireBulletShip10 : MonoBehaviour
{
    public float pecentBaseDamage;
    public bool isClearBullet;
    private int damage;

    void OnEnable()
    {
        // Recomputed on every spawn: base 1200 × 0.25 → 300, rounded to the nearest integer.
        damage = Mathf.RoundToInt(VELDANIA.Ship.MainShip.BaseMainShip.instance.baseDamageShip * pecentBaseDamage);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("enemy"))
        {
            collision.GetComponent<HealthManager>().DecreaHealth(damage);
            SimplePool.Despawn(gameObject);
        }

        if (isClearBullet && collision.CompareTag("bullet_enemy"))
        {
            SimplePool.Despawn(collision.gameObject);
        }
    }
}
