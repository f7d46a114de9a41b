/*
 * Launches fireRate pooled missiles from the fire point, one per second, each aimed along the fire
 * point's rotation and announced by the launch sound.
 */
using System.Collections;
using UnityEngine;

public class BF_1_Gun3 : MonoBehaviour
{
    public Transform FirePoint;
    public GameObject prefab_missile;
    public const int BaseFireRate = 3;
    private AudioSource MissileLauch;

    private void Awake()
    {
        MissileLauch = GetComponent<AudioSource>();
    }

    public IEnumerator coroutineFire(int fireRate)
    {
        WaitForSeconds delay = new WaitForSeconds(1f);

        // The wait follows the last launch too, so 3 launches take 3 s.
        for (int i = 0; i < fireRate; i++)
        {
            MissileLauch.Play();
            SimplePool.Spawn(prefab_missile, FirePoint.position, FirePoint.rotation);
            yield return delay;
        }
    }
}
