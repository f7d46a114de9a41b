/*
 * Flame bunker that plays fire and spark particles every delayAttack seconds, together with a fire
 * sound that lasts timeActiveGun. Each enable sets the flame length, the interval and the base
 * rotateSpeed by difficulty, and makes the gun child active again. GunBreak counts a kill, removes
 * the gun child from the level's enemy list, stops all coroutines and hides the gun child.
 * StartAttack and StopAttack pass on to the base OnFire and OnStopFire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.App.Enemys;
using VELDANIA.App.Enemys.Base;

namespace VELDANIA.App.Enemys
{
    public class FireBunker : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public ParticleSystem fireParticle;
        [Header("_____Attack Components_____")]
        public ParticleSystem sparksParticle;

        private Transform tr_target;
        private float timeActiveGun;
        private float delayAttack;

        public override void OnEnable()
        {
            base.OnEnable();
            ResetParameter();
            // GunBreak deactivates the gun child, so it is switched back on at every enable.
            GunChild.gameObject.SetActive(true);
        }

        public override void GunBreak(GunChildEnemy _gunchild)
        {
            LevelManager.instance.totalEnemyKilled++;
            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);
            base.StopAllCoroutines();
            GunChild.gameObject.SetActive(false);
        }

        public override IEnumerator ienumAttack()
        {
            // A random 1–2 s start delay means bunkers enabled together do not all flame at the
            // same moment.
            yield return new WaitForSeconds(Random.Range(1f, 2f));
            while (true)
            {
                fireParticle.Play();
                sparksParticle.Play();
                AudioManager.instance.PlaySoundInTime(AudioConfig.fire_effect, timeActiveGun, m_transform.gameObject);
                // The interval is counted from the start of each flame, so the quiet gap is
                // delayAttack − timeActiveGun: 2 s on Normal and 1 s on Crazy.
                yield return new WaitForSeconds(delayAttack);
            }
        }

        void ResetParameter()
        {
            switch (StaticVariable.Choose_difficultly)
            {
                case StaticVariable.DifficultlyType.Normal:
                    timeActiveGun = 2f;
                    delayAttack = 4f;
                    rotateSpeed = 1.5f;
                    break;
                case StaticVariable.DifficultlyType.Hard:
                    timeActiveGun = 2.25f;
                    delayAttack = 3.7f;
                    rotateSpeed = 1.7f;
                    break;
                case StaticVariable.DifficultlyType.Crazy:
                    timeActiveGun = 2.5f;
                    delayAttack = 3.5f;
                    rotateSpeed = 2f;
                    break;
            }

            // Both particle durations are set to timeActiveGun, so the flame and sparks last as
            // long as the fire sound.
            ParticleSystem.MainModule _main = fireParticle.main;
            _main.duration = timeActiveGun;
            _main = sparksParticle.main;
            _main.duration = timeActiveGun;
        }
        public override void StartAttack()
        {
            OnFire();
        }

        public override void StopAttack()
        {
            GunChild.insideScreen = false;
            OnStopFire();
        }
    }
}
