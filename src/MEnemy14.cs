/*
 * Machine-gun enemy that starts a burst every timeDelaySpawn seconds while it is enabled. Each
 * burst speeds the gun-rotation animation up from 1 to 6, fires totalbullet1Attack pooled bullets
 * spread at random along x within ±rangefirepoint of firePoint, then slows the animation back
 * down. Burst size, burst length and interval come from the difficulty read when the enemy is
 * enabled.
 */
using UnityEngine;
using System.Collections;

public class MEnemy14 : MonoBehaviour {
    public Animator machineGunAnimator;
    public Animator bodyAnimator;
    public Transform firePoint;
    public GameObject bulletPrefabs;
    private float minSpeedAnimator =1;
    private float maxSpeedAnimator=6;
    public float rangefirepoint;
    private float timeAttack = 1;
    private int totalbullet1Attack = 9;
    private float timeDelaySpawn = 7;
    AudioSource audio_shot;
    public GameObject muzzle;
    void Awake()
    {
        audio_shot = GetComponent<AudioSource>();
    }
    void OnEnable()
    {
        muzzle.SetActive(false);
        ResetParameter();
        StartCoroutine(StartAttack());
    }
    IEnumerator SpawnBullet(float timeDelay)
    {
        machineGunAnimator.Play("gunrotate", 0, 0);
        // The per-frame step uses the current frame's deltaTime, so the ramp lasts about timeDelay
        // seconds only if frame time stays steady. At 60 fps with timeDelay 1, the step is 5/60
        // and the ramp takes about 60 frames.
        float deltaSpeedAnimator= Time.deltaTime * (maxSpeedAnimator - minSpeedAnimator) / timeDelay;
        float currentSpeedAnimator= minSpeedAnimator;
        Debug.Log(currentSpeedAnimator);
        while (currentSpeedAnimator < maxSpeedAnimator )
        {
            machineGunAnimator.speed = currentSpeedAnimator;
            currentSpeedAnimator += deltaSpeedAnimator;
            yield return null;
        }
        // Spreads the shots evenly over timeAttack; on difficulty 0 that is 0.4 / 5 = 0.08 s
        // between shots.
        float delaySpawnbullet = timeAttack / totalbullet1Attack;
        // Scales the attack animation to the shot spacing: 0.1 / 0.08 = 1.25 on difficulty 0.
        bodyAnimator.speed = 0.1f / delaySpawnbullet;
        bodyAnimator.Play("gunattack", 0, 0);
        audio_shot.Play();
        muzzle.SetActive(true);
        for (int i = 0; i < totalbullet1Attack; i++)
        {
            SimplePool.Spawn(bulletPrefabs, firePoint.position + new Vector3(Random.Range(-rangefirepoint, rangefirepoint), 0, 0), firePoint.rotation);
            yield return new WaitForSeconds(delaySpawnbullet);
        }
        muzzle.SetActive(false);
        bodyAnimator.Play("default", 0, 0);
        // Spin-down uses the same step as the ramp up, so it takes about as long.
        while (  currentSpeedAnimator > minSpeedAnimator)
        {
            machineGunAnimator.speed = currentSpeedAnimator;
            currentSpeedAnimator -= deltaSpeedAnimator;
            yield return null;
        }
        machineGunAnimator.Play("default", 0, 0);
    }
    IEnumerator StartAttack()
    {
        while (true)
        {
            // The burst is started, not yielded, so bursts begin every timeDelaySpawn seconds no
            // matter how long the last one ran.
            StartCoroutine(SpawnBullet(1));
            yield return new WaitForSeconds(timeDelaySpawn);
        }
    }
    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                timeAttack = 0.4f;
                totalbullet1Attack = 5;
                timeDelaySpawn = 3;
                break;
            case 1:
                timeAttack = 0.7f;
                totalbullet1Attack = 7;
                timeDelaySpawn = 4;
                break;
            case 2:
                timeAttack = 1;
                totalbullet1Attack = 9;
                timeDelaySpawn = 5;
                break;
            // Any other value leaves the fields as they are, which at first means 1 s, 9 bullets
            // and 7 s.
            default:
                break;
        }
    }
}
