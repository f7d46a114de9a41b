/*
 * Pooled missile that flies against its up axis at a speed set by the difficulty and lives for 2
 * s. It damages the player or a support ship on contact, with a camera shake and explosion. Both
 * the timeout and a hit go through threadDisable, which freezes the missile, hides its first two
 * children and turns off its collider, then despawns it 1 s later. OnDisable hides the explosion
 * and stops coroutines so the next spawn starts clean.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Script gan tren Missile cua Bunker2
public class Missile5 : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;
    private Transform m_transform;
    private Collider2D m_collider;
    private GameObject explosion;

    private float speed = -10.0f;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<BoxCollider2D>();
        // Child 3 must be the explosion. Children 0 and 1 are shown while the missile flies and
        // hidden once it stops.
        explosion = m_transform.GetChild(3).gameObject;
    }

    private void OnEnable()
    {
        // The speed has to be chosen before the velocity below is set, or the previous speed would
        // be used.
        ResetFireRate();
        m_rigid.WakeUp();
        m_transform.GetChild(0).gameObject.SetActive(true);
        m_transform.GetChild(1).gameObject.SetActive(true);
        m_collider.enabled = true;
        BulletDamage = GameConfig.DamageBulletEnemy[1];
        m_rigid.velocity = m_transform.up * speed;
        StartCoroutine(LifeTime(2));
    }

    private void OnDisable()
    {
        explosion.SetActive(false);
        StopAllCoroutines();
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            explosion.SetActive(true);
            StartCoroutine(threadDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            explosion.SetActive(true);
            StartCoroutine(threadDisable());
        }
    }
    
    private IEnumerator LifeTime(float time)
    {
        yield return new WaitForSeconds(time);
        // On timeout the explosion is not shown; only a hit turns it on.
        yield return threadDisable();
    }

    private IEnumerator threadDisable()
    {
        DisableObject();
        yield return new WaitForSeconds(1);
        SimplePool.Despawn(gameObject);
    }
    
    private void DisableObject()
    {
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
        m_transform.GetChild(0).gameObject.SetActive(false);
        m_transform.GetChild(1).gameObject.SetActive(false);
        // With the collider off, the missile cannot hit again during the 1 s before despawn.
        m_collider.enabled = false;
    }

    private void ResetFireRate()
    {
        // Difficulty 0, 1 and 2 give -8, -9 and -10 units per second. Other values keep the last
        // speed, which starts at -10.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                speed = -8f;
                break;
            case 1:
                speed = -9f;
                break;
            case 2:
                speed = -10f;
                break;
        }
    }
}
