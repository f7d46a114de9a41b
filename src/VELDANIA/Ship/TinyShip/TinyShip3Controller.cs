/*
 * Drives a set of TinyShip3 laser turrets. After StaticVariable.delayReady it loops forever: it
 * rescans for enemies and, when any are visible, turns every turret's laser on for 1.5 seconds,
 * then off, then pauses 0.65 seconds. Targets come from an enemy-layer circle of radius 10,
 * filtered to the play area and to a 120-degree cone ahead. Turrets read visibleTargets directly
 * and can trigger a rescan themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.TinyShip
{
    public class TinyShip3Controller : BaseTinyShip
    {
        public TinyShip3[] childs;

        LayerMask targetMask;


        int amount;
        private Transform m_target;


        private float limitX;

        private float viewAngle = 120f;
        private float radius = 10f;
        private Collider2D[] listCollider = new Collider2D[100];

        [HideInInspector]
        public List<Transform> visibleTargets = new List<Transform>();

        protected override void Awake()
        {
            base.Awake();

            // This is 5 times the aspect ratio, about 8.9 at 16:9, and serves as the bound on
            // target x.
            limitX = 5f * Camera.main.aspect;
           targetMask = LayerMask.GetMask("enemy");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(threadFire());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
        }

        private IEnumerator threadFire()
        {
            WaitForSeconds delayShoot = new WaitForSeconds(1.5f);
            WaitForSeconds wait4fire = new WaitForSeconds(0.65f);
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                // Clearing before each scan stops targets from an earlier pass from lingering.
                visibleTargets.Clear();
                FindVisibleObjects();
                
                if (visibleTargets.Count > 0)
                {

                    for (int i = 0; i < childs.Length; i++)
                    {
                        childs[i].EnableLaser();
                    }
                    yield return delayShoot;

                    for (int i = 0; i < childs.Length; i++)
                    {
                        childs[i].StopLaser();
                    }
                }

                yield return wait4fire;
            }
        }

        public void StopFire()
        {
            // Halting the loop first keeps it from turning the turrets back on after they are
            // stopped.
            StopAllCoroutines();

            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].StopLaser();
            }
        }

        public void FindVisibleObjects()
        {
            // The buffer reports at most 100 colliders.
            amount = Physics2D.OverlapCircleNonAlloc(transform.position, radius, listCollider, targetMask);
            if (amount > 0)
            {
                for (int i = 0; i < amount; i++)
                {
                    m_target = listCollider[i].transform;
                    // Only targets below y 5 and within plus or minus limitX in x qualify; targets
                    // outside that area are removed if an earlier scan added them.
                    if (m_target.position.y < 5f)
                    {
                        if (Abs(m_target.position.x) < limitX)
                        {
                            Vector3 dirToTarget = (m_target.position - transform.position).normalized;
                            // Half of viewAngle on each side of up makes a 120-degree cone, so a
                            // target 70 degrees off up is skipped.
                            if (Vector3.Angle(transform.up, dirToTarget) < viewAngle / 2)
                            {
                                visibleTargets.Add(m_target);
                            }
                        }
                        else if (visibleTargets.Contains(m_target))
                        {
                            visibleTargets.Remove(m_target);
                        }
                    }
                    else if (visibleTargets.Contains(m_target))
                    {
                        visibleTargets.Remove(m_target);
                    }
                }
            }
        }

        private float Abs(float value)
        {
            return value >= 0 ? value : -value;
        }

    }
}
