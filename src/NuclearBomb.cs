/*
 * Screen-clearing bomb: restores normal time, hides the given canvas and spawns the bomb visual at
 * the origin. It then deals base damage once to every active enemy and removes every active enemy
 * bullet.
 */
using UnityEngine;

public class NuclearBomb : MonoBehaviour
{
    public GameObject bomb;
    public GameObject CanvasUI;

    public void ActiveBomb()
    {
        CanvasUI.SetActive(false);
        Time.timeScale = 1f;
        // 0.02 s is a 50 Hz physics step, matching timeScale 1.
        Time.fixedDeltaTime = 0.02f;
        SimplePool.Spawn(bomb, Vector3.zero, Quaternion.identity);

        var enemies = GameObject.FindGameObjectsWithTag("enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].GetComponent<HealthManager>().DecreaHealth(VELDANIA.Ship.MainShip.BaseMainShip.instance.baseDamageShip);
        }

        var enemyBullets = GameObject.FindGameObjectsWithTag("bullet_enemy");
        for (int i = 0; i < enemyBullets.Length; i++)
        {
            SimplePool.Despawn(enemyBullets[i]);
        }
    }
}
