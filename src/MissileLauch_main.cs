/*
 * Pooled enemy missile whose speed changes by deltaSpeed each frame in Homing until it reaches
 * zero or lifeTime runs out, optionally growing its sprite as it goes. When speed runs out it
 * throws two rings of small bullets before exploding. A hit on the player or a support ship shakes
 * the camera, deals damage and explodes at once. OnDisable undoes what disable changed, so the
 * object is ready when the pool enables it again.
 */
using System.Collections;
using UnityEngine;

public class MissileLauch_main : DamageBulletEnemy
{
    private Rigidbody2D m_rigid;
    private Transform m_transform;
    private Transform tf_renderer;

    public GameObject m_explosion;
    public GameObject m_renderer;
    public TrailRenderer m_trail;
    private Collider2D m_collider;

    [Range(0, 10)] public float speed = 5f;
    [Range(0, 500)] public int damage;
    [Range(-1, 1)] public float deltaSpeed = 0.05f;
    private float speedMove;
    private Coroutine m_homing;
    public float lifeTime = 3f;
    public float decay = 1f;

    public AudioSource audioEffect;
    public GameObject prefab_small_bullet;
    public bool bScaleRenderer = false;

    private void Awake()
    {
        m_transform = transform;
        m_collider = GetComponent<Collider2D>();
        m_rigid = GetComponent<Rigidbody2D>();
        tf_renderer = m_renderer.transform;
    }

    private void OnEnable()
    {
        // Damage is copied on every enable, so a change to damage in the Inspector applies from
        // the next spawn.
        BulletDamage = damage;
        speedMove = speed;
        StartCoroutine(LifeTime(lifeTime));
        m_homing = StartCoroutine(Homing());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        m_explosion.SetActive(false);
        m_renderer.SetActive(true);

        if (m_collider != null)
            m_collider.enabled = true;

        m_rigid.WakeUp();
        if (m_trail != null)
            m_trail.Clear();
    }

    IEnumerator LifeTime(float t)
    {
        yield return new WaitForSeconds(t);
        // Stops Homing first so it cannot also reach its own disable or spawn the small bullets;
        // these only appear when speed runs out before lifeTime.
        if (m_homing != null)
            StopCoroutine(m_homing);
        yield return disable();
    }

    IEnumerator disable()
    {
        if (m_collider != null)
            m_collider.enabled = false;

        m_renderer.SetActive(false);

        m_rigid.velocity = Vector3.zero;
        m_rigid.Sleep();
        m_explosion.SetActive(true);
        yield return new WaitForSeconds(decay);
        SimplePool.Despawn(gameObject);
    }

    IEnumerator Homing()
    {
        float localScaleValue = 0.2f;
        float deltaScale = 0.005f;
        if (bScaleRenderer)
        {
            tf_renderer.localScale = (Vector3.one * localScaleValue);
        }
        // Speed changes by deltaSpeed times time scale per frame, so a negative deltaSpeed ends
        // the loop: 5 with -0.05 takes 100 frames at time scale 1. With a positive deltaSpeed the
        // loop only stops when LifeTime ends it.
        while (speedMove > 0)
        {
            if(bScaleRenderer)
            {
                localScaleValue += deltaScale * Time.timeScale;
                // Grows by 0.005 per frame from 0.2, capping at 0.5 after 60 frames.
                localScaleValue = Mathf.Clamp(localScaleValue, 0.2f, 0.5f);
                tf_renderer.localScale = (Vector3.one * localScaleValue);
            }
            speedMove += deltaSpeed * Time.timeScale;
            m_rigid.velocity = m_transform.up * speedMove;
            yield return null;
        }
        m_rigid.angularVelocity = 0f;
        if (prefab_small_bullet != null)
        {
            StartCoroutine(SpawnSmallBullet());
        }
        yield return disable();
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            // Stopping the lifetime and Homing coroutines first keeps them from starting a second
            // disable.
            StopAllCoroutines();
            StartCoroutine(disable());

            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            PlayerClient.instance.DecreaHealth(BulletDamage);
        }
        else if (_other.tag == "SupportShip")
        {
            StopAllCoroutines();
            StartCoroutine(disable());

            CameraShake.instance.Shake(0.3f, 0.2f, 0.2f);
            SupportShip.instance.DecreaHealth(BulletDamage);
        }
    }

    private IEnumerator SpawnSmallBullet()
    {
        // Each burst spawns eight bullets 45 degrees apart; with rAngle 0 each heading points the
        // transform's up along its 0.1 offset, and rAngle turns the headings but not the offsets.
        int rAngle = Random.Range(0, 90);
        for (int i = 0; i < 2; i++)
        {
            if (audioEffect != null)
            {
                audioEffect.Play();
            }
            SimplePool.Spawn(prefab_small_bullet, transform.position + (Vector3.left * 0.1f), Quaternion.Euler(0, 0, 90 + rAngle));
            SimplePool.Spawn(prefab_small_bullet, transform.position + (Vector3.right * 0.1f), Quaternion.Euler(0, 0, -90 + rAngle));
            SimplePool.Spawn(prefab_small_bullet, transform.position + (Vector3.up * 0.1f), Quaternion.Euler(0, 0, rAngle));
            SimplePool.Spawn(prefab_small_bullet, transform.position + (Vector3.down * 0.1f), Quaternion.Euler(0, 0, 180 + rAngle));

            SimplePool.Spawn(prefab_small_bullet, transform.position + (new Vector3(1, 1, 0) * 0.1f), Quaternion.Euler(0, 0, -45 + rAngle));
            SimplePool.Spawn(prefab_small_bullet, transform.position + (new Vector3(-1, -1, 0) * 0.1f), Quaternion.Euler(0, 0, 135 + rAngle));

            SimplePool.Spawn(prefab_small_bullet, transform.position + (new Vector3(1, -1, 0) * 0.1f), Quaternion.Euler(0, 0, 225 + rAngle));
            SimplePool.Spawn(prefab_small_bullet, transform.position + (new Vector3(-1, 1, 0) * 0.1f), Quaternion.Euler(0, 0, 45 + rAngle));

            // The second burst comes 0.25 s later; this coroutine runs alongside disable and ends
            // if the object is disabled before then.
            yield return new WaitForSeconds(0.25f);
        }
    }
}
