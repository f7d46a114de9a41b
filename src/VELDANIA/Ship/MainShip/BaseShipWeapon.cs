/*
 * Weapon layer of the main ship. Each enable, after the ship base sets itself up, starts normal
 * fire, starts the rank B extra weapon where allowed and recomputes baseDamageShip from the global
 * upgrade level. StartSuper replaces those coroutines with the super coroutine and sets the global
 * super flag. StopSuper and PauseFire clear the flag and hide the effect. Subclasses supply the
 * three firing coroutines.
 */
using CodeStage.AdvancedFPSCounter;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace VELDANIA.Ship.MainShip
{
    public abstract class BaseShipWeapon : BaseMainShip
    {
        public GameObject superEffect;
        public List<GameObject> baseBulletPrefabs;
        public List<Transform> firePoints;
        public List<GameObject> spawnEffects;

        protected float baseFireRate;
        protected Coroutine corouWeaponFire, corouWeaponSuper, corouWeaponAddition;

        public bool testSkillrankB;

        protected override void Awake()
        {
            base.Awake();
            // Overwrites any inspector value, so the forced rank B path in StartFire is off after
            // Awake.
            testSkillrankB = false;
        }

        protected override void Start()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            StartFire();
            UpgradeWeapon(StaticVariable.StatusUpgrade);
        }

        protected override void OnDisable()
        {
            // Stops the fire, extra weapon and super coroutines together.
            StopAllCoroutines();
            StopSuper();
        }

        protected virtual void getAllComponents()
        {
        }

        public virtual void StartFire()
        {
            corouWeaponFire = StartCoroutine(ieWeaponFire());
            if(testSkillrankB == false)
            {
                // The extra weapon runs at rank B or above, or in trial and arena.
                if(StaticVariable.playmode == PlayMode.TRIAL || StaticVariable.playmode == PlayMode.ARENA
                    || (int)currentrankShip >= 1)
                {
                    corouWeaponAddition = StartCoroutine(ieSkillRankB());
                }
            }else{
                corouWeaponAddition = StartCoroutine(ieSkillRankB());
            }
        }

        public virtual void PauseFire()
        {
            StopAllCoroutines();
            StopSuper();
        }

        public virtual void StartSuper()
        {
            StaticVariable.Is_Super = true;
            superEffect.SetActive(true);
            // Stopping first keeps at most one of each running. StopSuper does not restart normal
            // fire.
            if (corouWeaponFire != null) StopCoroutine(corouWeaponFire);
            if (corouWeaponAddition != null) StopCoroutine(corouWeaponAddition);
            if (corouWeaponSuper != null) StopCoroutine(corouWeaponSuper);
            corouWeaponSuper = StartCoroutine(ieWeaponSuper());
        }

        public virtual void StopSuper()
        {
            StaticVariable.Is_Super = false;
            superEffect.SetActive(false);
        }

        public virtual void UpgradeWeapon(int currentUpgrade)
        {
            // Each level adds half the static damage: 1000 becomes 2000 at level 2 and 3500 at
            // level 5. The cast truncates toward zero.
            baseDamageShip = (int) (baseDamageStatic * (1 + (0.5f * StaticVariable.StatusUpgrade)));
        }

        protected virtual void NoUpgrade()
        {
        }

        protected virtual void Upgrade1()
        {
        }

        protected virtual void Upgrade2()
        {
        }

        protected virtual void Upgrade3()
        {
        }

        protected virtual void Upgrade4()
        {
        }

        protected virtual void Upgrade5()
        {
        }

        protected abstract IEnumerator ieWeaponFire();
        protected abstract IEnumerator ieWeaponSuper();
        protected abstract IEnumerator ieSkillRankB();
        void Update()
        {

            // Keyboard controls. Space raises the global upgrade level to at most 5 without
            // recomputing damage. S starts super. E clears only the super flag.
            if (Input.GetKeyDown(KeyCode.Space) && StaticVariable.StatusUpgrade < 5)
            {
                StaticVariable.StatusUpgrade++;
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                StartSuper();
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                StaticVariable.Is_Super = false;
            }
        }
    }
}
