/*
 * Fires twin-barrel bursts. After StaticVariable.delayReady, Damage loops forever: each burst
 * fires a number of rounds set by StatusUpgrade, 0.03 s apart, then pauses 0.1 s. Supper stops
 * that loop through the stored enumeDamage handle and fires randomized twelve-bullet spreads every
 * 0.05 s while Is_Super is true. It then starts a fresh loop and stores its handle.
 */
using System.Collections;
using UnityEngine;

public class Ship2Weapon : MonoBehaviour
{
    public GameObject bullet;
    public ParticleSystem[] parts;
    /// <summary>
    /// Handle of the running Damage loop; it is replaced whenever the loop restarts, so that Supper
    /// stops the live one.
    /// </summary>
    Coroutine enumeDamage;
    public GameObject super_effect; // effect supper, when supper active

    private void OnEnable()
    {
        enumeDamage = StartCoroutine(Damage());
    }

    private void OnDisable()
    {
        super_effect.SetActive(false);
        StopAllCoroutines();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            StartCoroutine(Supper());
        }
    }

    public void StartSuper()
    {
        StartCoroutine(Supper());
    }

    IEnumerator Damage()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(StaticVariable.delayReady);
        while (true)
        {
            // Rounds per burst are StatusUpgrade times 1.5, truncated, plus 3. Level 3 gives 4.5,
            // truncated to 4, plus 3 = 7 rounds; level 0 gives 3.
            yield return launch((int)(StaticVariable.StatusUpgrade * 1.5f) + 3);
            yield return delay;
        }
    }

    IEnumerator launch(int value)
    {
        WaitForSeconds delay = new WaitForSeconds(0.03f);
        // Base damage is split across the rounds of the burst and written before spawning, so
        // bullets spawned after it can read the new value; 100 over 7 rounds gives 14.
        GeneralData.BaseBulletDamageMainShip2 = Mathf.RoundToInt(GeneralData.BaseDamageGeneral / value);
        for (int i = 0; i < value; i++)
        {
            SoundController.instance.playShot();
            parts[0].Play();
            parts[1].Play();
            // The integer overload of Random.Range excludes its upper bound, so each bullet is
            // tilted a whole number of degrees from -5 to 5.
            SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-5, 6)));
            SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-5, 6)));
            yield return delay;
        }
    }

    IEnumerator launchSupper()
    {
        SoundController.instance.playShot();
        parts[0].Play();
        parts[1].Play();
        // Four bullets per frame over three frames, each tilted -20 to 20 degrees.
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        yield return null;
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        yield return null;
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[0].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
        SimplePool.Spawn(bullet, parts[1].transform.position, Quaternion.Euler(0, 0, Random.Range(-20, 21)));
    }

    IEnumerator Supper()
    {
        super_effect.SetActive(true);
        StopCoroutine(enumeDamage);
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        while (StaticVariable.Is_Super)
        {
            yield return launchSupper();
            yield return delay;
        }
        StopCoroutine(enumeDamage);
        enumeDamage = StartCoroutine(Damage());
        super_effect.SetActive(false);
    }
}
