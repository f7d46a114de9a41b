/*
 * Head laser attack with two beams: sparks and two orient markers appear first, at random angles
 * within 30 degrees either side of straight, for 0.8 s, then the beams fire along those same
 * angles for 1 s before everything is switched off. The helper methods toggle index 0 and 1 of
 * each array, so Sparks, Lasers and Orients each need at least two entries, and entries with the
 * same index form a pair.
 */
using System.Collections;
using UnityEngine;

public class BF_1_HeadGunLaser : MonoBehaviour
{
    public ParticleSystem[] Sparks;
    public Transform[] Lasers;
    public GameObject[] Orients;

    private float limitAngle;
    private AudioSource ImpactLaser;
    private float baselimitAngle = 30;

    private void Awake()
    {
        ImpactLaser = GetComponent<AudioSource>();
    }

    public IEnumerator coroutineLaser_Fire()
    {
        ActiveSparks(true);
        ActiveOrients(true);
        yield return new WaitForSeconds(0.8f);
        ActiveOrients(false);
        ActiveLasers(true);
        yield return new WaitForSeconds(1);
        ActiveLasers(false);
        ActiveSparks(false);
    }

    void ActiveOrients(bool value)
    {
        if (value)
        {
            for (int a = 0; a < 2; a++)
            {
                // Each orient and its laser share one angle so the beam matches the warning; the
                // loop runs twice, and the angles drawn on the second pass are the ones that stay.
                limitAngle = UnityEngine.Random.Range(-baselimitAngle, baselimitAngle);

                Orients[0].transform.rotation = Quaternion.Euler(0, 0, limitAngle);
                Lasers[0].rotation = Quaternion.Euler(0, 0, limitAngle);

                limitAngle = UnityEngine.Random.Range(-baselimitAngle, baselimitAngle);

                Orients[1].transform.rotation = Quaternion.Euler(0, 0, limitAngle);
                Lasers[1].rotation = Quaternion.Euler(0, 0, limitAngle);

                Orients[0].SetActive(true);
                Orients[1].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                Orients[0].SetActive(false);
                Orients[1].SetActive(false);
            }
        }
    }

    void ActiveLasers(bool value)
    {
        if (value)
        {
            for (int a = 0; a < 2; a++)
            {
                ImpactLaser.Play();
                Lasers[0].gameObject.SetActive(true);
                Lasers[1].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                Lasers[0].gameObject.SetActive(false);
                Lasers[1].gameObject.SetActive(false);
            }
        }
    }

    void ActiveSparks(bool value)
    {
        if (value)
        {
            for (int a = 0; a < 2; a++)
            {
                Sparks[0].Play();
                Sparks[1].Play();
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                Sparks[0].Stop();
                Sparks[1].Stop();
            }
        }
    }

    public void StopFire()
    {
        // Ends only coroutines started on this component, then hides the orients and lasers
        // whatever step the sequence had reached.
        StopAllCoroutines();
        ActiveOrients(false);
        ActiveLasers(false);
    }
}
