/*
 * Fires the ship's pooled bullets in bursts and swaps to a missile fan during a super. Enabling
 * starts threadFire unless Is_Super is set; it waits delayReady once, then alternates a Shoot
 * burst with a 0.2 s pause without end. StartSuper stops that loop and runs threadSupper. That
 * fires a 21-missile fan every 0.5 s while StaticVariable.Is_Super stays true, then restarts
 * normal fire and hides super_effect. Before each burst, Shoot writes the per-bullet damage into
 * GeneralData, which BulletShip3 reads when it is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ship3Weapons : MonoBehaviour
{
    public GameObject prefab_bullet;
    public GameObject super_effect;
    public GameObject missileSupper;

    private void OnEnable()
    {
        ActiveNormalWeapon();
    }

    private void OnDisable()
    {
        super_effect.SetActive(false);
        StopAllCoroutines();
    }


    public void ActiveNormalWeapon()
    {
        // While a super is flagged, enabling the object starts no fire loop.
        if (!StaticVariable.Is_Super)
        {
            StartCoroutine(threadFire());
        }
    }
    IEnumerator threadFire()
    {
        WaitForSeconds delay = new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(StaticVariable.delayReady);
        while (true)
        {
            // Yielding the nested coroutine waits for the whole burst to finish before the 0.2 s
            // pause starts.
            yield return Shoot();
            yield return delay;
        }
    }

    IEnumerator Shoot()
    {
        WaitForSeconds delay = new WaitForSeconds(0.08f);
        // Mathf.RoundToInt rounds halves to even, giving these pair counts: level 0 gives 4; level
        // 1 gives round(1.5)=2 plus 4, so 6; level 3 gives round(4.5)=4 plus 4, so 8; level 5
        // gives round(7.5)=8 plus 4, so 12.
        int maxbullet = Mathf.RoundToInt(StaticVariable.StatusUpgrade * 1.5f) + 4;
        // Damage per bullet shrinks as the burst grows: level 0 divides BaseDamageGeneral by 1,
        // level 1 by 3, and level 5 by 9.
        GeneralData.BaseBulletDamageMainShip3 = GeneralData.BaseDamageGeneral / (maxbullet - 3);

        for (int i = 0; i < maxbullet; i++)
        {
            // The int overload of Random.Range excludes its maximum, so angles are whole degrees
            // from -6 to 5.
            float angle = Random.Range(-6, 6);
            float deltaPosition = Random.Range(0.1f, 0.3f);

            // Both bullets of a pair share the same height offset and mirrored angles, 0.135 units
            // either side of the ship.
            SimplePool.Spawn(prefab_bullet, transform.position + Vector3.up * deltaPosition +
                Vector3.left * 0.135f, Quaternion.Euler(0, 0, angle));
            SimplePool.Spawn(prefab_bullet, transform.position + Vector3.up * deltaPosition +
                Vector3.right * 0.135f, Quaternion.Euler(0, 0, -angle));

            SoundController.instance.playShot3();
            yield return delay;
        }
    }

    public void StartSuper()
    {
        // Stopping all coroutines ends any burst in progress, so normal fire and the fan do not
        // overlap.
        StopAllCoroutines();
        StartCoroutine(threadSupper());
    }


    IEnumerator threadSupper()
    {
        super_effect.SetActive(true);
        WaitForSeconds delay = new WaitForSeconds(0.5f);
        // Is_Super is not set here; if it is already false, the fan never fires and normal fire
        // restarts at once.
        while (StaticVariable.Is_Super)
        {
            SoundController.instance.playShot3();
            SimplePool.Spawn(missileSupper, transform.position, Quaternion.identity);
            // Left offsets take positive angles and right offsets negative ones, in steps of 0.05
            // units and 5 degrees out to ±0.5 and ±50.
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
        // Normal fire restarts through ActiveNormalWeapon, so threadFire waits delayReady again
        // before the first burst.
        ActiveNormalWeapon();
        super_effect.SetActive(false);
    }
}
