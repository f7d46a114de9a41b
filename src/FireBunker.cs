/*
 * Runs a child turret that turns toward the player and plays fire and spark particle bursts with a
 * sound at intervals. The difficulty settings load on every enable. The Enemy component's start
 * and stop delegates begin and end the aiming and burst coroutines and the turret's entry in
 * LevelManager.listEnemy. A gun break credits a kill, stops everything and hides the gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBunker : MonoBehaviour
{
    private Enemy m_enemy;
    public GunChildEnemy GunChild;

    [Header("_____Attack Components_____")]
    public Transform mainGun;
    public ParticleSystem fireParticle;
    public ParticleSystem sparksParticle;
    private Transform tr_target;
    private float timeActiveGun, delayAttack, speedGunRotate; //difficult Para

    void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
        // Subscribed in Awake, which runs once per object, so reusing a pooled bunker does not add
        // the handler again.
        GunChild.delegateGunBreak += GunBreak;
    }
    void OnEnable()
    {
        ResetParameter();
        if (tr_target == null)
        {
            tr_target = PlayerClient.instance.transform;
        }
        // GunBreak deactivates the gun, so each enable shows it again.
        GunChild.gameObject.SetActive(true);
    }
    void OnDisable()
    {
    }

    void GunBreak(GunChildEnemy _gunchild)
    {
        LevelManager.instance.totalEnemyKilled++;
        StopAllCoroutines();
        GunChild.gameObject.SetActive(false);
    }
    void Start()
    {
        
    }

    IEnumerator ie_GunRotate(Transform trGun, float speedRotate)
    {
        while (true)
        {
            Vector3 tempAngle2point = trGun.position - tr_target.position;
            tempAngle2point.Normalize();
            Vector3 tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(tempAngle2point.y, tempAngle2point.x) * Mathf.Rad2Deg - 90);

            trGun.rotation = Quaternion.Lerp(trGun.rotation, Quaternion.Euler(tempAngle2bullet), speedRotate * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator gunFireAttack()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        while (true)
        {
            // bam
            fireParticle.Play();
            sparksParticle.Play();
            // The sound plays on the main gun's object for timeActiveGun, the same length
            // ResetParameter gives the particles.
            AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, timeActiveGun, mainGun.gameObject);

            // The wait is counted from the start of the burst, so the quiet time is delayAttack
            // minus timeActiveGun. That is 4 − 2 = 2 s at difficulty 0 and 3.5 − 2.5 = 1 s at
            // difficulty 2.
            yield return new WaitForSeconds(delayAttack);
        }
    }

    void ResetParameter()
    {
        // Difficulty values other than 0–2 keep the previous settings.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                timeActiveGun = 2f;
                delayAttack = 4f;
                speedGunRotate = 1.5f;
                break;
            case 1:
                timeActiveGun = 2.25f;
                delayAttack = 3.7f;
                speedGunRotate = 1.7f;
                break;
            case 2:
                timeActiveGun = 2.5f;
                delayAttack = 3.5f;
                speedGunRotate = 2f;
                break;
        }

        // Both particle systems take the burst length as their duration, so one Play lasts as long
        // as the sound.
        var tempfire = fireParticle.main;
        tempfire.duration = timeActiveGun;
        var tempspark = sparksParticle.main;
        tempspark.duration = timeActiveGun;

    }

    void StartAttack()
    {
        LevelManager.instance.listEnemy.Add(GunChild.transform);
        GunChild.insideScreen = true;
        // The rotation speed is passed in once here, so it follows the settings loaded at the
        // latest enable.
        StartCoroutine(ie_GunRotate(mainGun, speedGunRotate));
        StartCoroutine(gunFireAttack());
    }
    void StopAttack()
    {
        LevelManager.instance.listEnemy.Remove(GunChild.transform);
        GunChild.insideScreen = false;
        StopAllCoroutines();
    }


}
