/*
 * Fires volleys of pooled bullets from a center point and four fire points on each side, each
 * paired with a spark particle found on its first child. OnEnable takes the pause range from the
 * difficulty and starts StartFire. StartFire loops forever, alternating an inner volley (the
 * center and points 0–1) with an outer volley (points 2–3). OnDisable stops every coroutine, so a
 * pooled re-enable restarts the cycle with a fresh random opening delay.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MediumEnemy1 : MonoBehaviour
{
    public GameObject BulletPrefabs;
    public Transform[] FirePointLeft;
    public Transform[] FirePointRight = new Transform[4];
    public Transform FirePointCenter;
    private ParticleSystem[] FirePointSparkLeft = new ParticleSystem[4];
    private ParticleSystem[] FirePointSparkRight = new ParticleSystem[4];
    private ParticleSystem FirePointSparkCenter;
    private float minRandom;
    private float maxRandom;
    private AudioSource soundShotEffect;

    /// <summary>
    /// Difficulty 0, 1 and 2 give pauses of 3–4, 2–3 and 1.5–2 seconds between cycles. Any other
    /// value leaves the previous bounds, which start at 0.
    /// </summary>
    private void ResetFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                minRandom = 3f;
                maxRandom = 4f;
                break;

            case 1:
                minRandom = 2f;
                maxRandom = 3f;
                break;

            case 2:
                minRandom = 1.5f;
                maxRandom = 2f;
                break;
        }
    }

    private void Awake()
    {
        FirePointSparkCenter = FirePointCenter.GetChild(0).GetComponent<ParticleSystem>();
        // Both FirePoint arrays need at least four entries, and each point needs a ParticleSystem
        // on child 0.
        for (int i = 0; i < 4; i++)
        {
            FirePointSparkLeft[i] = FirePointLeft[i].GetChild(0).GetComponent<ParticleSystem>();
            FirePointSparkRight[i] = FirePointRight[i].GetChild(0).GetComponent<ParticleSystem>();
        }
        soundShotEffect = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        ResetFireRate();
        StartCoroutine(StartFire());
    }

    /// <summary>
    /// Each turn plays the shot sound once and spawns five bullets, with turns spaced
    /// fire_rate_turn apart. Two turns therefore give ten bullets.
    /// </summary>
    private IEnumerator SpawnBulletTurn1(int total_turn, float fire_rate_turn)
	{
        for (int i = 0; i < total_turn; i++)
        {
            soundShotEffect.Play();

            SimplePool.Spawn(BulletPrefabs, FirePointCenter.position, FirePointCenter.rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointLeft[0].position, FirePointLeft[0].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointLeft[1].position, FirePointLeft[1].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointRight[0].position, FirePointRight[0].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointRight[1].position, FirePointRight[1].rotation);

            FirePointSparkCenter.Play();
            FirePointSparkLeft[0].Play();
            FirePointSparkLeft[1].Play();
            FirePointSparkRight[0].Play();
            FirePointSparkRight[1].Play();
            yield return new WaitForSeconds(fire_rate_turn);
        }
    }

    /// <summary>
    /// This works like turn 1 but uses only the outer points 2 and 3 on each side, so each turn
    /// spawns four bullets.
    /// </summary>
    private IEnumerator SpawnBulletTurn2(int total_turn, float fire_rate_turn)
    {
        for (int i = 0; i < total_turn; i++)
        {
            soundShotEffect.Play();

            SimplePool.Spawn(BulletPrefabs, FirePointLeft[2].position, FirePointLeft[2].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointLeft[3].position, FirePointLeft[3].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointRight[2].position, FirePointRight[2].rotation);
            SimplePool.Spawn(BulletPrefabs, FirePointRight[3].position, FirePointRight[3].rotation);

            FirePointSparkLeft[2].Play();
            FirePointSparkLeft[3].Play();
            FirePointSparkRight[2].Play();
            FirePointSparkRight[3].Play();
            yield return new WaitForSeconds(fire_rate_turn);
        }
    }

    private IEnumerator StartFire()
    {
        yield return new WaitForSeconds(Random.Range(1f, 2f));

        while (true)
        {
            // Each turn runs as its own coroutine, so its shots overlap the waits here. For
            // example, on difficulty 0 one cycle lasts 1 + 3..4 = 4–5 seconds.
            StartCoroutine(SpawnBulletTurn1(2, 0.2f));
            yield return new WaitForSeconds(1f);
            StartCoroutine(SpawnBulletTurn2(2, 0.1f));
            yield return new WaitForSeconds(Random.Range(minRandom, maxRandom));
        }
    }

    private void OnDisable()
    {
        // This also halts any volley coroutine that is still mid-turn.
        StopAllCoroutines();
    }
}
