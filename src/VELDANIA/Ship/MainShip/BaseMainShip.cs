/*
 * Main player ship stats and targeting. Awake derives the rank from the saved upgrade level, picks
 * the matching sprite, loads base damage and max health through getDataXml, then applies a rank S
 * passive bonus. Each enable makes this ship the static instance that bullets and bombs read
 * damage from. It also resets player health and shows or hides the rank A skill.
 * FindVisibleObjects fills visibleTargets with enemies in a forward cone.
 */
using VELDANIA.Constant;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Ship.MainShip
{
    public class BaseMainShip : BaseShip
    {
        /// <summary>
        /// Set on every OnEnable, so it refers to the most recently enabled main ship.
        /// </summary>
        public static BaseMainShip instance;
        /// <summary>
        /// Damage before weapon upgrades; baseDamageShip is derived from it.
        /// </summary>
        protected int baseDamageStatic;
        protected int currentUpgradeShip;

        [HideInInspector] public rankMainShip currentrankShip;
        [HideInInspector] public int maxHealth;
        
        [SerializeField] private MainShipSkillRankA skillRankA;
        [SerializeField] private MainShipSkillRankS skillRankS;
        [SerializeField] SpriteRenderer spriteShip;
        [SerializeField] Sprite[] spriteRank;



        /// <summary>
        /// C=0 to S=3; these values index spriteRank and healthRank and drive the rank comparisons
        /// below.
        /// </summary>
        public enum rankMainShip
        {
            C,
            B,
            A,
            S,
        }

        private int amount;
        private Transform temp_target;
        private float limitX;

        protected Transform m_transform;

        protected LayerMask WhatToHit;
        [HideInInspector] public List<Transform> visibleTargets = new List<Transform>();

        private float viewAngle = 120;
        private float radius = 12f;
        private Collider2D[] listCollider = new Collider2D[100];

        protected override void Awake()
        {
            // The rank must be known before base.Awake runs getDataXml, whose damage formula
            // switches on it.
            getRankShip();
            SetSpriteShip();

            base.Awake();
            // Runs after getDataXml so its bonus adds to the loaded values instead of being
            // overwritten. baseDamageShip keeps the pre-bonus value until something recomputes it
            // from baseDamageStatic.
            CheckActiveSkillRankS();
            
            WhatToHit = LayerMask.GetMask("enemy");
            // The horizontal targeting limit is three quarters of the vertical screen range.
            limitX = GeneralData.ScreenRangeY*0.75f;
            m_transform = transform;
        }

        void SetSpriteShip()
        {
            // spriteRank needs one sprite per rank, four in all.
            spriteShip.sprite = spriteRank[(int)currentrankShip];
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            instance = this;
            // Health resets to full on every enable.
            PlayerClient.instance.setHealth(maxHealth);
            CheckActiveSkillRankA();
         
        }

        void CheckActiveSkillRankA()
        {
            // At level zero the saved level and rank are read again before the check.
            if (currentUpgradeShip == 0)
            {
                getRankShip();
            }
            var timeCountdown = DataXMl.SkillMainShipData.getData().A_Skills[(int) skillRankA.m_skill_rankA]
                .timeCountDown;
            // The skill is available at rank A or S, and in trial and arena modes at any rank.
            if ((int) currentrankShip >= 2 || StaticVariable.playmode == PlayMode.TRIAL
                                   || StaticVariable.playmode == PlayMode.ARENA) 
            {
                UIManager.instance.ActiveSkillMainShipRankA((int) skillRankA.m_skill_rankA,
                    timeCountdown);
            }
            else
            {
                UIManager.instance.DisableSkillMainShipRankA();
            }
        }

        void CheckActiveSkillRankS()
        {
            // No rank S bonus in trial and arena.
            if (StaticVariable.playmode == PlayMode.TRIAL || StaticVariable.playmode == PlayMode.ARENA) return;
            if ((int) currentrankShip >= 3)
            {
                switch (skillRankS.type)
                {
                    case MainShipSkillRankS.skillType.increaseDamage:
                        // Two of the four skill types change stats here; the other two cases do
                        // nothing in this method.
                        baseDamageStatic += Mathf.RoundToInt(DataXMl
                            .SkillMainShipData.getData().S_Skills[(int) skillRankS.type].increaseDamage);
                        break;
                    case MainShipSkillRankS.skillType.increaseHealth:
                        maxHealth += Mathf.RoundToInt(DataXMl.SkillMainShipData.getData()
                            .S_Skills[(int) skillRankS.type].increaseHealth);
                        break;
                    case MainShipSkillRankS.skillType.increaseDamageAndHealth:
                        break;
                    case MainShipSkillRankS.skillType.decreaseTimeAbilities:
                        break;
                }
              
            }
        }

        public void UseSkillRankA()
        {
            skillRankA.ActiveSkill();
        }

        protected override void getDataXml()
        {
            var xml = DataXMl.XMLManager.GetInstance().LoadDataMainShip(index);
            // Saved upgrade level; 0 when the key is unset.
            currentUpgradeShip = PlayerPrefs.GetInt("StatusUpgradeMainShip" + index);

            int damageUpgradetoB = 0;
            // Damage at the B threshold. Ships 0–4 read upgrade 40 from their data, ships 5–9 use
            // fixed values 50 apart from 4100 to 4300, and any other index keeps 0.
            if (index < 5)
            {
                damageUpgradetoB = xml.upgrades[40].Damage;
            }
            else
            {
                switch (index)
                {
                    case 5:
                        damageUpgradetoB = 4100;

                        break;
                    case 6:
                        damageUpgradetoB = 4150;
                        break;
                    case 7:
                        damageUpgradetoB = 4200;
                        break;
                    case 8:
                        damageUpgradetoB = 4250;
                        break;
                    case 9:
                        damageUpgradetoB = 4300;
                        break;

                }
            }

            // Each band continues from the previous one. With threshold damage D: level 50 (B)
            // gives D + 200, level 60 gives D + 400, level 61 (A) gives D + 410, level 80 gives D
            // + 600, and level 90 (S) gives D + 650.
            switch (currentrankShip)
            {
                case rankMainShip.C:
                    baseDamageStatic = xml.upgrades[currentUpgradeShip].Damage;
                    break;
                case rankMainShip.B:
                    baseDamageStatic = damageUpgradetoB +
                                       (currentUpgradeShip - 40) * 20;
                    break;
                case rankMainShip.A:
                    baseDamageStatic = damageUpgradetoB +
                                       400 + (currentUpgradeShip - 60) * 10;
                    break;
                case rankMainShip.S:
                    baseDamageStatic = damageUpgradetoB +
                                       400 + 200 + (currentUpgradeShip - 80) * 5;
                    break;
            }

            // Onboarding and arena override the rank formula.
            if (StaticVariable.playmode == PlayMode.ONBOARDING)
            {
                baseDamageStatic = xml.upgrades[1].Damage;
            }

            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                baseDamageStatic = damageUpgradetoB;
            }

            baseDamageShip = baseDamageStatic;
            // Health comes from the rank's entry, then doubles when double health is in use: 500 →
            // 1000.
            maxHealth = xml.healthRank[(int) currentrankShip];

            if (StaticVariable.bUsedDoubleHealth == true)
            {
                maxHealth *= 2;
            }
        }

        void getRankShip()
        {
            currentUpgradeShip = PlayerPrefs.GetInt("StatusUpgradeMainShip" + index);
            // Level bands: 0–40 C, 41–60 B, 61–80 A, above 80 S.
            if (currentUpgradeShip <= 40)
                currentrankShip = rankMainShip.C;
            else if (currentUpgradeShip <= 60)
                currentrankShip = rankMainShip.B;
            else if (currentUpgradeShip <= 80)
                currentrankShip = rankMainShip.A;
            else
                currentrankShip = rankMainShip.S;
        }

        public virtual void FindVisibleObjects()
        {
            // The list is rebuilt from scratch on each call.
            visibleTargets.Clear();
            // Only colliders on the enemy layer within 12 units are found, at most 100.
            amount = Physics2D.OverlapCircleNonAlloc(m_transform.position, radius, listCollider, WhatToHit);
            if (amount > 0)
            {
                for (int i = 0; i < amount; i++)
                {
                    temp_target = listCollider[i].transform;
                    // Targets must be below the top of the screen range and within limitX
                    // horizontally.
                    if (temp_target.position.y < GeneralData.ScreenRangeY && Mathf.Abs(temp_target.position.x) < limitX)
                    {
                        // check angles between transform.up and direction to target
                        Vector3 dirToTarget = (temp_target.position - m_transform.position).normalized;
                        // viewAngle 120 allows 60° either side of the ship's up direction.
                        if (Vector3.Angle(m_transform.up, dirToTarget) < viewAngle / 2)
                        {
                            visibleTargets.Add(temp_target);
                        }
                    }
                    else
                    {
                        if (visibleTargets.Contains(temp_target))
                        {
                            visibleTargets.Remove(temp_target);
                        }
                    }
                }
            }
        }
    }
}
