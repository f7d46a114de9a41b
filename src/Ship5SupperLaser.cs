/*
 * Drives a fixed-length super laser: each frame it circle-casts 20 units along the local up axis
 * against the enemy layer, ends the beam at the first hit and deals twice BaseDamageGeneral there
 * every third frame, without timeScale scaling.
 */
using UnityEngine;

public class Ship5SupperLaser : MonoBehaviour
{
    LineRenderer laserRenderer;
    LineRenderer coreLaser;
    Transform transformSpark; 

    Transform m_transform;

    LayerMask WhatToHit;
    int damage;
    void Start()
    {
        laserRenderer = GetComponent<LineRenderer>();
        m_transform = transform;
        // Child 2 carries the core LineRenderer and child 0 the spark; both lines use point 1 as
        // the beam end.
        coreLaser = m_transform.GetChild(2).GetComponent<LineRenderer>();
        WhatToHit = LayerMask.GetMask("enemy");
        transformSpark = m_transform.GetChild(0);
    }

    void OnEnable()
    {
        damage = GeneralData.BaseDamageGeneral*2;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 end = m_transform.TransformPoint(Vector3.up * 20f);
        RaycastHit2D hit = Physics2D.CircleCast(m_transform.position, 0.15f, end - (Vector2)m_transform.position, Vector2.Distance(end,(Vector2)m_transform.position), WhatToHit);
        if (hit.collider != null)
        {
            end = hit.point;
            if (Time.frameCount % 3 == 0)
            {
                hit.transform.GetComponent<HealthManager>().DecreaHealth(damage);
            }
        }
        laserRenderer.SetPosition(1, m_transform.InverseTransformPoint(end));
        coreLaser.SetPosition(1, laserRenderer.GetPosition(1));
        transformSpark.localPosition = laserRenderer.GetPosition(1);
    }
}
