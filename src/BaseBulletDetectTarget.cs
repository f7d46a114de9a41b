/*
 * Enemy bullet that turns to face the player each time it is enabled from the pool, then flies
 * straight at that spot at a fixed speed. Either the LifeTime timer or a trigger hit on the player
 * or support ship ends it through threadDisable. threadDisable shows the explosion, hides and
 * stops the bullet, and returns it to SimplePool after 0.3 seconds. OnDisable hides the explosion
 * again so the next spawn starts without it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
public class BaseBulletDetectTarget : DamageBulletEnemy
{
    private Transform m_Transform;
    private Transform m_Target;
    private Collider2D m_collider;
    private Rigidbody2D m_rigid;

    public GameObject m_explosion;
    public GameObject m_renderer;
    public TrailRenderer m_trail;
    public float life_time;
    [Range(0,5f)]
    public float speed;
    
    [Range(0, 100)]
    public int BaseDamage;
    private void Awake()
    {
        m_Transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();
    }
    private void OnEnable()
    {
        // DetectTarget has to run first because the velocity set below is read from the rotation
        // it writes.
        DetectTarget();
        m_renderer.SetActive(true);
        m_collider.enabled = true;
        if(m_trail != null)
            m_trail.Clear();
        m_rigid.WakeUp();
        // DetectTarget points up away from the target, so minus up heads at it; with the target
        // straight below, up is (0,1) and velocity is (0,-speed).
        m_rigid.velocity = m_Transform.up * -speed;

        StartCoroutine(LifeTime(life_time));
    }
    private void OnDisable()
    {
        m_explosion.SetActive(false);
    }

    void Start()
    {
        // Start runs once per object, so BaseDamage is copied only on the first spawn, not on
        // every pooled reuse.
        BulletDamage = BaseDamage;
    }
    private void OnTriggerEnter2D(Collider2D _other)
    {
        //gethit
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            // threadDisable turns the collider off before its first yield, so one bullet deals
            // damage only once.
            StartCoroutine(threadDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            StartCoroutine(threadDisable());
        }
    }

    void DetectTarget()
    {
        // The player transform is looked up once and cached for every later spawn of this object.
        if (m_Target == null)
        {
            m_Target = PlayerClient.instance.transform;
        }

        // The vector runs from target to bullet, which is why motion uses minus up.
        Vector3 vectorToTarget = m_Transform.position - m_Target.position;
        vectorToTarget.Normalize();

        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;

        //current object look at UP-->angle from start to this UP : hence -90
        Vector3 rot = new Vector3(0, 0, angle);
        m_Transform.rotation = Quaternion.Euler(rot);
    }


    IEnumerator LifeTime(float timedie)
    {
        yield return new WaitForSeconds(timedie);

        yield return threadDisable();

    }
    IEnumerator threadDisable()
    {
        m_explosion.SetActive(true);

        m_collider.enabled = false;
        
        m_renderer.SetActive(false);
        
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();

        yield return new WaitForSeconds(0.3f);

        SimplePool.Despawn(this.gameObject);
    }


}//cls
