/*
 * Laser hitbox that damages the player or support ship on trigger contact and shows its first
 * child as a spark at the hit object's position until disabled.
 */
using UnityEngine;

public class BF_1_LaserDamageable : DamageBulletEnemy
{
    private GameObject spark;

    private void Awake()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[1];
        // The spark must be the first child; it stays visible after a hit until this object is
        // disabled.
        spark = transform.GetChild(0).gameObject;
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            spark.transform.position = _other.transform.position;
            spark.SetActive(true);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            spark.transform.position = _other.transform.position;
            spark.SetActive(true);
        }
    }

    private void OnDisable()
    {
        spark.SetActive(false);
    }
}
