/*
 * Bunker that fires missile pairs from two fire points: four pairs 0.2 s apart, then a signal
 * sound, then a wait that depends on difficulty. The 0.2 s gap stays the same on every difficulty.
 * StartAttack and StopAttack pass on to the base OnFire and OnStopFire, and a broken gun child
 * counts as a kill and stops all coroutines. Example on Hard: a 1 s lead-in, pairs at 0, 0.2, 0.4
 * and 0.6 s, the signal at 0.8 s, then 2.5 s until the next burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELDANIA.App.Enemys;
using VELDANIA.App.Enemys.Base;

namespace VELDANIA.App.Enemys
{
    public class BunkerType4 : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Transform[] FirePoints;
        public GameObject prefab_missile;
        public AudioSource audioSignal;

        public override void GunBreak(GunChildEnemy _gunchild)
        {
            LevelManager.instance.totalEnemyKilled++;
            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);
            base.StopAllCoroutines();
        }

        public override IEnumerator ienumAttack()
        {
            int fireRate = 4;
            // Only wait4fire changes with difficulty; the default case covers Normal.
            YieldInstruction delayShot = new WaitForSeconds(.2f);
            YieldInstruction wait4fire = new WaitForSeconds(3f);
            switch (StaticVariable.Choose_difficultly)
            {
                case StaticVariable.DifficultlyType.Hard:
                    wait4fire = new WaitForSeconds(2.5f);
                    break;
                case StaticVariable.DifficultlyType.Crazy:
                    wait4fire = new WaitForSeconds(2f);
                    break;
                default:
                    wait4fire = new WaitForSeconds(3f);
                    break;
            }

            yield return new WaitForSeconds(1f);
            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    SimplePool.Spawn(prefab_missile, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(prefab_missile, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                // The signal plays after each burst, just before the pause.
                audioSignal.Play();
                yield return wait4fire;
            }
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
