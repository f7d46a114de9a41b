/*
 * Casts a beam every frame from the object along its local up axis, cuts it short at the first
 * enemy in the way and damages that enemy every third frame. The end point found this way drives
 * both line renderers and the spark effect.
 */
using VELDANIA.Ship.MainShip;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class Ship5SupperLaser : MonoBehaviour
    {
        LineRenderer laserRenderer;
        LineRenderer coreLaser;
        Transform m_transform;
        LayerMask WhatToHit;
        Transform transformSpark;
        int damage;
        void Start()
        {
            laserRenderer = GetComponent<LineRenderer>();
            m_transform = transform;
            // The core line is expected on child 2 and the spark on child 0.
            coreLaser = m_transform.GetChild(2).GetComponent<LineRenderer>();
            WhatToHit = LayerMask.GetMask("enemy");
            transformSpark = m_transform.GetChild(0);
        }
        private void OnEnable()
        {
            // Damage is fixed at enable time as twice the ship's base damage.
            damage = BaseMainShip.instance.baseDamageShip * 2;
        }
        void Update()
        {
            // Beam end 20 units along local up; TransformPoint applies the object's scale as well.
            Vector2 tempFrom = m_transform.TransformPoint(Vector3.up * 20f);

            //Circle cast along the beam against the enemy layer
            RaycastHit2D hit = Physics2D.CircleCast(m_transform.position, 0.15f, tempFrom - (Vector2)m_transform.position, Vector2.Distance(tempFrom, m_transform.position), WhatToHit);

            //Make the beam stop where it hit
            if (hit.collider != null)
            {
                // The beam ends at the contact point, and only the first enemy hit is damaged.
                tempFrom = hit.point;
                // Damage depends on frame rate: at 60 frames per second this hits 20 times a
                // second.
                if (Time.frameCount % 3 == 0)
                {
                    hit.transform.GetComponent<HealthManager>().DecreaHealth(damage);
                }

            }
            //After that we can modify line renderer
            laserRenderer.SetPosition(1, m_transform.InverseTransformPoint(tempFrom));
            // The core line and the spark follow the same local end point that was just written.
            coreLaser.SetPosition(1, laserRenderer.GetPosition(1));
            transformSpark.localPosition = laserRenderer.GetPosition(1);
        }
    }

}
