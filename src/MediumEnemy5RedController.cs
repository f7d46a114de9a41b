/*
 * Enemy that turns toward the player within ±30 degrees and fires three-bullet spreads from two
 * fire points in turn. Awake caches the player and the fire points, and OnEnable sets the shot gap
 * and volley count from the difficulty before starting the firing loop. Update does the aiming, so
 * the spreads follow the player while the coroutine spawns them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(Enemy))]
public class MediumEnemy5RedController : MonoBehaviour
{
    private Transform m_transform;
    private Transform m_target;
    private Transform[] FirePoints = new Transform[2];
    private ParticleSystem[] Sparks = new ParticleSystem[2];
    private AudioSource shotSoundEffect;
    private Vector3 angle2point;
    private float rotateSpeed = 1f;
    public GameObject prefab_bullet;
    private WaitForSeconds delayShot = new WaitForSeconds(0.5f);
    private float fireRate = 3f;

    void Awake()
    {
        m_transform = transform;
        // PlayerClient.instance must already exist when this Awake runs.
        m_target = PlayerClient.instance.transform;
        for (int i = 0; i < 2; i++)
        {
            // The fire points must be the first two children of this object's second child. Each
            // needs a ParticleSystem, which is played as its spark.
            FirePoints[i] = m_transform.GetChild(1).GetChild(i);
            Sparks[i] = FirePoints[i].GetComponent<ParticleSystem>();
        }
        shotSoundEffect = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        // Difficulty 0, 1 and 2 give gaps of 0.6, 0.5 and 0.4 s and 3, 4 and 5 volleys. Other
        // values keep the field defaults or the last settings.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                delayShot = new WaitForSeconds(0.6f);
                fireRate = 3f;
                break;
            case 1:
                delayShot = new WaitForSeconds(0.5f);
                fireRate = 4f;
                break;
            case 2:
                delayShot = new WaitForSeconds(0.4f);
                fireRate = 5f;
                break;
            default:
                break;
        }
        StartCoroutine(threadFire());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        if (m_target == null)
        {
            m_target = PlayerClient.instance.transform;
            return;
        }
        angle2point = m_transform.position - m_target.position;
        angle2point.Normalize();
        // This uses the same angle rule as BunkerRotation, so the down axis faces the player. A
        // player directly to the right gives (-1,0), an angle of 180 and a z of 90, which is
        // clamped to 30.
        angle2point = new Vector3(0, 0, (Mathf.Atan2(angle2point.y, angle2point.x) * Mathf.Rad2Deg) - 90);
        angle2point.z = Mathf.Clamp(angle2point.z, -30, 30);
        m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(angle2point), rotateSpeed * Time.deltaTime);
    }

    private IEnumerator threadFire()
    {
        var wait4fire = new WaitForSeconds(2f);
        yield return new WaitForSeconds(1f);
        while (true)
        {
            // On difficulty 1 this gives 4 loops of 6 bullets, 24 shots over 4 s, and then a 2 s
            // pause.
            for (int i = 0; i < fireRate; i++)
            {
                Sparks[0].Play();
                shotSoundEffect.Play();
                SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
                // The side shots take only the fire point's world z angle, offset by ±15 degrees,
                // to make a fan of three.
                SimplePool.Spawn(prefab_bullet, FirePoints[0].position, Quaternion.Euler(0,0,FirePoints[0].eulerAngles.z + 15));
                SimplePool.Spawn(prefab_bullet, FirePoints[0].position, Quaternion.Euler(0,0, FirePoints[0].eulerAngles.z - 15));
                yield return delayShot;
                Sparks[1].Play();
                shotSoundEffect.Play();
                SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
                SimplePool.Spawn(prefab_bullet, FirePoints[1].position, Quaternion.Euler(0,0,FirePoints[1].eulerAngles.z + 15));
                SimplePool.Spawn(prefab_bullet, FirePoints[1].position, Quaternion.Euler(0,0, FirePoints[1].eulerAngles.z - 15));
                yield return delayShot;
            }
            yield return wait4fire;
        }
    }
}
