/*
 * Switches the ship's lightning weapons on according to the shared upgrade level and runs a timed
 * super attack. Enabling waits StaticVariable.delayReady and then calls UpgradeWeapon, which turns
 * on and resets a set of BulletThunder entries chosen by StatusUpgrade. StartSuper runs
 * SuperSpawn, which fires super_prefabs from super_fire_point while StaticVariable.Is_Super stays
 * true. It then restores the upgrade-level weapons. Disabling clears Is_Super and hides
 * super_effect, so a super cut short by deactivation does not stay flagged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainShip4 : MonoBehaviour
{
    public List<GameObject> BulletThunder;
    public GameObject super_effect;
    public GameObject super_prefabs;
    public Transform super_fire_point;
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened MainShip4.
    /// </summary>
    public static MainShip4 instance;
    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        StartCoroutine(delaySpawn());
    }

    IEnumerator delaySpawn()
    {
        yield return new WaitForSeconds(StaticVariable.delayReady);
        UpgradeWeapon();
    }
    private void OnDisable()
    {
        StaticVariable.Is_Super = false;
        super_effect.SetActive(false);
    }

    public void UpgradeWeapon()
    {
        // During a super the lightning set is left as it is; SuperSpawn calls this again once
        // Is_Super is cleared.
        if (StaticVariable.Is_Super)
        {
            return;
        }
        // Levels 0–1 use entries 0 and 1, and levels 2–3 add entry 2. Levels 4–5 use 0, 1, 3 and
        // 4, with 2 switched off. Levels 0–3 never touch entries 3 and 4, and any other level
        // changes nothing. Levels 4 and 5 need at least five list entries.
        switch (StaticVariable.StatusUpgrade)
        {
            case 0:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                // ResetThunder is called only after SetActive(true), and only on the entries just
                // switched on.
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                break;
            case 1:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                break;
            case 2:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                BulletThunder[2].SetActive(true);
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[2].GetComponent<weaponlightning>().ResetThunder();
                break;
            case 3:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                BulletThunder[2].SetActive(true);
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[2].GetComponent<weaponlightning>().ResetThunder();
                break;
            case 4:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                BulletThunder[2].SetActive(false);
                BulletThunder[3].SetActive(true);
                BulletThunder[4].SetActive(true);
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[3].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[4].GetComponent<weaponlightning>().ResetThunder();
                break;
            case 5:
                BulletThunder[0].SetActive(true);
                BulletThunder[1].SetActive(true);
                BulletThunder[2].SetActive(false);
                BulletThunder[3].SetActive(true);
                BulletThunder[4].SetActive(true);
                BulletThunder[0].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[1].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[3].GetComponent<weaponlightning>().ResetThunder();
                BulletThunder[4].GetComponent<weaponlightning>().ResetThunder();
                break;
            default:
                break;
        }
    }

    IEnumerator SuperSpawn()
    {
        super_effect.SetActive(true);
        WaitForSeconds delay = new WaitForSeconds(0.4f);
        // Is_Super is not set here; the caller must set it first, or the loop is skipped and the
        // weapons are restored at once. The wait comes before each spawn, so one spawn still
        // happens after the wait during which the flag is cleared.
        while (StaticVariable.Is_Super)
        {
            yield return delay;
            SimplePool.Spawn(super_prefabs, super_fire_point.position, Quaternion.identity);
        }
        super_effect.SetActive(false);
        UpgradeWeapon();
    }
    public void StartSuper()
    {
        StartCoroutine(SuperSpawn());
    }

    /// <summary>
    /// Turns off all five entries regardless of level, so the list must hold at least five.
    /// </summary>
    public void StopLightning()
    {
        BulletThunder[0].SetActive(false);
        BulletThunder[1].SetActive(false);
        BulletThunder[2].SetActive(false);
        BulletThunder[3].SetActive(false);
        BulletThunder[4].SetActive(false);
    }
}
