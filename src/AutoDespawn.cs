/*
 * Returns a pooled object to the pool lifeTime seconds after each enable, detaching it from its
 * parent and playing its sound if one is set.
 */
using UnityEngine;
using System.Collections;

public class AutoDespawn : MonoBehaviour
{
    public float lifeTime;
    public AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {
        // Cancels a countdown left from an earlier activation so the timer restarts.
        StopAllCoroutines();
        transform.parent = null;
        StartCoroutine(lifeTimeCountDown());
        if (audioSource != null)
        {
            audioSource.Play();

        }
    }
    IEnumerator lifeTimeCountDown()
    {

        yield return new WaitForSeconds(lifeTime);
        SimplePool.Despawn(gameObject);
    }

    void OnDisable()
    {

    }

}
