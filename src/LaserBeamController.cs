/*
 * Moves a pooled enemy laser beam along its local up axis and damages the player or the support
 * ship while either stays inside its trigger. LifeTime returns the beam to the pool after lifeTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserBeamController : DamageBulletEnemy
{
    [SerializeField]
    private ParticleSystem _spark;
    Transform m_transform;
    Rigidbody2D m_rigid;

    [SerializeField]
	private float lifeTime = 0f;

	public float speed = -6f;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        // Uses half of damage table entry 4.
        BulletDamage = GameConfig.DamageBulletEnemy[4] / 2;
    }

    private void OnEnable()
    {
        // Set on each enable because the object is pooled; with the default speed of -6 the beam
        // travels against its up direction at 6 units per second.
        m_rigid.velocity = m_transform.up * speed;
        StartCoroutine(LifeTime());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnTriggerStay2D(Collider2D _other)
	{
        if (_other.CompareTag ("Player")) {
            _spark.transform.position = PlayerClient.instance.transform.position;
            // Damage lands only on every fifth frame, so the rate follows the frame rate: 12 hits
            // per second at 60 fps.
            if (Time.frameCount % 5 == 0)
            {
                _spark.Play();
                PlayerClient.instance.DecreaHealth (BulletDamage);
            }
        }
        else if (_other.tag == "SupportShip") {
            _spark.transform.position = PlayerClient.instance.transform.position;
            if (Time.frameCount % 5 == 0)
            {
                _spark.Play();
                SupportShip.instance.DecreaHealth (BulletDamage);
            }
        } 
	}

    void OnTriggerExit2D(Collider2D collider) {
        if (collider.CompareTag("Player"))
        {
            _spark.Stop();
        }
    }
    IEnumerator LifeTime() {
        yield return new WaitForSeconds(lifeTime);
        SimplePool.Despawn(gameObject);
    }
}
