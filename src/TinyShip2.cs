/*
 * Fires pooled bullets from two points: after StaticVariable.delayReady it sets
 * BaseBulletDamageTinyShip2 to a quarter of BaseDamageTinyGeneral, then repeatedly spawns two
 * pairs 0.1 to 0.2 s apart followed by a 0.5 s pause, until disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TinyShip2 : MonoBehaviour
{
    public GameObject bullet;
    public Transform[] FirePoints;
    private float fireRate = 0.5f;

    private void OnEnable()
    {
        StartCoroutine(threadShoot());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator threadShoot()
    {
        WaitForSeconds delay = new WaitForSeconds(fireRate);
        yield return new WaitForSeconds(StaticVariable.delayReady);
        GeneralData.BaseBulletDamageTinyShip2 = GeneralData.BaseDamageTinyGeneral/4;
        while (true)
        {
            for (int i = 0; i < 2; i++)
            {
                // Bullets spawn unrotated, facing world up.
                SimplePool.Spawn(bullet, FirePoints[0].position, Quaternion.identity);
                SimplePool.Spawn(bullet, FirePoints[1].position, Quaternion.identity);
                yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
            }
            yield return delay;
        }
    }
}
