using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    /// <summary>
    /// One beam of main ship 5's laser gun, a child of WeaponMainShip5.containLasers. While it is
    /// on, the beam reaches up to 20 units along its local up axis, stops at the first enemy in its
    /// way and damages it with the weapon's per-hit damage.
    /// </summary>
    public class RayLaserController : MonoBehaviour
    {
        LineRenderer laserRenderer;
        Transform m_transform;
        LayerMask WhatToHit;

        void Awake()
        {
            laserRenderer = GetComponent<LineRenderer>();
            m_transform = transform;
            WhatToHit = LayerMask.GetMask("enemy");
        }

        void Update()
        {
            Vector2 tempFrom = m_transform.TransformPoint(Vector3.up * 20f);

            RaycastHit2D hit = Physics2D.Raycast(m_transform.position, tempFrom - (Vector2)m_transform.position, Vector2.Distance(tempFrom, m_transform.position), WhatToHit);
            if (hit.collider != null)
            {
                tempFrom = hit.point;
                // As with the super laser, damage lands on every third frame.
                if (Time.frameCount % 3 == 0)
                {
                    hit.transform.GetComponent<HealthManager>().DecreaHealth(BaseMainShip.instance.damage1Bullet);
                }
            }
            laserRenderer.SetPosition(1, m_transform.InverseTransformPoint(tempFrom));
        }
    }
}
