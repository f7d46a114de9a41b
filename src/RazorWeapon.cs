/*
 * Cycles a set of laser guns on and off: after StaticVariable.delayReady, threadFire repeatedly
 * enables the guns matching StaticVariable.StatusUpgrade for 2 s with a sound, then turns them all
 * off for 0.3 s. StartSuper halts the cycle and shows super_effect until StaticVariable.Is_Super
 * clears, then the cycle restarts with its initial delay. ResetWeaponUpgrade restarts the cycle
 * unless a super is running. Both StartSuper and ResetWeaponUpgrade stop running coroutines and
 * disable the guns first.
 */
using System.Collections;
using UnityEngine;
public class RazorWeapon : MonoBehaviour
{
    private RazorController[] allLasers;
    private GameObject[] allGuns = new GameObject[5];
    private Coroutine coroutinePlaySound;
    public GameObject super_effect;
    private AudioSource laserSound;
    private void Awake()
    {
        laserSound = GetComponent<AudioSource>();
        allLasers = new RazorController[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            allLasers[i] = transform.GetChild(i).GetComponent<RazorController>();
        }
        // The first five children are the guns, so the object needs at least five children.
        for (int i = 0; i < 5; i++)
        {
            allGuns[i] = transform.GetChild(i).gameObject;
        }
    }
    private void OnEnable()
    {
        super_effect.SetActive(false);
        StartCoroutine(threadFire());
    }
    private void OnDisable()
    {
        super_effect.SetActive(false);
        StopAllCoroutines();
    }
    public void ResetWeaponUpgrade()
    {
        if (StaticVariable.Is_Super)
        {
            return;
        }
        super_effect.SetActive(false);
        StopAllCoroutines();
        DisableAllGun();
        StartCoroutine(threadFire());
    }
    private IEnumerator threadSuper()
    {
        // If Is_Super is already false, the effect turns off and threadFire starts again in the
        // same frame.
        super_effect.SetActive(true);
        while (StaticVariable.Is_Super)
        {
            yield return null;
        }
        super_effect.SetActive(false);
        StartCoroutine(threadFire());
    }
    public void StartSuper()
    {
        StopAllCoroutines();
        DisableAllGun();
        StartCoroutine(threadSuper());
    }
    private IEnumerator threadFire()
    {
        yield return new WaitForSeconds(StaticVariable.delayReady);
        while (true)
        {
            DetectGunActive(StaticVariable.StatusUpgrade);
            laserSound.Play();
            yield return new WaitForSeconds(2f);

            DisableAllGun();
            yield return new WaitForSeconds(0.3f);
        }
    }

    void DetectGunActive(int value)
    {
        switch (value)
        {
            case 0:
                // Damage is written before the guns are enabled because each RazorController reads
                // it in OnEnable; the multiplier drops as more guns fire: one gun x2, two x1.5,
                // three x1.2, four x1. With BaseDamageGeneral 10 at level 0 this stores 20, and
                // the single gun deals 20/5 = 4 per tick.
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral * 2f);
                allGuns[0].SetActive(true);
                break;
            case 1:
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral * 1.5f);
                allGuns[1].SetActive(true);
                allGuns[2].SetActive(true);
                break;
            case 2:
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral * 1.5f);
                allGuns[1].SetActive(true);
                allGuns[2].SetActive(true);
                break;
            case 3:
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral * 1.2f);
                allGuns[0].SetActive(true);
                allGuns[1].SetActive(true);
                allGuns[2].SetActive(true);
                break;
            case 4:
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral * 1.2f);
                allGuns[0].SetActive(true);
                allGuns[1].SetActive(true);
                allGuns[2].SetActive(true);
                break;
            case 5:
                GeneralData.BaseBulletDamageMainShip5 = (int)(GeneralData.BaseDamageGeneral);
                allGuns[1].SetActive(true);
                allGuns[2].SetActive(true);
                allGuns[3].SetActive(true);
                allGuns[4].SetActive(true);
                break;
            default:
                break;
        }
    }
    public void DisableAllGun()
    {
        for (int i = 0; i < allGuns.Length; i++)
        {
            allGuns[i].SetActive(false);
        }
    }
}
