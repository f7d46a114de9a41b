/*
 * Tank whose turret fires bursts of three paired bullets, one from each of FirePoints[0] and
 * FirePoints[1], with a signal sound per pair. Difficulties 1 and 2 shorten the gaps. Any other
 * value keeps 1 s between pairs and 3 s between bursts.
 */
using VELDANIA.App.Enemys.Base;
using System.Collections;
using UnityEngine;

namespace VELDANIA.App.Enemys
{
    public class Tank1Controller : BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Transform[] FirePoints; // create an array contain 2 FirePoint of the parent  gunchild

        public GameObject objPrefabBullet;

        public AudioSource audioSignal;

        /// <summary>
        /// Every class maybe have different ienumAttack 
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ienumAttack()
        {
            YieldInstruction wait4fire = new WaitForSeconds(3f), delayShot = new WaitForSeconds(1);

            // The delayShot wait also follows the last pair. A burst cycle therefore takes 3 × 1 +
            // 3 = 6 s at difficulty 0 and 3 × 0.7 + 2.5 = 4.6 s at difficulty 2.
            int fireRate = 3;
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    wait4fire = new WaitForSeconds(2.75f);
                    delayShot = new WaitForSeconds(0.85f);
                    break;
                case 2:
                    wait4fire = new WaitForSeconds(2.5f);
                    delayShot = new WaitForSeconds(0.7f);
                    break;
            }

            // Half-second pause after OnFire before the first burst.
            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    SimplePool.Spawn(objPrefabBullet, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(objPrefabBullet, FirePoints[1].position, FirePoints[1].rotation);
                    audioSignal.Play();
                    yield return delayShot;
                }
                yield return wait4fire;
            }
        }
    }
}
