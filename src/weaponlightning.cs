/*
 * Fires chain lightning. Once ResetThunder starts weaponActive, each volley cancels any running
 * search and launches FindEnemy, which hops from the weapon to the nearest enemy and then from
 * enemy to enemy, finding candidates by briefly enabling a RangeAttack trigger at the current hop
 * while OnTriggerEnter2D collects enemy contacts. Each hop spawns a pooled bolt between its two
 * ends and schedules reduced damage through AttackEnemy. The super coroutines use the same trigger
 * gate but collect into listEnemySuper while StaticVariable.Is_Super is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class weaponlightning : MonoBehaviour
{
    public GameObject line_effect;

    public GameObject explosion_effect;

    /// <summary>
    /// One trigger object per hop; it needs at least StatusUpgrade + 2 entries.
    /// </summary>
    public List<GameObject> RangeAttack;

    /// <summary>
    /// Enemies already struck by the current chain, in hit order; GetEnemyNearest skips them and
    /// bolts start from the previous one.
    /// </summary>
    private List<GameObject> listEnemy = new List<GameObject>();

    private List<GameObject> listEnemyInCollider = new List<GameObject>();

    /// <summary>
    /// Gates OnTriggerEnter2D so contacts only count while a range trigger or SuperCollider is
    /// being sampled.
    /// </summary>
    private bool startCheck;

    private GameObject enemy_nearest;

    private ParticleSystem.MainModule particle_thunder;

    private float delay_thunder = 0.03f;

    /// <summary>
    /// Handle to the running FindEnemy, so a new volley or super pulse can stop it first.
    /// </summary>
    private Coroutine threat_findenemy;

    public GameObject default_target;

    public ParticleSystem muzzle_effect;

    public GameObject super_effect;

    public GameObject SuperCollider;

    public GameObject super_gameobject;

    public GameObject super_prefabs;

    public Transform super_fire_point;

    private int totalenemyAttack;

    private List<GameObject> listEnemySuper = new List<GameObject>();

    //reset upgrade
    public void ResetThunder()
    {
        StopAllCoroutines();
        StartCoroutine(weaponActive());
    }

    // find enemy thunder
    private IEnumerator FindEnemy()
    {
        int totalinjection = (StaticVariable.StatusUpgrade) + 2;
        muzzle_effect.Play();
        bool finded = false;
        listEnemy.Clear();
        enemy_nearest = null;
        totalenemyAttack = 0;
        AudioManager.instance.PlaySound(AudioConfig.electric);
        for (int i = 0; i < totalinjection; i++)
        {
            listEnemyInCollider.Clear();
            if (i == 0)
            {
                RangeAttack[i].transform.position = transform.position;
            }
            else
            {
                // Later hops search around the previous hop's enemy, which is non-null here
                // because a failed hop ends the coroutine.
                RangeAttack[i].transform.position = enemy_nearest.transform.position;
            }
            startCheck = true;
            RangeAttack[i].SetActive(true);
            // The trigger stays on for 0.02 s so physics can report overlaps before the list is
            // read.
            yield return new WaitForSeconds(0.02f);
            if (listEnemyInCollider.Count > 0)
            {
                enemy_nearest = GetEnemyNearest(listEnemyInCollider, RangeAttack[i].transform, listEnemy);
                RangeAttack[i].SetActive(false);
            }
            else
            {
                startCheck = false;
                RangeAttack[i].SetActive(false);
                // Only a miss on the very first hop draws a bolt to default_target; later misses
                // just end the chain.
                if (!finded)
                {
                    thunderNoEnemy();
                }
                yield break;
            }
            startCheck = false;
            RangeAttack[i].SetActive(false);
            if (enemy_nearest != null)
            {
                finded = true;
                listEnemy.Add(enemy_nearest);
                totalenemyAttack++;
                // Damage is split by hop with integer division; with BaseDamageGeneral 60 and
                // level 2 the four hops get 60, 30, 20 and 15, which AttackEnemy divides by 1.1
                // into 55, 27, 18 and 14.
                StartCoroutine(AttackEnemy(enemy_nearest, (GeneralData.BaseDamageGeneral / totalenemyAttack)));
                thunderfollow follow = SimplePool.Spawn(line_effect, new Vector3(-50, -50, 0), Quaternion.identity).GetComponent<thunderfollow>();
                if (i == 0)
                {
                    follow.begin = transform;
                    follow.target = enemy_nearest.transform;
                }
                else
                {
                    follow.begin = listEnemy[listEnemy.Count - 2].transform;
                    follow.target = enemy_nearest.transform;
                }
                startCheck = false;
                RangeAttack[i].SetActive(false);
            }
            else
            {
                startCheck = false;
                RangeAttack[i].SetActive(false);
                if (!finded)
                {
                    thunderNoEnemy();
                }
                yield break;
            }
            yield return new WaitForSeconds(delay_thunder);
        }
    }

    //get enemy nearest
    private GameObject GetEnemyNearest(List<GameObject> listenemy, Transform center_point, List<GameObject> listenemyAvailable)
    {
        // The search is capped at 100 units and each closer match shrinks the radius; with <= a
        // later enemy at equal distance replaces an earlier one. Returns null when every candidate
        // is already in the chain or farther away.
        float distanceRadius = 100;
        GameObject enemynearest = null;
        for (int i = 0; i < listenemy.Count; i++)
        {
            if ((Vector2.Distance(listenemy[i].transform.position, center_point.position) <= distanceRadius) && !listenemyAvailable.Contains(listenemy[i]))
            {
                distanceRadius = Vector2.Distance(listenemy[i].transform.position, center_point.position);
                enemynearest = listenemy[i];
            }
        }
        return enemynearest;
    }

    //detect enemy in collider
    private void OnTriggerEnter2D(Collider2D _enemy)
    {
        if (startCheck && _enemy.CompareTag("enemy"))
        {
            if (!StaticVariable.Is_Super)
            {
                listEnemyInCollider.Add(_enemy.gameObject);
            }
            else
            {
                listEnemySuper.Add(_enemy.gameObject);
            }
        }
    }

    //waiting attack enemy
    private IEnumerator AttackEnemy(GameObject target_enemy, float damageattack)
    {
        float downAttack = 1;
        // Damage lands 0.2 s after the bolt and the level is read then; levels 0 and 1 keep
        // divisor 1.
        yield return new WaitForSeconds(0.2f);
        switch (StaticVariable.StatusUpgrade)
        {
            case 2:
                downAttack = 1.1f;
                break;
            case 3:
                downAttack = 1.2f;
                break;
            case 4:
                downAttack = 1.3f;
                break;
            case 5:
                downAttack = 1.4f;
                break;
        }
        target_enemy.GetComponent<HealthManager>().DecreaHealth(Mathf.RoundToInt(damageattack / downAttack));
    }

    //spawn lighting
    private IEnumerator weaponActive()
    {
        while (true)
        {
            if (!StaticVariable.Is_Super)
            {
                StaticVariable.TotalBullet++;
                if (threat_findenemy != null)
                {
                    // Before a new volley the previous search is stopped and every range trigger
                    // hidden, so none stays active from the old search.
                    startCheck = false;
                    for (int i = 0; i < RangeAttack.Count; i++)
                    {
                        RangeAttack[i].SetActive(false);
                    }
                    StopCoroutine(threat_findenemy);
                }
                threat_findenemy = StartCoroutine(FindEnemy());
                // Volley interval shrinks slightly with level: 0.7 - 0.7/15 is about 0.653 s at
                // level 0, 0.7 - 0.7/10 = 0.63 s at level 5.
                yield return new WaitForSeconds(0.7f - (0.7f / (15 - StaticVariable.StatusUpgrade)));
            }
            else
            {
                // While a super runs, the loop idles one frame at a time.
                yield return null;
            }
        }
    }

    //super thunder
    private IEnumerator SuperThunder()
    {
        StaticVariable.Is_Super = true;
        super_effect.SetActive(true);
        // 29 pulses 0.3 s apart, each restarting FindEnemy as weaponActive does, about 8.7 s in
        // total.
        for (int i = 0; i < 29; i++)
        {
            yield return new WaitForSeconds(0.3f);
            if (threat_findenemy != null)
            {
                startCheck = false;
                for (int j = 0; j < RangeAttack.Count; j++)
                {
                    RangeAttack[j].SetActive(false);
                }
                StopCoroutine(threat_findenemy);
            }
            threat_findenemy = StartCoroutine(FindEnemy());
        }
        StaticVariable.Is_Super = false;
        super_effect.SetActive(false);
    }

    // action thunder no enemy
    private void thunderNoEnemy()
    {
        thunderfollow follow = SimplePool.Spawn(line_effect, new Vector3(-50, -50, 0), Quaternion.identity).GetComponent<thunderfollow>();
        follow.begin = transform;
        follow.target = default_target.transform;
    }

    // find enemy supper thunder
    private IEnumerator SuperFindEnemy()
    {
        StaticVariable.Is_Super = true;
        for (int i = 0; i < 25; i++)
        {
            yield return new WaitForSeconds(0.25f);
            listEnemySuper.Clear();
            SuperCollider.SetActive(true);
            startCheck = true;
            yield return new WaitForSeconds(0.02f);
            SuperCollider.SetActive(false);
            startCheck = false;
            if (listEnemySuper.Count > 0)
            {
                int index = 0;
                bool canCreat = true;
                // Drains the collected enemies in random order; the first gets the bolt of
                // super_gameobject itself, the rest pooled bolts starting from a random child at
                // index 2 or above, so super_gameobject needs at least three children. Each is
                // struck with the full BaseDamageGeneral before the level divisor.
                while (listEnemySuper.Count > 0)
                {
                    index = UnityEngine.Random.Range(0, listEnemySuper.Count);
                    if (canCreat)
                    {
                        canCreat = false;
                        super_gameobject.SetActive(true);
                        super_gameobject.GetComponent<thunderfollow>().begin = super_gameobject.transform;
                        super_gameobject.GetComponent<thunderfollow>().target = listEnemySuper[index].transform;
                        StartCoroutine(AttackEnemy(listEnemySuper[index], (GeneralData.BaseDamageGeneral)));
                        listEnemySuper.RemoveAt(index);
                    }
                    else
                    {
                        thunderfollow follow = SimplePool.Spawn(line_effect, new Vector3(-50, -50, 0), Quaternion.identity).GetComponent<thunderfollow>();
                        follow.begin = super_gameobject.transform.GetChild(UnityEngine.Random.Range(2, super_gameobject.transform.childCount));
                        follow.target = listEnemySuper[index].transform;
                        StartCoroutine(AttackEnemy(listEnemySuper[index], (GeneralData.BaseDamageGeneral)));
                        listEnemySuper.RemoveAt(index);
                    }
                }
            }
        }
        StaticVariable.Is_Super = false;
    }

    private IEnumerator SuperSpawn()
    {
        StaticVariable.Is_Super = true;
        super_effect.SetActive(true);
        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(0.4f);
            // 20 spawns 0.4 s apart, 8 s in total; nothing spawns if super_prefabs is unset,
            // though Is_Super is still held.
            if (super_prefabs != null)
            {
                SimplePool.Spawn(super_prefabs, super_fire_point.position, Quaternion.identity);
            }
        }
        StaticVariable.Is_Super = false;
        super_effect.SetActive(false);
    }

    //disable executor
    private void OnDisable()
    {
        // Stops the volley loop and any search; OnEnable does nothing, so firing resumes only when
        // ResetThunder is called again.
        StopAllCoroutines();
    }

    private void OnEnable()
    {
    }

    private IEnumerator CheckTotalBullet()
    {
        // Zeroes TotalBullet, then after 5 s starts a fresh copy of itself and waits on it,
        // repeating the reset every 5 s.
        StaticVariable.TotalBullet = 0;
        yield return new WaitForSeconds(5f);
        yield return (StartCoroutine(CheckTotalBullet()));
    }
}
