/*
 * Drives one pooled bullet. When enabled, it takes its damage from the shared GeneralData value
 * and gets an impulse along its up axis. After 0.3 s it flies at a fixed speed while its angular
 * velocity steers it against a randomly jittered point above it. After timeHoming seconds of
 * steering, or on hitting an enemy-tagged trigger, Disable hides and freezes it and returns it to
 * SimplePool 0.5 s later. OnEnable restores speed and rotatingSpeed because Disable zeroes them
 * before the object is reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletShip3 : MonoBehaviour
{
    Rigidbody2D m_rigid;
    int damage;
    float speed = 1f;
    float rotatingSpeed;
    /// <summary>
    /// Seconds of steering before the bullet retires itself, counted after the 0.3 s launch wait.
    /// </summary>
    float timeHoming = 1f;
    GameObject m_renderer;
    Collider2D m_collider;
    TrailRenderer m_trail;
    /// <summary>
    /// Half-width of the sideways band around the launch x that the steering point is folded into;
    /// the point is also placed 2 × amplitude above the bullet.
    /// </summary>
    public float amplitude = 3;
    private Transform m_transform;
    private float deltaAngle;

    private float maxRotatingSpeed;

    private void Awake()
    {
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
        m_renderer = m_transform.GetChild(0).gameObject;
        m_trail = m_transform.GetChild(1).GetComponent<TrailRenderer>();
        m_collider = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        damage = GeneralData.BaseBulletDamageMainShip3;

        rotatingSpeed = 1000f;
        speed = 13.5f;

        m_renderer.SetActive(true);
        m_collider.enabled = true;
        m_rigid.WakeUp();
        StartCoroutine(AddForce());
    }

    private void OnDisable()
    {
        m_trail.Clear();
        m_trail.enabled = false;
        StopAllCoroutines();
    }

    IEnumerator AddForce()
    {
        m_rigid.AddForce((Vector2)m_transform.up * 4.5f, ForceMode2D.Impulse);
        yield return new WaitForSeconds(0.3f);
        m_trail.enabled = true;
        float t = 0;
        Vector3 defaultPos = m_transform.position;
        Vector3 vectorTarget = m_transform.position;
        while (true)
        {
            // Velocity is rewritten every frame, so the launch impulse only shapes the first 0.3 s
            // of flight.
            m_rigid.velocity = m_transform.up * speed;
            t += Time.deltaTime;
            if (t < timeHoming)
            {
                // The steering point is re-picked only on every fifth frame; between picks the
                // bullet keeps turning against the previous one.
                if(Time.frameCount % 5 == 0)
                {
                    float xPos = m_transform.position.x;
                    float deltaPos = Random.Range(xPos - amplitude, xPos + amplitude);
                    float newPos = xPos + deltaPos;
                    // A pick outside the band is shifted by the band width: with amplitude 3 and
                    // defaultPos.x 0, a newPos of 4 becomes -2.
                    if(newPos > (defaultPos.x + amplitude))
                    {
                        newPos -= amplitude * 2;
                    }else if(newPos < (defaultPos.x - amplitude))
                    {
                        newPos += amplitude * 2;                        
                    }
                    vectorTarget = new Vector3(newPos, m_transform.position.y + amplitude * 2, m_transform.position.z);
                }

                Vector2 targetDir = m_transform.position - vectorTarget;
                targetDir.Normalize();
                // The z of the cross product carries the sign that chooses the spin direction,
                // scaled by the sine of the angle between the two vectors.
                float dir = Vector3.Cross(targetDir, m_transform.up).z;
                m_rigid.angularVelocity = rotatingSpeed * dir;
            }
            else
            {
                StartCoroutine(Disable());
                yield break;
            }

            yield return null;
        }
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("enemy"))
        {
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            other.GetComponent<HealthManager>().DecreaHealth(damage);
            // StartCoroutine cannot run on an inactive object, so an already inactive bullet stops
            // here.
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            StartCoroutine(Disable());
        }
    }

    IEnumerator Disable()
    {
        speed = 0;
        rotatingSpeed = 0;
        m_rigid.Sleep();
        m_renderer.SetActive(false);
        // With the collider off, no further trigger hits arrive during the 0.5 s before despawn.
        m_collider.enabled = false;
        yield return new WaitForSeconds(0.5f);
        SimplePool.Despawn(this.gameObject);
    }
}
