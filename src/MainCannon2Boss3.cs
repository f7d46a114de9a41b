/*
 * Fires rings of bullets from a cannon in two modes. StartFire opens the cannon by animation and
 * starts a ring barrage. nextStateFire cancels that barrage and runs two patterns at once: longer
 * ring bursts, and an eight-way spread of a second bullet type. The difficulty read in Awake sets
 * how many rings each burst has and the angle offset of the spread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCannon2Boss3 : MonoBehaviour
{
    Transform m_transform;
    ParticleSystem spark;
    public AudioSource soundEffect, shot2Effect;
    public GameObject prefab_bullet;
    public GameObject prefab_bullet_2;
    public Animator m_animator;
    int hashOpen;
    private void Awake() {
        m_transform = transform;
        health_manager = GetComponent<Boss3HealthManager>();
        // The spark comes from the second child, so the child order matters; the public sound
        // field is replaced by this object's own AudioSource.
        spark = m_transform.GetChild(1).GetComponent<ParticleSystem>();
        hashOpen = Animator.StringToHash("MainCannon2Open");
        soundEffect = GetComponent<AudioSource>();
        switch (StaticVariable.Choose_difficultly) {
            case 0:
                fireRate = 4;
                angleFire2 = 28f;
                break;
            case 1:
                fireRate = 5;
                angleFire2 = 30f;
                break;
            case 2:
                fireRate = 6;
                angleFire2 = 32f;
                break;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    float angleFire2;
    /// <summary>
    /// After a 2-second opening, each cycle waits 2 seconds and then fires 3 bursts 0.5 seconds
    /// apart. Each burst has fireRate rings 0.05 seconds apart, and each ring has 9 bullets 40
    /// degrees apart. Every ring is rotated by 4k + 5j degrees, so k = 2 and j = 1 start it at 13
    /// degrees. Difficulty 0 fires 3 × 4 × 9 = 108 bullets per cycle.
    /// </summary>
    IEnumerator threadFire() {
        WaitForSeconds delayShot = new WaitForSeconds(0.5f);
        WaitForSeconds wait4fire = new WaitForSeconds(2f);
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        m_animator.Play(hashOpen, 0, 0f);
        yield return new WaitForSeconds(2f);
        while (true) {
            yield return wait4fire;
            for (int j = 0; j < 3; j++)
            {
                yield return delayShot;
                spark.Play();
                soundEffect.Play();
                for (int k = 0; k < fireRate; k++)
                {
                    yield return delay;
                    for (int a = 0; a < 9; a++)
                    {
                        SimplePool.Spawn(prefab_bullet, m_transform.position, Quaternion.Euler(Vector3.forward * (40 * a + k * 4 + j * 5)));
                    }
                }
            }
        }
    }

    public void StartFire() {
        health_manager.isHurt = true;
        LevelManager.instance.listEnemy.Add(transform);
        StartCoroutine(threadFire());
    }
    Boss3HealthManager health_manager;

    int fireRate;
    /// <summary>
    /// Same ring pattern but with 6 bursts 0.8 seconds apart, 1.2-second waits, and no extra offset
    /// per burst.
    /// </summary>
    IEnumerator ienumNextStateFire()
    {
        WaitForSeconds delayShot = new WaitForSeconds(0.8f);
        WaitForSeconds wait4fire = new WaitForSeconds(1.2f);
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        m_animator.Play(hashOpen);
        yield return wait4fire;
        while (true)
        {
            yield return wait4fire;
            for (int j = 0; j < 6; j++)
            {
                yield return delayShot;
                spark.Play();
                soundEffect.Play();
                for (int k = 0; k < fireRate; k++)
                {
                    yield return delay;
                    for (int a = 0; a < 9; a++)
                    {
                        SimplePool.Spawn(prefab_bullet, m_transform.position, Quaternion.Euler(Vector3.forward * (40 * a + 4 * k)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// After 6 seconds, and then every 3 seconds plus the volley time, fires 5 volleys 0.3 seconds
    /// apart; each volley is 8 bullets at 45-degree steps plus angleFire2, so difficulty 1 gives
    /// 30, 75, … 345 degrees.
    /// </summary>
    IEnumerator ienumNextStateFire2()
    {
        WaitForSeconds wait4fire = new WaitForSeconds(3f);
        WaitForSeconds delay = new WaitForSeconds(0.3f);

        yield return wait4fire;
        while (true)
        {
            yield return wait4fire;
            for (int i = 0; i < 5; i++)
            {
                for (int a = 0; a < 8; a++)
                {
                    shot2Effect.Play();
                    SimplePool.Spawn(prefab_bullet_2, m_transform.position, Quaternion.Euler(Vector3.forward * (45 * a + angleFire2)));
                }
                yield return delay;
            }
        }
    }
    public void nextStateFire() {
        // Ends the first barrage before both new patterns start.
        StopAllCoroutines();
        health_manager.isHurt = true;
        StartCoroutine(ienumNextStateFire());
        StartCoroutine(ienumNextStateFire2());
    }
}
