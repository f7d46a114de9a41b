/*
 * Expanding shock pulse. On enable it hits everything in a growing circle eight times, 0.1 s
 * apart. Enemies take damage and enemy bullets are despawned. After the last pulse it waits
 * another 0.8 s and switches itself off.
 */
using System.Collections;
using UnityEngine;

public class MegaBomb : MonoBehaviour
{
    private int amount;
    private float radius = 3f;
    /// <summary>
    /// Reused buffer, so each pulse sees at most 100 colliders.
    /// </summary>
    private Collider2D[] _results = new Collider2D[100];

    void OnEnable()
    {
        StartCoroutine(batchImpactsBomb());
    }

    void OnDisable()
    {
        // Stopping here lets a pooled re-enable restart the pulses from the first ring.
        StopAllCoroutines();
    }

    IEnumerator batchImpactsBomb()
    {
        var delay = new WaitForSeconds(0.1f);
        for (int i = 0; i < 8; i++)
        {
            impactBomb(i);
            yield return delay;
        }
        yield return disable();
    }

    void impactBomb(int plusRadius)
    {
        // The radius grows 0.5 per pulse: 3, 3.5 … 6.5 at i = 7. An enemy within 3 units is hit by
        // all eight pulses, each for the full base damage.
        amount = Physics2D.OverlapCircleNonAlloc(transform.position, radius + plusRadius * 0.5f, _results);
        if (amount > 0)
        {
            for (int i = 0; i < amount; i++)
            {
                if (_results[i].CompareTag("enemy"))
                {
                    _results[i].GetComponent<HealthManager>().DecreaHealth(VELDANIA.Ship.MainShip.BaseMainShip.instance.baseDamageShip);
                }
                else if (_results[i].CompareTag("bullet_enemy"))
                {
                    SimplePool.Despawn(_results[i].gameObject);
                }
            }
        }
    }

    IEnumerator disable()
    {
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
    }
}
