/*
 * Controls a tank enemy whose child turret tracks the player and fires paired shots in bursts
 * timed by difficulty. On the Enemy component's start delegate it plays tire-mark particles and
 * begins aiming and firing. On the stop delegate it stops firing, kills DOTween tweens on the
 * enemy's transform, and after one second destroys and despawns the object. A gun break credits a
 * kill, kills the tweens and stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tank1Controller : MonoBehaviour
{
    private Enemy m_enemy;
    public GunChildEnemy GunChild;
    private Transform m_transform;
    private Transform m_target;
    public float rotateSpeed;

    public ParticleSystem[] tireMark;

    [Header("_____Attack Components_____")]
    public Transform[] FirePoints;
    public GameObject objPrefabBullet;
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

    void StartAttack()
    {
        // Uses only the first two tire-mark systems, so tireMark needs at least two. Each one
        // emits in the parent's space rather than the tank's.
        for (int i = 0; i < 2; i++)
        {
            var settings = tireMark[i].main;
            settings.customSimulationSpace = transform.parent;
            tireMark[i].Play();
        }

        GunChild.insideScreen = true;
        OnFire();
    }
    void StopAttack()
    {
        GunChild.insideScreen = false;
        OnStopFire();
        // Kills any tweens that target the enemy's transform, so a running tween stops here.
        m_enemy.transform.DOKill();

        // This call must come after OnStopFire, because its StopAllCoroutines would otherwise stop
        // the delayed destroy as well.
        StartCoroutine(delayDestroy());
    }
    void GunBreak(GunChildEnemy _gunchild)
    {
        LevelManager.instance.totalEnemyKilled++;
        m_enemy.transform.DOKill();
        StopAllCoroutines();
    }

    IEnumerator delayDestroy()
    {
        yield return new WaitForSeconds(1f);
        Destroy(m_enemy.gameObject);
        SimplePool.Despawn(transform.gameObject);
    }

    IEnumerator ie_GunRotate()
    {
        while (true)
        {
            if (m_target == null)
            {
                m_target = PlayerClient.instance.transform;
            }
            else
            {
                Vector3 tempAngle2point = m_transform.position - m_target.position;
                tempAngle2point.Normalize();
                tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(tempAngle2point.y, tempAngle2point.x) * Mathf.Rad2Deg - 90);

                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
            }
            // Yields on every pass, so when the target is missing the fetch costs one frame.
            yield return null;
        }
    }


    void OnFire()
    {
        LevelManager.instance.listEnemy.Add(GunChild.transform);
        StartCoroutine(ienumAttack());
        StartCoroutine(ie_GunRotate());
    }
    void OnStopFire()
    {
        LevelManager.instance.listEnemy.Remove(GunChild.transform);
        // Stops the attack and aim coroutines together.
        StopAllCoroutines();
    }

    IEnumerator ienumAttack()
    {
        YieldInstruction wait4fire = new WaitForSeconds(3f);
        YieldInstruction delayShot = new WaitForSeconds(1f);
        int fireRate = 3;

        // Difficulty 0 and any unlisted value keep the defaults: 3 shots 1 s apart and then 3 s, a
        // 6 s cycle. Difficulty 2 fires 5 shots 0.6 s apart and then waits 2 s, a 5 s cycle.
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                fireRate = 4;
                wait4fire = new WaitForSeconds(2.5f);
                delayShot = new WaitForSeconds(0.8f);
                break;
            case 2:
                fireRate = 5;
                wait4fire = new WaitForSeconds(2f);
                delayShot = new WaitForSeconds(0.6f);
                break;
        }
        yield return new WaitForSeconds(0.5f);
        while (true)
        {

            for (int i = 0; i < fireRate; i++)
            {
                // Each shot spawns a bullet at each of the first two fire points and plays the
                // signal sound.
                var trBullet1 = SimplePool.Spawn(objPrefabBullet, FirePoints[0].position, FirePoints[0].rotation);
                var trBullet2 = SimplePool.Spawn(objPrefabBullet, FirePoints[1].position, FirePoints[1].rotation);
                audioSignal.Play();

                yield return delayShot;
            }
            yield return wait4fire;
        }      
    }

}
