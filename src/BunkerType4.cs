/*
 * Aims a single child turret at the player and launches missiles from two fire points in timed
 * volleys. The Enemy component's start delegate registers the turret in LevelManager.listEnemy and
 * starts the aiming and firing coroutines, and the stop delegate removes it and stops them. A gun
 * break credits a kill and stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunkerType4 : MonoBehaviour
{
    private Enemy m_enemy;
    public GunChildEnemy GunChild;
    private Transform m_transform;
    private Transform m_target;
    public float rotateSpeed;
    [Header("_____Attack Components_____")]
    public Transform[] FirePoints;
    public GameObject prefab_missile;
    public AudioSource audioSignal;

    private Vector3 tempAngle2bullet = Vector3.zero;

    void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
        m_transform = GunChild.transform;
    }
    void Start()
    {
        // Start runs once per object, so the handler is added only once even if a pooled bunker is
        // enabled again.
        GunChild.delegateGunBreak += GunBreak;
    }
    void OnEnable()
    {
        if (m_target == null)
        {
            m_target = PlayerClient.instance.transform;
        }
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }

    void GunBreak(GunChildEnemy _gunchild)
    {
        LevelManager.instance.totalEnemyKilled++;
        StopAllCoroutines();
    }

    IEnumerator OnFire()
    {
        int fireRate = 4;
        // Only the pause between volleys depends on difficulty; the shot count and the 0.2 s
        // spacing between shots stay fixed.
        YieldInstruction delayShot = new WaitForSeconds(0.2f);
        YieldInstruction wait4fire = new WaitForSeconds(3f);
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                wait4fire = new WaitForSeconds(2.5f);
                break;
            case 2:
                wait4fire = new WaitForSeconds(2f);
                break;
            default:
                wait4fire = new WaitForSeconds(3f);
                break;
        }
        yield return new WaitForSeconds(1f);
        while (true)
        {
            // Each step spawns a missile at each of the first two fire points, so one volley is 8
            // missiles. At difficulty 0 a cycle lasts 4 × 0.2 + 3 = 3.8 s, and the signal sound
            // plays as each volley ends.
            for (int i = 0; i < fireRate; i++)
            {
                SimplePool.Spawn(prefab_missile, FirePoints[0].position, FirePoints[0].rotation);
                SimplePool.Spawn(prefab_missile, FirePoints[1].position, FirePoints[1].rotation);
                yield return delayShot;
            }
            audioSignal.Play();
            yield return wait4fire;
        }
    }

    IEnumerator ie_GunRotate()
    {
        while (true)
        {
            if (m_target == null)
            {
                m_target = PlayerClient.instance.transform;
                // With no target, it fetches the player's transform and yields one frame before
                // aiming.
                yield return null;
            }
            else
            {
                Vector3 tempAngle2point = m_transform.position - m_target.position;
                tempAngle2point.Normalize();
                tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(tempAngle2point.y, tempAngle2point.x) * Mathf.Rad2Deg - 90);

                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                yield return null;
            }            
        }
    }

    void StartAttack()
    {
        LevelManager.instance.listEnemy.Add(GunChild.transform);
        GunChild.insideScreen = true;
        StartCoroutine(OnFire());
        StartCoroutine(ie_GunRotate());

    }
    void StopAttack()
    {
        LevelManager.instance.listEnemy.Remove(GunChild.transform);
        GunChild.insideScreen = false;
        StopAllCoroutines();
    }

}
