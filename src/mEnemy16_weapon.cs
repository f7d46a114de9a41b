/*
 * Follows the enemy16 body as a separate pooled object and spawns its laser bursts. Each frame,
 * while tf_parrent is set and active, it copies the parent's rotation and sits 0.8 units along the
 * parent's down axis. CoroutineOnFire plays the sound once and spawns FireRate shots 0.08 s apart,
 * parenting each to this transform. OnDespawn delays the return to the pool by 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class mEnemy16_weapon : MonoBehaviour
{
    public GameObject prefab_projectile;
    private Transform m_transform;
    [HideInInspector]
    public Transform tf_parrent;
    private List<GameObject> listPool = new List<GameObject>();
    private int FireRate = 10;
    private YieldInstruction delayShot = new WaitForSeconds(0.08f);
    private AudioSource audio_shotEffect;

    private void Awake()
    {
        m_transform = transform;
        audio_shotEffect = GetComponent<AudioSource>();
    }


    private void OnEnable()
    {
        StartCoroutine(OnUpdate());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator OnUpdate()
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (tf_parrent != null && tf_parrent.gameObject.activeSelf)
            {
                m_transform.position = tf_parrent.position + tf_parrent.up * -0.8f;
                m_transform.rotation = tf_parrent.rotation;
            }

            yield return null;
        }
    }

    public void OnDespawn()
    {
        StartCoroutine(CoroutineOnDespawn());
    }

    /// <summary>
    /// Shots are children of this object and live 2 seconds, so the wait lets shots fired just
    /// before the despawn call run their lifetime before the weapon and its children are
    /// deactivated.
    /// </summary>
    private IEnumerator CoroutineOnDespawn()
    {
        yield return new WaitForSeconds(2);
        SimplePool.Despawn(gameObject);
    }

    public IEnumerator CoroutineOnFire()
    {
        audio_shotEffect.Play();
        // With FireRate 10 and 0.08 s between shots, one burst takes about 0.8 s.
        for (int i = 0; i < FireRate; i++)
        {
            SimplePool.Spawn(prefab_projectile, m_transform.position, m_transform.rotation).transform.parent =
                m_transform;
            yield return delayShot;
        }
    }
}
