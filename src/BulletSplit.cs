/*
 * Emits a branching spray of pooled bullets. On enable it spawns one bullet at its own position
 * and heading, then every timeSplit seconds replaces each tracked bullet that is still active with
 * two bullets turned 20 degrees either way. After totalSplit rounds it despawns itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BulletSplit : MonoBehaviour
{
    public GameObject BulletSplitPrefab;
    public float timeSplit;
    public int totalSplit;
    private List<GameObject> listBulletSpawn = new List<GameObject>();
    
    void Awake()
    {
        
    }

    void OnEnable()
    {
        StartCoroutine(StartSplit());
    }

    IEnumerator StartSplit()
    {
        GameObject bullet_temp = SimplePool.Spawn( BulletSplitPrefab, transform.position, transform.rotation);
        listBulletSpawn.Add(bullet_temp);
        yield return new WaitForSeconds(timeSplit);
        for (int i = 0; i < totalSplit; i++)
        {
            SplitLastBullet();
            yield return new WaitForSeconds(timeSplit);
        }
        SimplePool.Despawn(this.gameObject);

    }

    void SplitLastBullet()
    {
        List<GameObject> temp = new List<GameObject>();
        GameObject subBullet;
        bool destroyOldBullet = true;
        // Inactive bullets are skipped and dropped from tracking, so only live branches split;
        // with totalSplit 3 and no losses, the count goes 1, 2, 4, 8.
        for (int i = 0; i < listBulletSpawn.Count; i++)
        {
            if (listBulletSpawn[i].activeSelf)
            {
                subBullet = SimplePool.Spawn( BulletSplitPrefab, listBulletSpawn[i].transform.position, Quaternion.Euler(0,0,listBulletSpawn[i].transform.eulerAngles.z + 20));
                temp.Add(subBullet);
                subBullet = SimplePool.Spawn( BulletSplitPrefab, listBulletSpawn[i].transform.position, Quaternion.Euler(0,0,listBulletSpawn[i].transform.eulerAngles.z + -20));
                temp.Add(subBullet);
                destroyOldBullet = false;
                SimplePool.Despawn(listBulletSpawn[i]);
            }
        }
        // When no tracked bullet is still active there is nothing left to split, so the emitter
        // despawns early.
        if (destroyOldBullet) SimplePool.Despawn(this.gameObject);
        else {
            listBulletSpawn.Clear();
            listBulletSpawn = temp;
        }



    }
    void OnDisable()
    {
        // Empties the tracking list so a reused emitter starts with no bullets.
        listBulletSpawn.Clear();
        StopAllCoroutines();
    }
}
