/*
 * Runs a single child turret that turns toward the player and fires paired bullets in bursts timed
 * by difficulty. The Enemy component's start delegate registers the turret in
 * LevelManager.listEnemy and starts the firing and aiming coroutines, and the stop delegate undoes
 * this. Breaking the gun credits a kill and stops both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunkerType3 : MonoBehaviour
{
    private Enemy m_enemy;
    public GunChildEnemy GunChild;
    private Transform m_transform;
    private Transform m_target;
    public float rotateSpeed;

    [Header("_____Attack Components_____")]
    public Animator recoilAnimator;
    public Transform[] FirePoints;
    public ParticleSystem[] Muzzles;
    public GameObject prefab_bullet;
    public AudioSource audioShot;
    private int hashRecoil;
    private Vector3 tempAngle2bullet = Vector3.zero;
    
    void Awake()
    {
        
        hashRecoil = Animator.StringToHash("Recoil");
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
        // The aiming turns the child gun's transform, not this object's.
        m_transform = GunChild.transform;
    }

    void Start()
    {
        // Subscribed in Start, which Unity runs once per object, so re-enabling the bunker does
        // not add the handler again.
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

    IEnumerator ie_GunRotate()
    {
        while (true)
        {
            if (m_target == null)
            {
                m_target = PlayerClient.instance.transform;
                // Fetches the player's transform and waits one frame, so aiming resumes on the
                // next pass.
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

    IEnumerator OnFire()
    {
       
        int fireRate = 2;
        // The yield instructions are built once and reused for every wait. The difficulty switch
        // below replaces them.
        YieldInstruction delayShot = new WaitForSeconds(0.3f);
        YieldInstruction wait4fire = new WaitForSeconds(3f);
        


        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                delayShot = new WaitForSeconds(0.25f);
                wait4fire = new WaitForSeconds(2.5f);
                break;
            case 2:
                delayShot = new WaitForSeconds(0.2f);
                wait4fire = new WaitForSeconds(2f);
                break;
            default:
                delayShot = new WaitForSeconds(0.3f);
                wait4fire = new WaitForSeconds(3f);
                break;
        }
        yield return new WaitForSeconds(2f);
        while (true)
        {

            // Each shot shakes the camera, plays the sound, restarts the recoil animation from
            // time 0 on layer 0, plays both muzzles and spawns a bullet at each of the first two
            // fire points. FirePoints and Muzzles therefore need at least two entries. At
            // difficulty 0 the gun fires 2 shots 0.3 s apart and then waits 3 s, a 3.6 s cycle,
            // while difficulty 2 gives a 2.4 s cycle.
            for (int i = 0; i < fireRate; i++)
            {
                CameraShake.instance.Shake(0.15f, 0.15f, 0.05f);
                audioShot.Play();
                recoilAnimator.Play(hashRecoil, 0, 0f);
                Muzzles[0].Play();
                Muzzles[1].Play();

                SimplePool.Spawn(prefab_bullet, FirePoints[0].position, FirePoints[0].rotation);
                SimplePool.Spawn(prefab_bullet, FirePoints[1].position, FirePoints[1].rotation);
                yield return delayShot;
            }
            yield return wait4fire;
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
