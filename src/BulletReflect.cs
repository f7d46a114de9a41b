/*
 * Drives a pooled enemy bullet that flies straight at a difficulty-based speed and bounces off the
 * screen bounds a limited number of times. OnEnable picks damage and speed through ResetParameter,
 * launches the body along its up axis and starts a coroutine that checks the position every frame.
 * When the bullet crosses the horizontal or vertical bound, its z angle is mirrored and the
 * velocity is applied again. A hit on the player or the support ship applies damage, spawns a
 * spark and returns the object to the pool, and OnDisable stops the coroutine so a reused bullet
 * starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BulletReflect : MonoBehaviour
{
    private Rigidbody2D _rigibody;
    private TrailRenderer _trail;

    /// <summary>
    /// speed and BulletDamage are written only by ResetParameter; for a difficulty outside 0..2
    /// they keep this pooled object's previous values, or zero on first use.
    /// </summary>
    private float speed;
    public float lifeTime;
    private int BulletDamage;

    public float speed_normal;
    public float speed_hard;
    public float speed_crazy;
    public int Damage_Normal;
    public int Damage_Hard;
    public int Damage_Crazy;
    public int maxReflect;
    private int cntRelect;

    private Transform m_transform;

    void Awake()
    {
        _rigibody = GetComponent<Rigidbody2D>();
        _trail = GetComponentInChildren<TrailRenderer>();
        m_transform = transform;
    }

    void OnEnable()
    {
        ResetParameter();
        // Set after ResetParameter, because speed depends on the difficulty chosen there.
        _rigibody.velocity = transform.up * speed;
        StartCoroutine(CheckReflectBullet());
    }

    private IEnumerator CheckReflectBullet()
    {
        while (true)
        {
            if (Mathf.Abs(m_transform.position.x) >= GeneralData.ScreenRangeX)
            {
                // Negating z flips the x part of the up axis and keeps the y part, so a bullet
                // heading at 30 degrees continues at -30 after hitting a side wall.
                m_transform.localRotation = Quaternion.Euler(0, 0, -m_transform.eulerAngles.z);
                _rigibody.velocity = transform.up * speed;
                cntRelect++;
                // Once maxReflect bounces are counted the coroutine ends, and the bullet then
                // passes the next edge without reflecting; with maxReflect 1 the first bounce is
                // also the last.
                if (cntRelect >= maxReflect)
                {
                    yield break;
                }

                // Waits until the bullet is back inside the bound, so a bullet still past the edge
                // on the next frame is not reflected a second time.
                while (true)
                {
                    if (Mathf.Abs(m_transform.position.x) < GeneralData.ScreenRangeX)
                    {
                        break;
                    }

                    yield return null;
                }
            }
            else if (Mathf.Abs(m_transform.position.y) >= GeneralData.ScreenRangeY)
            {
                // 180 minus z flips the y part of the up axis and keeps the x part, so 30 degrees
                // becomes 150 at the top or bottom bound.
                m_transform.localRotation = Quaternion.Euler(0, 0, 180 - m_transform.eulerAngles.z);
                _rigibody.velocity = transform.up * speed;
                cntRelect++;
                if (cntRelect >= maxReflect)
                {
                    yield break;
                }

                while (true)
                {
                    if (Mathf.Abs(m_transform.position.y) < GeneralData.ScreenRangeY)
                    {
                        break;
                    }

                    yield return null;
                }
            }

            yield return null;
        }
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
    }

    private void ResetParameter()
    {
        cntRelect = 0;
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                BulletDamage = Damage_Normal;
                speed = speed_normal;
                break;
            case 1:
                BulletDamage = Damage_Hard;
                speed = speed_hard;
                break;
            case 2:
                BulletDamage = Damage_Crazy;
                speed = speed_crazy;
                break;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
