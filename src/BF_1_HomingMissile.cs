/*
 * Pooled enemy missile that steers by angular velocity for about two seconds after spawning, then
 * flies straight. After its lifetime ends, or on hitting the player or a support ship, it stops,
 * shows an explosion for 1.5 s and returns to the pool. The turn rate and homing time are
 * randomized on each enable, so missiles in a salvo spread apart.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class BF_1_HomingMissile : DamageBulletEnemy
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
    private float baseRotateSpeed = 300;

    [SerializeField]
    private float baseTimeHoming = 2f;

    [SerializeField]
    private float baseLifeTime = 2.5f;

    private void Awake()
    {
        m_transform = transform;
    }

    void Start()
    {
        BulletDamage = GameConfig.DamageBulletEnemy[2];
        // Start runs once per object, so the target and damage carry over between pooled uses;
        // Update fetches the target again if it becomes null.
        m_target = PlayerClient.instance.transform;
    }

    private void OnEnable()
    {
        m_collider.enabled = true;
        m_renderer.SetActive(true);
        // Homing lasts 1.9 to 2.1 s, and the turn rate is 270 to 330.
        timeHoming = UnityEngine.Random.Range(baseTimeHoming - 0.1f, baseTimeHoming + 0.1f);
        moveSpeed = baseMoveSpeed;
        rotateSpeed = UnityEngine.Random.Range(baseRotateSpeed - 30, baseRotateSpeed + 30);
        StartCoroutine(lifeTime());
    }

    private void OnDisable()
    {
        m_explosion.SetActive(false);
        StopAllCoroutines();
    }

    void Update()
    {
        if (m_target != null)
        {
            if (timeHoming > 0)
            {
                timeHoming -= Time.deltaTime;
                Vector2 targetDirection = (Vector2)m_transform.position - (Vector2)m_target.position;
                targetDirection.Normalize();
                // The z of the cross product grows with the sine of the angle between the heading
                // and the line joining missile and target, and its sign picks the turn direction,
                // so steering eases as the two align.
                float rotateAmount = Vector3.Cross(targetDirection, transform.up).z;
                m_rigid.angularVelocity = rotateSpeed * rotateAmount;
            }
            else
            {
                m_rigid.angularVelocity = 0;
            }

            // Velocity is reset each frame along the current facing, so zeroing moveSpeed in
            // coroutineDisable halts the missile.
            m_rigid.velocity = m_transform.up * moveSpeed;
        }
        else
        {
            m_target = PlayerClient.instance.transform;
        }
    }

    private void OnTriggerEnter2D(Collider2D _other)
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

        yield return coroutineDisable();
    }

    IEnumerator coroutineDisable()
    {
        m_collider.enabled = false;
        m_renderer.SetActive(false);
        moveSpeed = 0;
        rotateSpeed = 0f;
        m_rigid.angularVelocity = rotateSpeed;
        m_explosion.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        SimplePool.Despawn(this.gameObject);
    }
}
