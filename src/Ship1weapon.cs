/*
 * Fires the ship's volleys. Once enabled it waits StaticVariable.delayReady, then fires every 0.15
 * s a volley picked by StaticVariable.StatusUpgrade while Is_Super is false, and only waits frame
 * by frame while it is true. Each volley coroutine writes the shared
 * GeneralData.BaseBulletDamageMainShip1, then spawns pooled bullets at mirrored fire points and
 * plays the matching particle systems. StartSuper runs a separate, faster stream every 0.09 s for
 * as long as Is_Super stays true, and normal fire resumes on the next frame. Disabling stops every
 * coroutine here and hides the super effect; enabling again restarts the initial delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ship1weapon : MonoBehaviour
{
    /// <summary>
    /// Index 0 and 1 are the two bullet prefabs the volleys use; higher levels move more pairs from
    /// 0 to 1.
    /// </summary>
    public List<GameObject> ListBullet;
    /// <summary>
    /// Fire points and effects are used in mirrored pairs with the same index. The highest volleys
    /// and SuperBullet read indices 0 to 7, so both lists need eight entries.
    /// </summary>
    public List<Transform> ListFirePoint;
    public List<ParticleSystem> ListEffectSpawn;
    public GameObject Spawn_Effect;
    public GameObject super_effect; // effect supper, when supper active

    private float fire_rate_weapon = 0.15f;

    private void OnEnable()
    {
        StartCoroutine(startFire());
    }

    private void OnDisable()
    {
        super_effect.SetActive(false);
        StopAllCoroutines();
    }

    IEnumerator CheckTotalBullet()
    {
        StaticVariable.TotalBullet = 0;
        yield return new WaitForSeconds(1f);
        Debug.Log("totalbulletship1second "+StaticVariable.TotalBullet);
        yield return StartCoroutine(CheckTotalBullet());
    }

    IEnumerator Normal()
    {
        // The divisor is one more than the four bullets this volley spawns; with BaseDamageGeneral
        // 100 each bullet is given 20.
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 5;

        // All spawns run in the coroutine's first step, which executes inside StartCoroutine, so
        // the whole volley is out before Shoot returns; the trailing yield only ends it a frame
        // later.
        SimplePool.Spawn(ListBullet[0], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();

        // The outer pair is tilted 1 degree each way about z, so it fans slightly.
        SimplePool.Spawn(ListBullet[0], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
        ListEffectSpawn[2].Play();
        ListEffectSpawn[3].Play();
        yield return null;
    }

    IEnumerator Update1()
    {
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 5;
        // From this level the inner pair switches to the second prefab, while damage stays at one
        // fifth.
        SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();


            SimplePool.Spawn(ListBullet[0], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(ListBullet[0], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
            ListEffectSpawn[2].Play();
            ListEffectSpawn[3].Play();

        yield return null;
    }

    IEnumerator Update2()
    {
        // Six bullets are fired now, so the divisor rises to 7; with BaseDamageGeneral 63 each
        // bullet carries 9.
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 7;
        SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();

        SimplePool.Spawn(ListBullet[0], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
        ListEffectSpawn[2].Play();
        ListEffectSpawn[3].Play();

        // A third pair at fire points 4 and 5 fans out at plus and minus 2 degrees.
        SimplePool.Spawn(ListBullet[0], ListFirePoint[4].position, Quaternion.Euler(0, 0, 2));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[5].position, Quaternion.Euler(0, 0, -2));
        ListEffectSpawn[4].Play();
        ListEffectSpawn[5].Play();

        yield return null;
    }

    IEnumerator Update3()
    {
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 7;
        SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();

        // Same six-bullet layout as Update2, but the middle pair also uses the second prefab.
        SimplePool.Spawn(ListBullet[1], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
        ListEffectSpawn[2].Play();
        ListEffectSpawn[3].Play();

        SimplePool.Spawn(ListBullet[0], ListFirePoint[4].position, Quaternion.Euler(0, 0, 2));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[5].position, Quaternion.Euler(0, 0, -2));
        ListEffectSpawn[4].Play();
        ListEffectSpawn[5].Play();

        yield return null;
    }

    IEnumerator Update4()
    {
        // Eight bullets share the base damage; with BaseDamageGeneral 63 each bullet carries 7.
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 9;
        SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();

        SimplePool.Spawn(ListBullet[1], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
        ListEffectSpawn[2].Play();
        ListEffectSpawn[3].Play();

        SimplePool.Spawn(ListBullet[0], ListFirePoint[4].position, Quaternion.Euler(0, 0, 2));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[5].position, Quaternion.Euler(0, 0, -2));
        ListEffectSpawn[4].Play();
        ListEffectSpawn[5].Play();

        // The fourth pair at fire points 6 and 7 fans out at plus and minus 3 degrees.
        SimplePool.Spawn(ListBullet[0], ListFirePoint[6].position, Quaternion.Euler(0, 0, 3));
        SimplePool.Spawn(ListBullet[0], ListFirePoint[7].position, Quaternion.Euler(0, 0, -3));
        ListEffectSpawn[6].Play();
        ListEffectSpawn[7].Play();

        yield return null;
    }

    IEnumerator Update5()
    {
        GeneralData.BaseBulletDamageMainShip1 = GeneralData.BaseDamageGeneral / 9;
        // Every pair here uses the second prefab, in the same eight-point layout as Update4.
        SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, 0));
        ListEffectSpawn[0].Play();
        ListEffectSpawn[1].Play();

        SimplePool.Spawn(ListBullet[1], ListFirePoint[2].position, Quaternion.Euler(0, 0, 1));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[3].position, Quaternion.Euler(0, 0, -1));
        ListEffectSpawn[2].Play();
        ListEffectSpawn[3].Play();

        SimplePool.Spawn(ListBullet[1], ListFirePoint[4].position, Quaternion.Euler(0, 0, 2));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[5].position, Quaternion.Euler(0, 0, -2));
        ListEffectSpawn[4].Play();
        ListEffectSpawn[5].Play();

        SimplePool.Spawn(ListBullet[1], ListFirePoint[6].position, Quaternion.Euler(0, 0, 3));
        SimplePool.Spawn(ListBullet[1], ListFirePoint[7].position, Quaternion.Euler(0, 0, -3));
        ListEffectSpawn[6].Play();
        ListEffectSpawn[7].Play();

        yield return null;
    }



    IEnumerator SuperBullet()
    {
        // Shown for the whole burst and hidden once Is_Super turns false, or by OnDisable if the
        // object is turned off first.
        super_effect.SetActive(true);
        // Cached once, so the loop does not allocate a new wait each round.
        WaitForSeconds delay = new WaitForSeconds(0.09f);

        // Checked once per round, so the stream ends at most 0.09 s after Is_Super is cleared
        // elsewhere.
        while (StaticVariable.Is_Super)
        {
            SoundController.instance.playShot();

            // Each round fires ten bullets of the second prefab, fanned at 1, 3, 6, 9 and 14
            // degrees each way.
            SimplePool.Spawn(ListBullet[1], ListFirePoint[0].position, Quaternion.Euler(0, 0, 1));
            SimplePool.Spawn(ListBullet[1], ListFirePoint[1].position, Quaternion.Euler(0, 0, -1));
            ListEffectSpawn[0].Play();
            ListEffectSpawn[1].Play();


            SimplePool.Spawn(ListBullet[1], ListFirePoint[2].position, Quaternion.Euler(0, 0, 3));
            SimplePool.Spawn(ListBullet[1], ListFirePoint[3].position, Quaternion.Euler(0, 0, -3));
            ListEffectSpawn[2].Play();
            ListEffectSpawn[3].Play();

            

            SimplePool.Spawn(ListBullet[1], ListFirePoint[4].position, Quaternion.Euler(0, 0, 6));
            SimplePool.Spawn(ListBullet[1], ListFirePoint[5].position, Quaternion.Euler(0, 0, -6));
            ListEffectSpawn[4].Play();
            ListEffectSpawn[5].Play();


            SimplePool.Spawn(ListBullet[1], ListFirePoint[6].position, Quaternion.Euler(0, 0, 9));
            SimplePool.Spawn(ListBullet[1], ListFirePoint[7].position, Quaternion.Euler(0, 0, -9));
            ListEffectSpawn[6].Play();
            ListEffectSpawn[7].Play();


            // This widest pair reuses fire points 6 and 7 and plays no particle effect of its own.
            SimplePool.Spawn(ListBullet[1], ListFirePoint[6].position, Quaternion.Euler(0, 0, 14));
            SimplePool.Spawn(ListBullet[1], ListFirePoint[7].position, Quaternion.Euler(0, 0, -14));

            yield return delay;
        }
        super_effect.SetActive(false);
    }

    /// <summary>
    /// Runs alongside startFire and does not set Is_Super, so it fires only if the flag is already
    /// true when the coroutine starts.
    /// </summary>
    public void StartSuper()
    {
        StartCoroutine(SuperBullet());
    }

    private void Shoot(int currentUpgrade)
    {
        // The shot sound plays before the switch, so a StatusUpgrade outside 0 to 5 plays it
        // without spawning anything.
        SoundController.instance.playShot();
        switch (currentUpgrade)
        {
            case 0:
                StartCoroutine(Normal());
                break;
            case 1:
                StartCoroutine(Update1());
                break;
            case 2:
                StartCoroutine(Update2());
                break;
            case 3:
                StartCoroutine(Update3());
                break;
            case 4:
                StartCoroutine(Update4());
                break;
            case 5:
                StartCoroutine(Update5());
                break;
        }

       
    }

    IEnumerator startFire()
    {
        // The initial delay runs once per enable, before the first volley.
        yield return new WaitForSeconds(StaticVariable.delayReady);
        while (true)
        {
            // While super fire is on, this loop yields a frame at a time instead of firing, so the
            // two streams do not fire together.
            if (!StaticVariable.Is_Super)
            {
                Shoot(StaticVariable.StatusUpgrade);
                yield return new WaitForSeconds(fire_rate_weapon);
            }
            else
            {
               
                    yield return null;
            }
        }
    }
}
