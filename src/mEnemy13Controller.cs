/*
 * Enemy attack that is turned on and off through Enemy's start and stop delegates, not by
 * OnEnable. Each cycle fires three pulses. Each pulse plays the spark and the sound, then spawns
 * four rings of nine pooled bullets 40 degrees apart, each ring turned 3 degrees further. A pause
 * that depends on difficulty follows each cycle.
 */
using UnityEngine;
using System.Collections;

public class mEnemy13Controller : MonoBehaviour
{

    #region UNITY ACTIONS

    private Transform m_transform;

    private ParticleSystem spark;

    private AudioSource soundEffect;

    public GameObject prefab_bullet;

    WaitForSeconds wait4fire;


    private Enemy m_enemy;
    #endregion

    void Awake()
    {
        m_transform = transform;
        spark = m_transform.GetChild(1).GetComponent<ParticleSystem>();
        soundEffect = GetComponent<AudioSource>();

        m_enemy = GetComponent<Enemy>();

        // Subscribed once in Awake, so the handlers are not added again when the object is
        // re-enabled.
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }



    void OnEnable()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                wait4fire = new WaitForSeconds(2.5f);
                break;
            case 1:
                wait4fire = new WaitForSeconds(2f);
                break;
            case 2:
                wait4fire = new WaitForSeconds(1.5f);
                break;
            default:
                break;
        }
    }

    void OnDisable()
    {

        StopAllCoroutines();
    }


    IEnumerator threadFire()
    {
        WaitForSeconds delayShot = new WaitForSeconds(0.35f);
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        // One-second lead-in before the first pulse of an attack.
        yield return new WaitForSeconds(1f);
        while (true)
        {
            for (int i = 0; i < 3; i++)
            {
                yield return delayShot;
                spark.Play();
                soundEffect.Play();

                for (int j = 0; j < 4; j++)
                {
                    yield return delay;

                    for (int k = 0; k < 9; k++)
                    {
                        // k covers 0 to 320 degrees in 40-degree steps, a full circle; j turns the
                        // rings by 0, 3, 6 and 9 degrees.
                        SimplePool.Spawn(prefab_bullet, m_transform.position, Quaternion.Euler(Vector3.forward * (40f * k + j * 3f)));
                    }
                }
            }
            // wait4fire is set in OnEnable; a difficulty outside 0 to 2 leaves any earlier value
            // in place.
            yield return wait4fire;
        }
    }


    void StartAttack()
    {
        StartCoroutine(threadFire());
    }

    void StopAttack()
    {
        StopAllCoroutines();
    }

}
