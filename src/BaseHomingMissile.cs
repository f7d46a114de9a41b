/*
 * Enemy missile that steers toward the player for baseTimeHoming seconds after each enable, then
 * keeps flying straight. It ends when lifeTime runs out or it hits the player or support ship.
 * Both endings go through disable, which hides and freezes the missile and despawns it to
 * SimplePool after decay seconds. OnDisable stops coroutines and turns the renderer, collider,
 * rigidbody and trail back on, so a pooled missile is ready for its next enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseHomingMissile : DamageBulletEnemy
{

    private Rigidbody2D m_rigid;
    private Transform m_transform;

    public GameObject m_explosion;
    public GameObject m_renderer;
    public TrailRenderer m_trail;
    private Collider2D m_collider;
    private Transform m_Target;
    public AudioSource audioEffect;


    [Range(0,5f)]
    public float baseTimeHoming = 1.5f;
    [Range(0, 10f)]
    public float speed = 5.0f;
    [Range(0, 500f)]
    public float homingPower = 250.0f;
    [Range(0, 5f)]
    public float decay = 1.0f;
    [Range(0, 100)]
    public int damage = 35;
    /// <summary>
    /// Counts down by frame time inside Homing and is reset from baseTimeHoming on every enable.
    /// </summary>
    private float timeHoming = 1.5f;
    public float lifeTime = 3.0f;


    void Awake()
    {
        m_transform = transform;
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
    }
    void OnEnable()
    {
        timeHoming = baseTimeHoming;
        BulletDamage = damage;

        if(m_Target == null)
        {
            m_Target = PlayerClient.instance.transform;
        }

        StartCoroutine(LifeTime(lifeTime));
        StartCoroutine(Homing());

        if(audioEffect != null)
        {
            audioEffect.Play();
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();

        m_explosion.SetActive(false);
        // Undoes what disable switched off, since the pool reuses this object.
        m_renderer.SetActive(true);
        m_collider.enabled = true;
        m_rigid.WakeUp();
        if(m_trail != null)
            m_trail.Clear();
    }

    IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);

        yield return disable();
    }

    IEnumerator disable()
    {
        m_collider.enabled = false;
        m_renderer.SetActive(false);

        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();

        yield return new WaitForSeconds(decay);
        SimplePool.Despawn(this.gameObject);
    }

    IEnumerator Homing()
    {
        while (timeHoming > 0)
        {
            // The target is read every frame, so the missile follows a moving player.
            Vector2 point2Target = (Vector2)m_Target.position - (Vector2)m_transform.position;

            point2Target.Normalize();

            // The z of the cross product of two 2D vectors is a.x*b.y - a.y*b.x. With the target
            // to the right, (1,0), and up at (0,1), z is 1. That gives +250 degrees per second
            // counterclockwise, which swings minus up toward the target. With the target straight
            // below, z is 0 and the missile does not turn.
            float value = Vector3.Cross(point2Target, m_transform.up).z;

            m_rigid.angularVelocity = homingPower * value;
            // Velocity is set again each frame so the motion follows the turning nose.
            m_rigid.velocity = m_transform.up * -speed;

            timeHoming -= Time.deltaTime;
            yield return 0;
        }

        // Only the spin is stopped; the last velocity is kept, so the missile coasts straight on.
        m_rigid.angularVelocity = 0;
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player"))
        {
            // Stops LifeTime and Homing so disable is not started a second time by the timer.
            StopAllCoroutines();

            m_explosion.SetActive(true);

            StartCoroutine(disable());
            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);

            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else if(_other.tag == "SupportShip")
        {
            StopAllCoroutines();

            m_explosion.SetActive(true);

            StartCoroutine(disable());
            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);

            SupportShip.instance.DecreaHealth(BulletDamage);
        }
    }
}//cls
