/*
 * A pooled homing bullet that turns toward the player for a random period and then flies straight.
 * Start caches the damage and the target; OnEnable turns the collider and sprite back on,
 * randomises the homing time and turn rate, and starts the lifetime timer. Update steers through
 * angular velocity while homing time remains and sets velocity along the up axis every frame. A
 * hit, or the end of the 2.5 second lifetime, hides and stops the bullet, shows its explosion and
 * despawns it 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class mEnemy18_bullet_medium : DamageBulletEnemy
{
    public Collider2D m_collider;
    public Rigidbody2D m_rigid;
    public GameObject m_renderer;
    public GameObject m_explosion;
    private Transform m_target;
    private Transform m_transform;

    private float rotateSpeed;
    private float moveSpeed;
    private float timeHoming;

    [SerializeField]
    private float baseMoveSpeed = 3.5f;
    [SerializeField]
    private float baseRotateSpeed = 300f;
    [SerializeField]
    private float baseTimeHoming = 2f;
    [SerializeField]
    private float baseLifeTime = 2.5f;
    public int BaseDamage = 20;

    void Awake()
    {
        m_transform = transform;
    }

    void Start()
    {
        BulletDamage = BaseDamage;
        m_target = PlayerClient.instance.transform;
    }

    void OnEnable()
    {
        m_collider.enabled = true;
        m_renderer.SetActive(true);
        // With the default values, homing lasts 1.9 to 2.1 s and the turn rate is 270 to 330
        // degrees per second.
        timeHoming = Random.Range(baseTimeHoming - 0.1f, baseTimeHoming + 0.1f);
        moveSpeed = baseMoveSpeed;
        rotateSpeed = Random.Range(baseRotateSpeed - 30, baseRotateSpeed + 30);
        StartCoroutine(lifeTime());
    }

    void OnDisable()
    {
        m_explosion.SetActive(false);
        StopAllCoroutines();
    }


    void Update()
    {

        if (m_target != null)
        {
            if (timeHoming > 0f)
            {
                timeHoming -= Time.deltaTime;
                // direction points from the player to the bullet; the z of Cross(direction, up) is
                // positive when up lies counterclockwise from it, and a positive angular velocity
                // turns up further counterclockwise, away from direction and toward the player.
                // With the player below, direction (0, 1) and up (1, 0) give -1, a clockwise turn
                // toward (0, -1).
                Vector2 direction = (Vector2)m_transform.position - (Vector2)m_target.position;
                direction.Normalize();
                float amount = Vector3.Cross(direction, transform.up).z;
                m_rigid.angularVelocity = rotateSpeed * amount;
            }
            else
            {
                m_rigid.angularVelocity = 0;
            }

            // Once coroutineDisable sets moveSpeed to 0, this line brings the body to rest.
            m_rigid.velocity = m_transform.up * moveSpeed;
        }
        else
        {
            m_target = PlayerClient.instance.transform;
        }

    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            StartCoroutine(coroutineDisable());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            StartCoroutine(coroutineDisable());
        }
    }

    IEnumerator lifeTime()
    {
        yield return new WaitForSeconds(baseLifeTime);
        // The lifetime path ends in the same hide-explode-despawn sequence as a hit.
        yield return coroutineDisable();
    }

    IEnumerator coroutineDisable()
    {
        m_collider.enabled = false;
        m_renderer.SetActive(false);
        moveSpeed = 0f;
        rotateSpeed = 0f;
        m_rigid.angularVelocity = rotateSpeed;
        m_explosion.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        SimplePool.Despawn(gameObject);
    }
}
