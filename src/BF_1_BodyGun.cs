/*
 * Boss body weapons as coroutines a caller starts: radial volleys from gun 1, staggered triple
 * rings from gun 2, a warned laser beam, and a two-way sweeping stream from gun 3. Bullets come
 * from SimplePool at each fire point, so the coroutines mainly work out timing and angles.
 * StopFire ends what is running and hides the laser parts that a coroutine cut off midway would
 * leave shown.
 */
using System.Collections;
using UnityEngine;

public class BF_1_BodyGun : MonoBehaviour
{
    [Header("Body Gun 1")]
    public ParticleSystem SparkEffect_1;
    public Transform FirePoint_1;
    public GameObject prefab_bullet_1;

    [Header("Body Gun 2")]
    public ParticleSystem SparkEffect_2;
    public Transform FirePoint_2;
    public GameObject prefab_bullet_2;

    [Header("Body Laser Beam")]
    public ParticleSystem laserMuzzleSpark;
    public Transform LaserContainer;
    public GameObject Orients;
    public GameObject LaserBeam;

    [Header("Body Gun 3")]
    public ParticleSystem SparkEffect_3;
    public Transform FirePoint_3;
    public GameObject prefab_bullet_3;

    public const int FIRE_RATE_GUN_1 = 5;
    public const int AMOUNT_BULLET_GUN_1 = 9;

    public const int FIRE_RATE_GUN_2 = 5;
    public const float DELAY_SHOT_GUN_2 = 1.5f;

    const float DURATION_GUN_3 = 3f;
    const float ROTATE_SPEED_GUN_3 = 360;
    public const float BASE_DELTA_TIME_GUN_3 = 0.1f;

    [Header("AudioSource")]
    public AudioSource AudioGun_1;
    public AudioSource AudioGun_2;
    public AudioSource AudioGun_3;
    public AudioSource AudioLaser;

    public IEnumerator coroutineFire_1(int _fireRate, int _amount)
    {
        WaitForSeconds delay = new WaitForSeconds(0.3f);
        int fireRate = _fireRate;
        int amountBullet = _amount;

        // Each volley spreads amountBullet bullets evenly over 360 degrees, offset by half a step:
        // 9 bullets gives a 40 degree step and angles 20, 60 ... 340, with 0.3 s between volleys.
        // An amount of 0 spawns nothing, so the division is never reached.
        for (int i = 0; i < fireRate; i++)
        {
            SparkEffect_1.Play();
            for (int a = 0; a < amountBullet; a++)
            {
                AudioGun_1.Play();
                SimplePool.Spawn(prefab_bullet_1, FirePoint_1.position, Quaternion.Euler(0, 0, ((ROTATE_SPEED_GUN_3 / amountBullet) * a) + (ROTATE_SPEED_GUN_3 / (amountBullet * 2))));
            }
            yield return delay;
        }
        SparkEffect_1.Stop();
    }
    public IEnumerator coroutineFire_2(int _fireRate, float delayShot)
    {
        WaitForSeconds delay = new WaitForSeconds(delayShot);
        WaitForSeconds delay2 = new WaitForSeconds(0.03f);
        int fireRate = _fireRate;
        int amountBullet = 9;
        float deltaAngle = 5;
        // Each volley turns the pattern a half step (20 degrees for 9 bullets) and each ring 5
        // degrees more: volley 1, ring 2 starts at 20 + 10 = 30 degrees.
        float deltaAngle2 = ROTATE_SPEED_GUN_3 / (amountBullet * 2);
        for (int i = 0; i < fireRate; i++)
        {
            SparkEffect_2.Play();
            AudioGun_2.Play();
            for (int j = 0; j < 3; j++)
            {
                for (int a = 0; a < amountBullet; a++)
                {
                    SimplePool.Spawn(prefab_bullet_2, FirePoint_2.position, Quaternion.Euler(0, 0, ((ROTATE_SPEED_GUN_3 / amountBullet) * a) + (j * deltaAngle) + (i * deltaAngle2)));
                }
                yield return delay2;
            }
            yield return delay;
        }
    }

    public IEnumerator coroutineLaser_Fire()
    {
        // Random heading; Orients shows it for 0.8 s before the beam runs for 1 s.
        LaserContainer.rotation = Quaternion.Euler(0, 0, Random.Range(0.0f, ROTATE_SPEED_GUN_3));
        Orients.SetActive(true);
        laserMuzzleSpark.Play();
        yield return new WaitForSeconds(0.8f);
        Orients.SetActive(false);
        LaserBeam.SetActive(true);
        AudioLaser.Play();
        yield return new WaitForSeconds(1f);
        LaserBeam.SetActive(false);
    }

    public IEnumerator coroutineFire_3(float _deltaTime)
    {
        float deltaTime = _deltaTime;
        WaitForSeconds delay = new WaitForSeconds(deltaTime);
        // Drops by deltaTime per shot pair, so 0.1 gives about 30 pairs.
        float timeAttack = 3;
        float speed = ROTATE_SPEED_GUN_3;
        float limitAngle = 90f;
        float angle = 0;
        while (timeAttack > 0)
        {
            // Swings between -90 and 90 degrees at 360 degrees per second, one pass every 0.5 s;
            // because it is tied to Time.time, the starting angle depends on when the coroutine
            // begins.
            angle = Mathf.PingPong(Time.time * speed, limitAngle * 2) - limitAngle;
            AudioGun_3.Play();
            SimplePool.Spawn(prefab_bullet_3, FirePoint_3.position, Quaternion.Euler(0, 0, angle));
            SimplePool.Spawn(prefab_bullet_3, FirePoint_3.position, Quaternion.Euler(0, 0, angle + 180));
            timeAttack -= deltaTime;
            yield return delay;
        }
    }

    public void StopFire()
    {
        // Ends only coroutines started through this component.
        StopAllCoroutines();
        Orients.SetActive(false);
        LaserBeam.SetActive(false);
    }
}
