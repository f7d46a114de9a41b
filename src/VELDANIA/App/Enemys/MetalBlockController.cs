/*
 * Solid block that absorbs bullets: any player or enemy bullet touching its trigger leaves a
 * pooled spark at the bullet's position and is returned to the pool, while the player takes 1000
 * damage each time it enters.
 */
using UnityEngine;

namespace VELDANIA.App.Enemys
{
    public class MetalBlockController : HealthManager
    {
        private bool isEnterScreen;

        public GameObject prefab_spark;

        private void Awake()
        {
        }

        private void OnTriggerEnter2D(Collider2D _collider)
        {
            if (_collider.CompareTag("bullet_player"))
            {
                SimplePool.Spawn(prefab_spark, _collider.transform.position, Quaternion.identity);
                SimplePool.Despawn(_collider.gameObject);
            }

            if (_collider.CompareTag("bullet_enemy"))
            {
                SimplePool.Spawn(prefab_spark, _collider.transform.position, Quaternion.identity);

                SimplePool.Despawn(_collider.gameObject);
            }
            if (_collider.CompareTag("Player"))
            {
                PlayerClient.instance.DecreaHealth(1000);
            }
        }
    }
}
