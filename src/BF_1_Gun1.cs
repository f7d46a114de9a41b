/*
 * Fires three bursts of straight bullets along the fire point's facing, fireRate shots per burst
 * 0.15 s apart, with a 1 s pause after each burst.
 */
using System.Collections;
using UnityEngine;

public class BF_1_Gun1 : MonoBehaviour
{
    public ParticleSystem sparkEffect;
    public Transform FirePoint;
    public GameObject prefab_bullet;
    public const int BaseFireRate = 5;

    private AudioSource ShotEffect;
    private void Awake()
    {
        ShotEffect = GetComponent<AudioSource>();
    }

    public IEnumerator coroutineFire(int fireRate)
    {
        WaitForSeconds delay = new WaitForSeconds(0.15f);
        WaitForSeconds delayShot = new WaitForSeconds(1f);

        // With the base rate of 5 this gives 15 bullets over about 5.25 s.
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < fireRate; i++)
            {
                sparkEffect.Play();
                ShotEffect.Play();
                SimplePool.Spawn(prefab_bullet, FirePoint.position, FirePoint.rotation);
                yield return delay;
            }
            yield return delayShot;
        }
    }
}
