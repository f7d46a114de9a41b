/*
 * Controls a medium enemy that turns toward the player and fires a separate pooled laser weapon in
 * timed bursts. OnEnable sets the pause between bursts from the difficulty, starts the shooting
 * loop, and at the end of the frame sets the Enemy component's speed range and starts the turning
 * loop. OnShooting spawns the weapon and links it to this transform through tf_parrent, then
 * repeats: play the muzzle effect, wait for the weapon's burst, stop the effect, pause. OnDisable
 * kills tweens, stops coroutines and asks the weapon to despawn itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class MediumEnemy16 : MonoBehaviour
{
    #region VARIABLE

    public ParticleSystem Muzzle;
    private Transform m_transform;
    private Rigidbody2D m_rigid;
    public AnimationCurve _curve;
    private WaitForSeconds delayShot;
    public GameObject weapon_laser;
    private mEnemy16_weapon weapon_script;
    private Transform m_target;
    private float rotateSpeed = 1.5f;
    private float limitAngle = 20f;

    #endregion

    #region UNITY

    private void Awake()
    {
        m_rigid = GetComponent<Rigidbody2D>();
        m_transform = transform;
    }

    private void OnEnable()
    {
        DetectFireRate();
        StartCoroutine(OnShooting());
        StartCoroutine(DelayMoveRandom());
    }

    private void OnDisable()
    {
        m_transform.DOKill();
        StopAllCoroutines();
        // The weapon is not returned to the pool immediately; its OnDespawn waits 2 seconds first.
        if (weapon_script != null)
        {
            weapon_script.OnDespawn();
        }
    }

    #endregion

    #region METHOD

    /// <summary>
    /// Pauses of 2.5, 2 and 1 s for difficulties 0, 1 and 2; any other value uses 2 s.
    /// </summary>
    private void DetectFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                delayShot = new WaitForSeconds(2.5f);
                break;
            case 1:
                delayShot = new WaitForSeconds(2f);
                break;
            case 2:
                delayShot = new WaitForSeconds(1f);
                break;
            default:
                delayShot = new WaitForSeconds(2);
                break;
        }
    }


    private IEnumerator DelayMoveRandom()
    {
        yield return new WaitForEndOfFrame();
        var enemyScript = GetComponent<Enemy>();
        enemyScript.minMoveSpeed = 0.8f;
        enemyScript.maxMoveSpeed = 1.1f;
        StartCoroutine(rotate());
    }

    private IEnumerator OnShooting()
    {
        GameObject objWeapon = SimplePool.Spawn(weapon_laser, Vector3.zero, Quaternion.identity);
        weapon_script = objWeapon.GetComponent<mEnemy16_weapon>();
        weapon_script.tf_parrent = m_transform;
        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            Muzzle.Play();
            if (weapon_script != null && objWeapon.activeSelf)
            {
                // Yielding the weapon's coroutine holds this loop until every shot of the burst
                // has been spawned; if the weapon is inactive the burst is skipped, but the muzzle
                // effect is still started and stopped.
                yield return weapon_script.CoroutineOnFire();
            }

            Muzzle.Stop();
            yield return delayShot;
        }
    }


    private IEnumerator rotate()
    {
        while (true)
        {
            if (m_target == null)
            {
                m_target = PlayerClient.instance.transform;
            }
            else
            {
                // direction points from the player to this enemy; Atan2 gives its angle from +x,
                // and subtracting 90 turns that into a z angle whose up axis equals direction, so
                // the down side faces the player. With the player straight below, direction is (0,
                // 1) and z is 0.
                Vector3 direction = (m_transform.position - m_target.position);
                direction.Normalize();
                Vector3 tempAngle2bullet =
                    new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
                // Limits the aim to 20 degrees either side of straight down; a player above the
                // enemy yields -180, which clamps to -20.
                tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle, limitAngle);
                // The lerp factor of 1.5 times deltaTime covers about 2.5 percent of the remaining
                // angle per frame at 60 fps, so the turn slows as it nears the target.
                m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet),
                    rotateSpeed * Time.deltaTime);
            }

            yield return null;
        }
    }


    /// <summary>
    /// Tweens to a random point in one of the three quadrants other than the current one, with
    /// SetSpeedBased treating the second argument as units per second, then calls itself on
    /// completion so the movement continues until the tween is killed.
    /// </summary>
    private void MoveRandom()
    {
        List<int> availableIndex = new List<int>();
        for (int i = 1; i < 5; i++)
        {
            if (i != CheckCurrentPosition(m_transform.position))
            {
                availableIndex.Add(i);
            }
        }

        m_transform.DOMove(GetRandomPosInRange(availableIndex[Random.Range(0, availableIndex.Count)]),
            Random.Range(0.8f, 1f)).SetSpeedBased().SetEase(_curve).OnComplete(MoveRandom);
    }

    /// <summary>
    /// Quadrants: 1 is right and above y 2, 2 is right and below, 3 is left and above, 4 is left
    /// and below; x of exactly 0 counts as left and y of exactly 2 as below.
    /// </summary>
    private int CheckCurrentPosition(Vector3 currentPos)
    {
        if (currentPos.x > 0)
        {
            if (currentPos.y > 2)
            {
                return 1;
            }

            return 2;
        }

        if (currentPos.y > 2)
        {
            return 3;
        }

        return 4;
    }

    /// <summary>
    /// Points stay at least 0.5 from the centre line and from the side bound; upper quadrants use y
    /// 2.5 to 4.5 and lower ones y 1 to 1.5, and any other part number gives the origin.
    /// </summary>
    private Vector3 GetRandomPosInRange(int currentPart)
    {
        switch (currentPart)
        {
            case 1:
                return new Vector3(Random.Range(0.5f, GeneralData.ScreenRangeX - 0.5f), Random.Range(2.5f, 4.5f), 0);
            case 2:
                return new Vector3(Random.Range(0.5f, GeneralData.ScreenRangeX - 0.5f), Random.Range(1f, 1.5f), 0);
            case 3:
                return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 0.5f, -0.5f), Random.Range(2.5f, 4.5f), 0);
            case 4:
                return new Vector3(Random.Range(-GeneralData.ScreenRangeX + 0.5f, -0.5f), Random.Range(1f, 1.5f), 0);
        }

        return Vector3.zero;
    }

    #endregion
}
