/*
 * Pooled enemy bullet that, each time it is enabled, resets itself, drifts backward along its up
 * axis while spinning and growing in, and after 5 seconds or on hitting the player or a support
 * ship shows an explosion and returns itself to the pool.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BF_1_BulletGun1 : DamageBulletEnemy
{
    public SpriteRenderer m_renderer;
    public GameObject m_eplosion;
    private float rotateSpeed;
    private float speed = -1.5f;
    private float scaleSpeed = 5f;

    private Transform m_transform;
    private Rigidbody2D m_rigid;
    private Collider2D m_collider;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();
    }

    void Start()
    {
        // Start runs once per object, so pooled reuse keeps this damage value.
        BulletDamage = GameConfig.DamageBulletEnemy[4];
    }

    private void OnEnable()
    {
        m_renderer.enabled = true;
        m_collider.enabled = true;
        m_rigid.WakeUp();
        // Negative speed moves it opposite to its up direction, at 1.5 units per second.
        m_rigid.velocity = m_transform.up * speed;
        rotateSpeed = UnityEngine.Random.Range(-15f, 15f);
        // Starts at zero size; Update grows it to 1 at 5 per second, taking 0.2 s.
        m_transform.localScale = Vector3.zero;
        StartCoroutine(LifeTime());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        m_eplosion.SetActive(false);
    }

    private void Update()
    {
        // Spin is applied per frame and scaled by time scale, so it stops when time scale is 0.
        m_transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.timeScale), Space.World);
        m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, Vector3.one, scaleSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);
            StartCoroutine(DisableObject());
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);
            StartCoroutine(DisableObject());
        }
    }

    IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(5f);
        yield return DisableObject();
    }

    IEnumerator DisableObject()
    {
        m_eplosion.SetActive(true);
        m_renderer.enabled = false;
        m_collider.enabled = false;
        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(this.gameObject);
    }
}
