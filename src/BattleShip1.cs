/*
 * Drives a ship enemy with several separately breakable turrets: a list of type-1 guns, each with
 * its own transform, fire point and pair of coroutines, plus one type-2 gun that fires from all
 * its fire points at once. OnEnable loads the difficulty settings, counts the guns and starts the
 * turret rotations. The Enemy component's start and stop delegates then begin and end the firing
 * coroutines and add or remove the gun transforms in LevelManager.listEnemy. Each gun's break
 * event stops that gun's coroutines and lowers a shared gun count, and a kill is credited once
 * that count reaches zero.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class BattleShip1 : MonoBehaviour
{
    [SerializeField]
    private Transform[] trGunType1;
    [SerializeField]
    private Transform[] firePointGunType1;
    [SerializeField]
    private List<GunChildEnemy> gunType1s;


    [SerializeField]
    private Transform trGunType2;
    [SerializeField]
    private Transform[] firePointGunType2;
    [SerializeField]
    private GunChildEnemy gunType2;

    [SerializeField]
    private GameObject bulletGunType1Prefab;
    [SerializeField]
    private GameObject bulletGunType2Prefab;

    [SerializeField]
    private ParticleSystem[] effect;

    private float paraGun1_delayWaveAtttack;
    private float paraGun1_delayBulletSpawn;
    private int paraGun1_maxBullet1Attack;

    private float paraGun2_delayWaveAtttack;
    private float paraGun2_delayBulletSpawn;
    private int paraGun2_maxBullet1Attack;

    /// <summary>
    /// Holds one slot per entry of gunType1s and is reallocated on every enable. A break handler
    /// finds its slot by the gun's index in gunType1s, so trGunType1 and firePointGunType1 must
    /// list their entries in the same order.
    /// </summary>
    private Coroutine[] co_Gun1Rotate;
    private Coroutine[] co_Gun1Attack;
    private Coroutine co_Gun2Rotate;
    private Coroutine co_Gun2Attack;

    private Transform tr_target;

    private Enemy m_enemy;

    /// <summary>
    /// Counts the guns not yet broken and is set to gunType1s.Count + 1 in OnEnable; two type-1
    /// guns give 3.
    /// </summary>
    private int totalgun;

    void Awake()
    {
        m_enemy = GetComponent<Enemy>();
        m_enemy.delegateStartAttack += StartAttack;
        m_enemy.delegateStopAttack += StopAttack;
    }

    private void setEffectSimulateSpace()
    {
        for (int i = 0; i < effect.Length; i++)
        {
            var settings = effect[i].main;
            settings.customSimulationSpace = transform.parent;
        }
    }
    void OnEnable()
    {
        ResetParameter();
        totalgun = 0;
        if (tr_target == null)
        {
            tr_target = PlayerClient.instance.transform;
        }
        co_Gun1Rotate = new Coroutine[gunType1s.Count];
        co_Gun1Attack = new Coroutine[gunType1s.Count];

        
        for (int ii = 0; ii < gunType1s.Count; ii++)
        {
            // This runs on every enable, so the handler is removed first to keep a single one on
            // each gun when a pooled ship is reused.
            gunType1s[ii].delegateGunBreak -= StopGunType1Attack;
            gunType1s[ii].delegateGunBreak += StopGunType1Attack;
            // Rotation starts on enable rather than in StartAttack, so the turrets already track
            // the player before firing begins. StopAttack stops these coroutines, and only the
            // next enable starts them again.
            co_Gun1Rotate[ii] = StartCoroutine(ie_GunRotate(trGunType1[ii], 3f));
            totalgun++;
        }
        gunType2.delegateGunBreak -= StopGunType2Attack;
        gunType2.delegateGunBreak += StopGunType2Attack;
        totalgun++;
        co_Gun2Rotate = StartCoroutine(ie_GunRotate(trGunType2, 1f));
    }

    void StartAttack()
    {
        for (int i = 0; i < gunType1s.Count; i++)
        {
            gunType1s[i].insideScreen = true;
            LevelManager.instance.listEnemy.Add(trGunType1[i]);
            co_Gun1Attack[i] = StartCoroutine(ie_StartGunType1Attack(i));
        }
        gunType2.insideScreen = true;
        LevelManager.instance.listEnemy.Add(trGunType2);
        co_Gun2Attack = StartCoroutine(ie_StartGunType2Attack());
        // Sets the effects to simulate in the parent's space, so particles already emitted follow
        // the parent's movement.
        setEffectSimulateSpace();
    }
    void StopAttack()
    {
        for (int i = 0; i < gunType1s.Count; i++)
        {
            StopCoroutine(co_Gun1Rotate[i]);
            StopCoroutine(co_Gun1Attack[i]);
            gunType1s[i].insideScreen = false;
            LevelManager.instance.listEnemy.Remove(trGunType1[i]);
        }
        gunType2.insideScreen = false;
        LevelManager.instance.listEnemy.Remove(trGunType2);
        StopCoroutine(co_Gun2Rotate);
        StopCoroutine(co_Gun2Attack);
    }
    IEnumerator ie_GunRotate(Transform trGun, float speedRotate)
    {
        while (true)
        {
            // The vector points from the target to the gun. Atan2 gives its angle in degrees, and
            // subtracting 90 turns that into a Z rotation whose local up axis points the same way.
            // For example, a gun straight above the target gives (0,1), then 90°, then Z = 0, so
            // the gun's local down axis faces the target.
            Vector3 tempAngle2point = trGun.position - tr_target.position;
            tempAngle2point.Normalize();
            Vector3 tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(tempAngle2point.y, tempAngle2point.x) * Mathf.Rad2Deg - 90);

            // Lerp with t = speedRotate * deltaTime closes a fraction of the remaining angle each
            // frame, which eases the turn. At speed 3 and 60 fps that fraction is 5 percent, and t
            // is clamped at 1, so a long frame snaps the gun fully onto the target.
            trGun.rotation = Quaternion.Lerp(trGun.rotation, Quaternion.Euler(tempAngle2bullet), speedRotate * Time.deltaTime);
            yield return null;
        }
    }
    IEnumerator ie_StartGunType1Attack(int index)
    {
        // A random 0–2 s start delay for each gun keeps the type-1 guns from firing in step.
        yield return new WaitForSeconds(Random.Range(0f, 2f));
        while (true)
        {
            // This loop fires one burst. At difficulty 0 it fires 3 bullets 0.12 s apart. Counting
            // the wait after the last bullet plus the 1.5 s wave delay, a full cycle takes 3 ×
            // 0.12 + 1.5 = 1.86 s.
            for (int i = 0; i < paraGun1_maxBullet1Attack; i++)
            {
                // Spawn
                var trBullet = SimplePool.Spawn(bulletGunType1Prefab, firePointGunType1[index].position, firePointGunType1[index].rotation);
                yield return new WaitForSeconds(paraGun1_delayBulletSpawn);
            }
            yield return new WaitForSeconds(paraGun1_delayWaveAtttack);
        } 
    }

    IEnumerator ie_StartGunType2Attack()
    {
        while (true)
        {
            for (int i = 0; i < paraGun2_maxBullet1Attack; i++)
            {
                // Spawn
                for (int ii = 0; ii < firePointGunType2.Length; ii++)
                {
                    var trBullet = SimplePool.Spawn(bulletGunType2Prefab, firePointGunType2[ii].position, firePointGunType2[ii].rotation);

                }
                // yield
                yield return new WaitForSeconds(paraGun2_delayBulletSpawn);
            }
            yield return new WaitForSeconds(paraGun2_delayWaveAtttack);
        }
    }

    void ResetParameter()
    {
        // Across the three levels only the bullets per burst change, and the delays stay the same.
        // Any other value leaves the fields unchanged, and on a fresh object they stay zero, so
        // the burst loops spawn nothing.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                paraGun1_delayWaveAtttack = 1.5f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 3;

                paraGun2_delayWaveAtttack = 1.7f;
                paraGun2_delayBulletSpawn = 0.15f;
                paraGun2_maxBullet1Attack = 2;
                break;
            case 1:
                paraGun1_delayWaveAtttack = 1.5f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 4;

                paraGun2_delayWaveAtttack = 1.7f;
                paraGun2_delayBulletSpawn = 0.15f;
                paraGun2_maxBullet1Attack = 3;
                break;
            case 2:
                paraGun1_delayWaveAtttack = 1.5f;
                paraGun1_delayBulletSpawn = 0.12f;
                paraGun1_maxBullet1Attack = 5;

                paraGun2_delayWaveAtttack = 1.7f;
                paraGun2_delayBulletSpawn = 0.15f;
                paraGun2_maxBullet1Attack = 4;
                break;
        }
    }
    private void StopGunType1Attack(GunChildEnemy _gunchild)
    {
        // IndexOf maps the broken gun back to its coroutine and transform slots. A gun that is not
        // in the list still lowers the count.
        var index = gunType1s.IndexOf(_gunchild);
        if (index >= 0)
        {
            StopCoroutine(co_Gun1Rotate[index]);
            StopCoroutine(co_Gun1Attack[index]);
            LevelManager.instance.listEnemy.Remove(trGunType1[index]);
        }
        countGunBreak();
    }
    private void StopGunType2Attack(GunChildEnemy _gunchild)
    {
        StopCoroutine(co_Gun2Rotate);
        StopCoroutine(co_Gun2Attack);
        LevelManager.instance.listEnemy.Remove(trGunType2);
        countGunBreak();
    }
    private void countGunBreak()
    {
        totalgun--;
        // The kill is credited only once every gun, type-1 and type-2 together, has broken.
        if (totalgun <= 0)
        {
            LevelManager.instance.totalEnemyKilled++;
        }
    }
}
