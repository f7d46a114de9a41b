/*
 * Runs the ship's rank A skill in one of two modes chosen in the inspector. Bullet mode spawns 15
 * pairs of pooled bullets, 0.05 s apart, from both sides of the ship at random heights and at
 * mirrored random angles. Laser mode creates one laser child in Awake and shows it for 2.5 s each
 * time the skill is activated. Disabling the component stops any running burst and hides the
 * laser.
 */
using System.Collections;
using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    public class MainShipSkillRankA : MonoBehaviour
    {
        private Transform m_transform;
        public GameObject specialBuleltRankA;
        public GameObject specialLaserRankA;
        private GameObject obj_specialLaserRankA;
        public SkillRankA m_skill_rankA;

        #region Unity Methods
        private void Awake()
        {
            this.m_transform = transform;

            // The laser is only created in laser mode, so in bullet mode obj_specialLaserRankA
            // stays null.
            if (this.m_skill_rankA == SkillRankA.Laser && obj_specialLaserRankA == null)
            {
                this.obj_specialLaserRankA = Instantiate(this.specialLaserRankA, this.m_transform.position, Quaternion.identity);
                // It is parented to the ship so the laser moves with it.
                this.obj_specialLaserRankA.transform.parent = this.m_transform;
                this.obj_specialLaserRankA.SetActive(false);
            }
        }

        private void OnDisable()
        {
            StopSkillLaser();
        }

        #endregion

        private void StopSkillLaser()
        {
            StopAllCoroutines();
            if (m_skill_rankA == SkillRankA.Laser && obj_specialLaserRankA != null)
            {
                this.obj_specialLaserRankA.SetActive(false);
                Debug.Log("stop laser fffffffffff");
            }
        }


        public void ActiveSkill()
        {
            StartCoroutine(OnFireRankA());
        }

        protected IEnumerator OnFireRankA()
        {
            yield return null;
            Debug.Log("active skill rank a");
            switch (this.m_skill_rankA)
            {
                case SkillRankA.Bullet:
                    {
                        BaseMainShip.instance.FindVisibleObjects();
                        YieldInstruction delay = new WaitForSeconds(0.05f);
                        for (int i = 0; i < 15; i++)
                        {
                            // Random.Range with ints excludes the upper bound, so left-side
                            // bullets turn 40 to 69 degrees, and the right side mirrors this with
                            // negative angles.
                            SimplePool.Spawn(specialBuleltRankA, m_transform.position + Vector3.up * Random.Range(0.5f, 1f) + Vector3.left * 0.3f, Quaternion.Euler(0, 0, Random.Range(40, 70)));
                            SimplePool.Spawn(specialBuleltRankA, m_transform.position + Vector3.up * Random.Range(0.5f, 1f) + Vector3.right * 0.3f, Quaternion.Euler(0, 0, Random.Range(-40, -70)));
                            yield return delay;
                        }
                    }
                    break;
                case SkillRankA.Laser:
                    {
                        // A second activation while the laser is on returns at once, so it neither
                        // restarts nor shortens the 2.5 s window.
                        if (obj_specialLaserRankA.activeSelf == true)
                            yield break;
                        this.obj_specialLaserRankA.SetActive(true);
                        yield return new WaitForSeconds(2.5f);
                        this.obj_specialLaserRankA.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
