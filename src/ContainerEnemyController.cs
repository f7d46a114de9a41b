/*
 * Spawns two waves of six pooled enemies from a container that opens and closes its tunnel by
 * animation, and each wave follows a randomly chosen orbit. SpawnEnemy flashes a warning and
 * schedules both waves. StopSpawnEnemys closes the tunnel and cancels every pending wave and
 * flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContainerEnemyController : MonoBehaviour
{
    public GameObject prefab_enemy;
    public GameObject prefab_enemy_2;
    public Transform[] spawnPoints;
    public Orbit[] m_orbitdata;

    public GameObject spawnSignal;
    public Animator m_animator;
    int hashOpen, hashClose;
    private void Awake() {
        hashOpen = Animator.StringToHash("ContainerOpenTunnel");
        hashClose = Animator.StringToHash("ContainerCloseTunnel");
    }

    /// <summary>
    /// After the delay t, the tunnel opens, and one second later six enemies come out 0.5 seconds
    /// apart, so it closes about 4 seconds after opening. The first wave, at 2 seconds, has closed
    /// by 6 seconds, before the second wave opens at 7.
    /// </summary>
    IEnumerator threadSpawnEnemy(int w, float t, Transform tf, GameObject prefab) {
        yield return new WaitForSeconds(t);
        m_animator.Play(hashOpen, 0, 0f);
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 6; i++) {
            Enemy _enemy = null;
            _enemy = SimplePool.Spawn(prefab, tf.position, Quaternion.Euler (0, 0, 0)).GetComponent<Enemy>();
            _enemy._Orbit = m_orbitdata[w];
            _enemy.StartMoving();
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
        m_animator.Play(hashClose, 0, 0f);
    }

    IEnumerator warningEffect() {
        // Three blinks of 0.4 seconds each finish at 1.2 seconds, before the first wave opens.
        for (int i = 0; i < 3; i++) {
            spawnSignal.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            spawnSignal.SetActive(false);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void SpawnEnemy() {
        // The integer Random.Range excludes its upper bound, so with 5 orbits the first wave gets
        // 0, 1 or 2 and the second gets 3 or 4.
        int orbitR = Random.Range(0, m_orbitdata.Length - 2);
        int orbitL = Random.Range(m_orbitdata.Length - 2, m_orbitdata.Length);
        StartCoroutine(warningEffect());
        StartCoroutine(threadSpawnEnemy(orbitR, 2f, spawnPoints[0], prefab_enemy));
        StartCoroutine(threadSpawnEnemy(orbitL, 7f, spawnPoints[1], prefab_enemy_2));
    }
    public void StopSpawnEnemys() {
        m_animator.Play(hashClose, 0, 0f);
        StopAllCoroutines();
    }
}
