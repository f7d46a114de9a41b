/*
 * Pooled enemy missile that flies opposite its up axis at a speed set by difficulty. On hitting
 * the player or support ship it deals damage, shakes the camera and shows its explosion child;
 * otherwise it expires after 1.5 s. Both paths run threadDisable, which stops the rigidbody, hides
 * children 0 and 1 and the collider, waits 1 s and despawns.
 */
using UnityEngine;
using System.Collections;

public class Missile11 : DamageBulletEnemy
{
    Rigidbody2D m_rigid;
    Transform m_transform;
    Collider2D m_collider;

    private GameObject explosion;

    float speed = -10;

    void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<BoxCollider2D>();

        // The fourth child is taken as the explosion; children 0 and 1 are the parts shown on
        // spawn and hidden on stop.
        explosion = m_transform.GetChild(3).gameObject;
    }

    void OnEnable()
    {
        // Speed must be set before the velocity below is assigned. Difficulty 1 gives -7, so the
        // missile travels 7 units per second against its up axis.
        ResetFireRate();
        m_rigid.WakeUp();
        m_transform.GetChild(0).gameObject.SetActive(true);
        m_transform.GetChild(1).gameObject.SetActive(true);

        m_collider.enabled = true;
        BulletDamage = GameConfig.DamageBulletEnemy[1];
        m_rigid.velocity = m_transform.up * speed;

        StartCoroutine(LifeTime(1.5f));
    }

    void OnDisable()
    {
        // The explosion is hidden here so the next spawn starts without it.
        explosion.SetActive(false);
        StopAllCoroutines();
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            CameraShake.instance.Shake(0.4f, 0.2f, 0.2f);
            explosion.SetActive(true);
            StartCoroutine(threadDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            CameraShake.instance.Shake(0.4f, 0.2f, 0.2f);
            explosion.SetActive(true);
            StartCoroutine(threadDisable());
        }
    }

    void Start()
    {
        // Start runs once, after the first OnEnable, and reapplies the same velocity.
        m_rigid.velocity = m_transform.up * speed;
    }

    IEnumerator LifeTime(float time)
    {
        yield return new WaitForSeconds(time);
        yield return threadDisable();
    }

    IEnumerator threadDisable()
    {
        DisableObject();
        yield return new WaitForSeconds(1f);
        SimplePool.Despawn(gameObject);
    }

    void DisableObject()
    {
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
        m_transform.GetChild(0).gameObject.SetActive(false);
        m_transform.GetChild(1).gameObject.SetActive(false);

        m_collider.enabled = false;
    }

    void ResetFireRate()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                speed = -6;
                break;
            case 1:
                speed = -7;
                break;
            case 2:
                speed = -8;
                break;
            default:
                break;
        }
    }
}
