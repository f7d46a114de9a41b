/*
 * A laser turret that orbits its parent at 50 degrees per second and, once EnableLaser is called,
 * aims each frame at a target drawn from the parent controller's visible list. While firing it
 * raycasts 20 units along its up axis every frame. A hit stretches the beam and spark to the hit
 * point, adopts the hit object as the target and deals damage every fifth frame. A miss hides the
 * beam, clears the target and asks the controller to rescan. The controller switches the beam on
 * and off through EnableLaser and StopLaser.
 */
using UnityEngine;
using System.Collections;

public class TinyShip3 : MonoBehaviour
{
    [SerializeField]
    private Transform transformSpark;
    [SerializeField]
    private LayerMask WhatToHit;

    private Transform m_transform;
    [SerializeField]
    private LineRenderer laserRenderer;
    [SerializeField]
    private LineRenderer outerLine;
    private Transform m_target;

    private Transform centerPoint;

    [SerializeField]
    private Animator m_animator;

    [SerializeField]
    private ParticleSystem muzzleFlash;

    private int hashStart;
    private int damage;


    private VELDANIA.Ship.TinyShip.TinyShip3Controller parent_controller;

    private Vector3 angle2bullet = Vector3.zero;

    private float limitAngle = 120f;

    #region Mono

    private void Awake()
    {
        m_transform = transform;
        parent_controller = GetComponentInParent<VELDANIA.Ship.TinyShip.TinyShip3Controller>();
        centerPoint = m_transform.parent;

        hashStart = Animator.StringToHash("StartLaser");
    }


    private void OnEnable()
    {

        // Integer division applies here: a base damage of 300 gives 10 per tick, and anything
        // under 30 gives 0.
        damage = VELDANIA.Ship.TinyShip.BaseTinyShip.instance.baseDamageShip / 30;
    }

    private void Update()
    {
        m_transform.RotateAround(centerPoint.position, Vector3.forward, -50 * Time.deltaTime);
        
        if (m_target == null)
        {
            m_transform.rotation = Quaternion.identity;
        }
    }
    #endregion

    public void EnableLaser()
    {
        // Stopping first keeps just one aiming coroutine running and starts the beam hidden.
        StopLaser();
        StartCoroutine(orientLaser());
    }

    private IEnumerator orientLaser()
    {
        m_animator.Play(hashStart, 0, 0f);
        while (true)
        {
            if (m_target == null)
            {
                if (parent_controller.visibleTargets.Count > 0)
                    m_target = parent_controller.visibleTargets[Random.Range(0, parent_controller.visibleTargets.Count)];
            }
            else
            {
                {
                    Vector3 v = (m_target.position - m_transform.position).normalized;
                    // DeltaAngle wraps the heading into -180..180, so the limit check compares a
                    // signed offset from straight up.
                    angle2bullet = new Vector3(0f, 0f, Mathf.DeltaAngle(0f, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90));

                    // A target more than 120 degrees to either side of up ends firing until the
                    // next EnableLaser.
                    if (Abs(angle2bullet.z) > limitAngle)
                    {
                        StopLaser();
                        break;
                    }
                    m_transform.rotation = Quaternion.Euler(angle2bullet);
                }

                activeLaser();
            }


            yield return null;
        }

    }

    private void activeLaser()
    { 
        laserRenderer.enabled = true;
        outerLine.enabled = true;
        muzzleFlash.Play();

 
 
        Vector2 endPosition = m_transform.TransformPoint(Vector3.up * 20f);
        RaycastHit2D hit = Physics2D.Raycast(m_transform.position, endPosition - (Vector2)m_transform.position, Vector2.Distance(endPosition, m_transform.position), WhatToHit);

        if (hit.collider != null)
        {
            transformSpark.gameObject.SetActive(true);
            endPosition = hit.point;

            m_target = hit.transform;
          
            if (Time.frameCount % 5 == 0) 
            {
                // Scaling by timeScale lowers damage in slow motion; a damage of 10 at timeScale
                // 0.5 makes the tick deal 5.
                hit.transform.GetComponent<HealthManager>().DecreaHealth(Mathf.RoundToInt(damage * Time.timeScale));
            }
        }
        else
        {
            parent_controller.FindVisibleObjects();

            m_target = null;
            laserRenderer.enabled = false;
            outerLine.enabled = false;
            transformSpark.gameObject.SetActive(false);
            muzzleFlash.Stop();
            return;
        }

        // Line position 1 is set in local space, so the beam's end is converted here from world
        // coordinates.
        laserRenderer.SetPosition(1, m_transform.InverseTransformPoint((Vector3)endPosition));
        outerLine.SetPosition(1, laserRenderer.GetPosition(1));

        transformSpark.localPosition = laserRenderer.GetPosition(1);
    }

    private float Abs(float value)
    {
        return value >= 0 ? value : -value;
    }

    public void StopLaser()
    {
        StopAllCoroutines();

        m_target = null;
        laserRenderer.enabled = false;
        outerLine.enabled = false;
        transformSpark.gameObject.SetActive(false);
        muzzleFlash.Stop();
    }
}
