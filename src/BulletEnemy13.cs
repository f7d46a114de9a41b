/*
 * Enemy bullet that is pushed once along its up axis when enabled, grows from zero scale to
 * scaleValue as it flies, and damages the player or support ship it touches. A hit and the
 * lifetime timer both end in Disable, which hides the bullet, shows the explosion child and
 * returns the object to SimplePool after 0.3 s. OnDisable restores the collider, renderer, physics
 * and explosion so a pooled instance starts clean on its next spawn.
 */
using UnityEngine;
using System.Collections;

public class BulletEnemy13 : DamageBulletEnemy
{

    #region UNITY ACTIONS


    private Transform m_transform;

    [SerializeField]
    private Rigidbody2D m_rigid;
    [SerializeField]
    private Collider2D m_collider;
    [SerializeField]
    private SpriteRenderer m_renderer;
    [SerializeField]
    private GameObject m_explosion;

    [SerializeField]
    private float scaleSpeed;

    [SerializeField]
    private float f_lifeTime;


    #endregion

    public float speed = -3;



    void Awake()
    {
        m_transform = transform;

    }

    void OnEnable()
    {
        // Scale is reset on every spawn so Update can grow it again; with scaleValue 1 and
        // scaleSpeed 2, full size is reached after 0.5 s.
        m_transform.localScale = Vector3.zero;
        BulletDamage = GameConfig.DamageBulletEnemy[2];

        // The impulse is applied once. The default speed is negative, so the bullet moves opposite
        // to its up axis.
        m_rigid.AddForce(transform.up * speed, ForceMode2D.Impulse);

        StartCoroutine(LifeTime());
    }

    void OnDisable()
    {
        m_rigid.WakeUp();
        m_collider.enabled = true;
        m_renderer.enabled = true;
        m_explosion.SetActive(false);
        StopAllCoroutines();
    }

    [SerializeField]
    float scaleValue = 1f;

    void Update()
    {
        // Only x is checked, but MoveTowards grows all three axes together toward the same target,
        // so they stay equal.
        if (m_transform.localScale.x < scaleValue)
            m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, Vector3.one * scaleValue, scaleSpeed * Time.deltaTime);
    }


    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            // Stopping LifeTime first keeps Disable from running a second time for the same
            // bullet.
            StopAllCoroutines();
            StartCoroutine(Disable());
            PlayerClient.instance.DecreaHealth(BulletDamage);
            return;
        }
        else if (_other.tag == "SupportShip")
        {
            StopAllCoroutines();
            StartCoroutine(Disable());
            SupportShip.instance.DecreaHealth(BulletDamage);
            return;
        }
    }

    IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(f_lifeTime);
        // Yielding Disable runs it inside this same coroutine, so the despawn happens here.
        yield return Disable();
    }

    IEnumerator Disable()
    {
        m_rigid.Sleep();

        m_collider.enabled = false;
        m_renderer.enabled = false;
        m_explosion.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }

}
