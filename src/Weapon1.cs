/*
 * Fires paired pooled missiles in repeating volleys and runs a fixed-length super that raises the
 * shared Is_Super flag. Enabling starts Damage, which calls launch with StatusUpgrade + 3 pairs
 * and then pauses 0.5 s, without end. When no super is flagged, StartSuper stops the volleys and
 * runs threadSupper. That sets Is_Super, fires eight 21-missile fans 0.5 s apart, then restarts
 * the volleys and clears the flag. superRunning records that this component raised Is_Super, so
 * OnDisable clears the global flag and effect only for a super it started itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon1 : MonoBehaviour
{

    //-----------
    public GameObject missileLeft;
    public GameObject missileRight;
    public GameObject missileSupper;
    public GameObject super_effect;
    /// <summary>
    /// True only while threadSupper runs; it lets OnDisable undo a super cut short by deactivation.
    /// </summary>
    private bool superRunning;
 
    private void OnEnable()
    { 
        StartCoroutine(Damage());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        if (superRunning)
        {
            superRunning = false;
            StaticVariable.Is_Super = false;
            super_effect.SetActive(false);
        }
    }

    IEnumerator CheckTotalBullet()
    {
        // Each round zeroes TotalBullet, waits 5 s, and logs the count gathered meanwhile. It then
        // starts and waits on a fresh round, repeating while the object stays active.
        StaticVariable.TotalBullet = 0;
        yield return new WaitForSeconds(5f);
        Debug.Log("totalbulletship3second " + StaticVariable.TotalBullet);
        yield return StartCoroutine(CheckTotalBullet());
    } 

    IEnumerator Damage()
    {
        WaitForSeconds delay = new WaitForSeconds(0.5f);
        while (true)
        {
            // Level 0 gives 3 pairs and level 2 gives 5. With the 0.1 s gap after each pair, a
            // level 2 volley lasts 0.5 s before the 0.5 s pause.
            yield return launch(StaticVariable.StatusUpgrade + 3);
            yield return delay;
        }
    }
    IEnumerator launch(int _value)
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        // Unlike Ship3Weapons.Shoot, damage is not split by bullet count: a missile that reads
        // this shared value, as BulletShip3 does, gets the full rounded base damage.
        GeneralData.BaseBulletDamageMainShip3 = Mathf.RoundToInt(GeneralData.BaseDamageGeneral);
        // Counts both missiles of every pair up front, before any are spawned.
        StaticVariable.TotalBullet += (_value * 2);
        
        for (int i = 0; i < _value; i++)
        {
            
            SimplePool.Spawn(missileLeft, this.transform.position + Vector3.left * 0.2f, Quaternion.identity);
            SimplePool.Spawn(missileRight, this.transform.position + Vector3.left * -0.2f, Quaternion.identity);
            yield return delay;
        }
    }

    public void StartSuper()
    {
        // Returns while any super is flagged, including one raised elsewhere, so a second call
        // cannot restart the fan.
        if (StaticVariable.Is_Super)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(threadSupper());
    }

    IEnumerator threadSupper()
    {
        StaticVariable.Is_Super = true;
        superRunning = true;
        super_effect.SetActive(true);
        WaitForSeconds delay = new WaitForSeconds(0.5f);

        // Eight fans of 21 missiles, 168 in all, over about 4 s.
        for (int i = 0; i < 8; i++)
        {
            SimplePool.Spawn(missileSupper, transform.position, Quaternion.identity);
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.05f, Quaternion.Euler(0, 0, 5));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.05f, Quaternion.Euler(0, 0, -5));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.1f, Quaternion.Euler(0, 0, 10));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.1f, Quaternion.Euler(0, 0, -10));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.15f, Quaternion.Euler(0, 0, 15));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.15f, Quaternion.Euler(0, 0, -15));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.2f, Quaternion.Euler(0, 0, 20));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.2f, Quaternion.Euler(0, 0, -20));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.25f, Quaternion.Euler(0, 0, 25));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.25f, Quaternion.Euler(0, 0, -25));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.3f, Quaternion.Euler(0, 0, 30));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.3f, Quaternion.Euler(0, 0, -30));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.35f, Quaternion.Euler(0, 0, 35));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.35f, Quaternion.Euler(0, 0, -35));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.4f, Quaternion.Euler(0, 0, 40));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.4f, Quaternion.Euler(0, 0, -40));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.45f, Quaternion.Euler(0, 0, 45));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.45f, Quaternion.Euler(0, 0, -45));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * 0.5f, Quaternion.Euler(0, 0, 50));
            SimplePool.Spawn(missileSupper, transform.position + Vector3.left * -0.5f, Quaternion.Euler(0, 0, -50));
            yield return delay;
        }
        // Volleys restart before Is_Super is cleared; Damage does not read the flag, so this order
        // does not hold them back.
        StartCoroutine(Damage());
        StaticVariable.Is_Super = false;
        superRunning = false;
        super_effect.SetActive(false);
    }

}
