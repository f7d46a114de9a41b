/*
 * Deals one hit of damage to the player or the support ship when either enters this laser's
 * trigger, and plays a spark where it touched. DisableParrent hides the parent object.
 */
using UnityEngine;

public class LaserCannon1Boss3 : DamageBulletEnemy
{
    public ParticleSystem spark;
    private void Awake() {
        BulletDamage = GameConfig.DamageBulletEnemy[1];
    }

    void DisableParrent() {
        transform.parent.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D _other) {
        if (_other.CompareTag("Player")) {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            spark.transform.position = _other.transform.position;
            spark.Play();
        } else if (_other.tag == "SupportShip") {
            SupportShip.instance.DecreaHealth (BulletDamage);
            spark.transform.position = _other.transform.position;
            spark.Play();
        }
    }
}
