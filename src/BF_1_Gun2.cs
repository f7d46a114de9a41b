/*
 * Runs a flame effect with its sound for a given duration, then stops both; StopFire cuts the
 * flame short by ending the coroutine and stopping both at once.
 */
using System.Collections;
using UnityEngine;

public class BF_1_Gun2 : MonoBehaviour
{
    public ParticleSystem FlameEffect;
    public const float BaseDuration = 3f;

    private AudioSource soundFlame;

    private void Awake()
    {
        soundFlame = GetComponent<AudioSource>();
    }

    public IEnumerator coroutineFire(float duration)
    {
        var waitFlame = new WaitForSeconds(duration);

        FlameEffect.Play();
        soundFlame.Play();

        yield return waitFlame;

        FlameEffect.Stop();
        soundFlame.Stop();
    }

    public void StopFire()
    {
        StopAllCoroutines();
        FlameEffect.Stop();
        soundFlame.Stop();
    }
}
