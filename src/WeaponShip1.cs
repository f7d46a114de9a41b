/*
 * Runs a fixed-rate gun from Start. Every 0.15 s it fires the pattern for
 * StaticVariable.StatusUpgrade (0 to 5) and toggles the muzzle effect objects to match; while
 * Is_Super is true it fires SuperBullet every 0.075 s instead. StartSuper sets Is_Super and starts
 * DOTween swing chains on the parents of the four outer fire points, so super bullets follow those
 * swinging rotations. Each chain ends by calling LastRotate. Once all four have reported, Is_Super
 * is cleared, the tweens are killed and the effect objects are reset for the current upgrade
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WeaponShip1 : MonoBehaviour
{

    /// <summary>
    /// Index 0 and 1 are used by the normal patterns; SuperBullet also needs index 2 for the center
    /// shot.
    /// </summary>
    public List<GameObject> ListBullet;
    public Transform firePoint1;
    public Transform firePoint2;
    public Transform firePoint3;
    public Transform firePoint4;
    public Transform firePoint_center;
    public GameObject Effect_firepoint3;
    public GameObject Effect_firepoint4;
    public GameObject Effect_firepointCenter;
    private float fireRate = 0.15f;
    /// <summary>
    /// Counts swing chains still running. StartSuper starts four, each finished chain decrements it
    /// once in LastRotate, and LastRotate then resets it to 4.
    /// </summary>
    private int totalWeaponRotate = 4;

    void Start()
    {
         StartCoroutine(startFire());
    }


    /// <summary>
    /// Level 0 fires the two main points only and leaves the effect objects as they are.
    /// </summary>
    void Normal()
    {
        SimplePool.Spawn(ListBullet[0], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint2.position, Quaternion.Euler(0, 0, 0));
    }

    void Update1()
    {
        SimplePool.Spawn(ListBullet[0], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint2.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint_center.position, Quaternion.Euler(0, 0, 0));

        // The activeSelf check avoids calling SetActive every 0.15 s when the effect is already in
        // the wanted state.
        if (!Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(true);
        }
    }

    void Update2()
    {
        SimplePool.Spawn(ListBullet[0], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint2.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint3.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint4.position, Quaternion.Euler(0, 0, 0));

        if (!Effect_firepoint3.activeSelf)
        {
            Effect_firepoint3.SetActive(true);
        }

        if (!Effect_firepoint4.activeSelf)
        {
            Effect_firepoint4.SetActive(true);
        }

        // Levels 2 and 3 use the side points instead of the center, so the center effect is
        // switched off.
        if (Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(false);
        }
    }
    void Update3()
    {
        SimplePool.Spawn(ListBullet[1], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], firePoint2.position, Quaternion.Euler(0, 0, 0));

        SimplePool.Spawn(ListBullet[0], firePoint3.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint4.position, Quaternion.Euler(0, 0, 0));

        if (!Effect_firepoint3.activeSelf)
        {
            Effect_firepoint3.SetActive(true);
        }

        if (!Effect_firepoint4.activeSelf)
        {
            Effect_firepoint4.SetActive(true);
        }

        if (Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(false);
        }
    }

    void Update4()
    {
        // From level 4 the two main points switch to the second prefab and the center point fires
        // again.
        SimplePool.Spawn(ListBullet[1], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], firePoint2.position, Quaternion.Euler(0, 0, 0));

        SimplePool.Spawn(ListBullet[0], firePoint3.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint4.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint_center.position, Quaternion.Euler(0, 0, 0));

        if (!Effect_firepoint3.activeSelf)
        {
            Effect_firepoint3.SetActive(true);
        }

        if (!Effect_firepoint4.activeSelf)
        {
            Effect_firepoint4.SetActive(true);
        }

        if (!Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(true);
        }
    }

    void Update5()
    {
        SimplePool.Spawn(ListBullet[1], firePoint1.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[1], firePoint2.position, Quaternion.Euler(0, 0, 0));

        SimplePool.Spawn(ListBullet[0], firePoint3.position, Quaternion.Euler(0, 0, 0));
        SimplePool.Spawn(ListBullet[0], firePoint4.position, Quaternion.Euler(0, 0, 0));
        // Level 5 also moves the center shot to the second prefab.
        SimplePool.Spawn(ListBullet[1], firePoint_center.position, Quaternion.Euler(0, 0, 0));

        if (!Effect_firepoint3.activeSelf)
        {
            Effect_firepoint3.SetActive(true);
        }

        if (!Effect_firepoint4.activeSelf)
        {
            Effect_firepoint4.SetActive(true);
        }

        if (!Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(true);
        }
    }

    void SuperBullet()
    {
        // Bullets take the rotation of each fire point's parent, which the swing tweens are
        // turning during super mode.
        SimplePool.Spawn(ListBullet[1], firePoint1.position, firePoint1.parent.rotation);
        SimplePool.Spawn(ListBullet[1], firePoint2.position, firePoint2.parent.rotation);
        SimplePool.Spawn(ListBullet[1], firePoint3.position, firePoint3.parent.rotation);
        SimplePool.Spawn(ListBullet[1], firePoint4.position, firePoint4.parent.rotation);
        SimplePool.Spawn(ListBullet[2], firePoint_center.position, Quaternion.Euler(0, 0, 0));

        if (!Effect_firepoint3.activeSelf)
        {
            Effect_firepoint3.SetActive(true);
        }

        if (!Effect_firepoint4.activeSelf)
        {
            Effect_firepoint4.SetActive(true);
        }

        if (!Effect_firepointCenter.activeSelf)
        {
            Effect_firepointCenter.SetActive(true);
        }
    }


    public void StartSuper()
    {
        // Refusing a second start keeps one set of four chains per super, so the shared counter
        // reaches zero only once, when they all end.
        if (StaticVariable.Is_Super || !gameObject.activeSelf) return;
        StaticVariable.Is_Super = true;
        ContinueRotate(firePoint1.parent, 1f, 4, -20f);
        ContinueRotate(firePoint2.parent, 1f, 4, 20f);

        // The outer pair swings wider and slower, so its chains end last and set how long super
        // mode lasts.
        ContinueRotate(firePoint3.parent, 1.2f, 4, -25f);
        ContinueRotate(firePoint4.parent, 1.2f, 4, 25f);
    }

    /// <summary>
    /// Each step tweens to the negated angle, then recurses with total minus 1. For total 4 and
    /// angle -20 the z targets are 20, -20, 20, -20 and finally 0, so five 1 s tweens take 5 s, and
    /// the 1.2 s pair takes 6 s.
    /// </summary>
    void ContinueRotate(Transform targetTranform, float duration, int total, float angleValue)
    {
        if (total == 0)
        {
            // The final step returns to 0 degrees and reports completion to LastRotate.
            targetTranform.DORotate(new Vector3(0f, 0f, 0.0f), duration).OnComplete(LastRotate);
        }
        else
        {
            targetTranform.DORotate(new Vector3(0.0f, 0.0f, -angleValue), duration).OnComplete(() =>
            {
                ContinueRotate(targetTranform, duration, total - 1, -angleValue);
            });
        }
    }

    void LastRotate()
    {
        totalWeaponRotate--;
        if (totalWeaponRotate == 0)
        {
            StaticVariable.Is_Super = false;
            // DOKill clears any tweens left on these parents before normal fire resumes.
            firePoint1.parent.DOKill();
            firePoint2.parent.DOKill();
            firePoint3.parent.DOKill();
            firePoint4.parent.DOKill();
            totalWeaponRotate = 4;
            // Effects are restored to the states the level's pattern would set; the level 0
            // pattern never touches them, so they must be turned off here.
            if (StaticVariable.StatusUpgrade == 0)//chua nang cap
            {
                Effect_firepoint3.SetActive(false);
                Effect_firepoint4.SetActive(false);
                Effect_firepointCenter.SetActive(false);
            }
            else if (StaticVariable.StatusUpgrade == 1)//level nang cap nao la 1
            {
                Effect_firepoint3.SetActive(false);
                Effect_firepoint4.SetActive(false);
                Effect_firepointCenter.SetActive(true);
            }
            else if (StaticVariable.StatusUpgrade == 2 || StaticVariable.StatusUpgrade == 3)
            {
                Effect_firepoint3.SetActive(true);
                Effect_firepoint4.SetActive(true);
                Effect_firepointCenter.SetActive(false);
            }
            else if (StaticVariable.StatusUpgrade > 3)
            {
                Effect_firepoint3.SetActive(true);
                Effect_firepoint4.SetActive(true);
                Effect_firepointCenter.SetActive(true);
            }
        }
    }

    private void Shoot(int currentUpgrade)
    {
        switch (currentUpgrade)
        {
            case 0:
                Normal();
                break;
            case 1:
                Update1();
                break;
            case 2:
                Update2();
                break;
            case 3:
                Update3();
                break;
            case 4:
                Update4();
                break;
            case 5:
                Update5();
                break;
        }
    }

    IEnumerator startFire()
    {
        while (true)
        {
            if (!StaticVariable.Is_Super)
            {
                Shoot(StaticVariable.StatusUpgrade);
                yield return new WaitForSeconds(fireRate);
            }
            else
            {
                SuperBullet();
                // Super volleys fire at twice the normal rate, every 0.075 s.
                yield return new WaitForSeconds(fireRate / 2);
            }
        }
    }


    void Update()
    {

    }
}
