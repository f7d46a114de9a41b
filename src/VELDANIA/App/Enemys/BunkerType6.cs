/*
 * A turret enemy that fires four bullets in a cross, each randomly offset, from a fire point
 * re-aimed at random before every burst instead of spinning. Burst length and pause depend on the
 * difficulty. StartAttack lights the spark child and calls OnFire. StopAttack clears insideScreen
 * and calls OnStopFire. GunBreak hides the spark, counts the kill, removes the gun from the
 * level's enemy list and stops this component's coroutines.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using VELDANIA.Common.Utils;
using UnityEngine.SceneManagement;

namespace VELDANIA.App.Enemys
{
    public class BunkerType6 : Base.BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Transform FirePoint;

        public GameObject prefab_bullet;
        public AudioSource audioShot;
        private GameObject lightSpark;

        public override void Awake()
        {
            base.Awake();
            lightSpark = TransformUtils.GetGameObjectRecursive(GunChild.transform, "LightSpark");
        }

        public override void OnEnable()
        {
        }

        public override void GunBreak(GunChildEnemy _gunchild)
        {
            lightSpark.SetActive(false);
            LevelManager.instance.totalEnemyKilled++;
            LevelManager.instance.listEnemy.RemoveItem(GunChild.transform);
            StopAllCoroutines();
        }

        public override IEnumerator ienumAttack()
        {
            int fireRate = 6; //số lần bắn mỗi đợt
            float deltaTime = 0.15f; //thời gian giữa 2 lần bắn
            // ran.Next excludes its upper bound, so each shot is offset from -15 to +14 degrees.
            int limitAngle = 15;
            WaitForSeconds delay = new WaitForSeconds(deltaTime);
            WaitForSeconds wait4fire = new WaitForSeconds(2f); //thời gian dừng (hồi) giữa 2 đợt bắn

            System.Random ran = new System.Random();

            // Difficulty 0 or any unlisted value keeps 6 shots and a 2-second pause. Difficulty 1
            // gives 7 shots and 1.75 seconds, and difficulty 2 gives 8 shots and 1.5 seconds.
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    fireRate = 7;
                    wait4fire = new WaitForSeconds(1.75f);
                    break;

                case 2:
                    fireRate = 8;
                    wait4fire = new WaitForSeconds(1.5f);
                    break;
            }

            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                // The four arms are 90 degrees apart, so a random base of 0–89 degrees is enough
                // to reach every orientation.
                FirePoint.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 90));
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot.Play();
                    // The offset is drawn per bullet, so the arms of one shot are not exactly
                    // perpendicular.
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + ran.Next(-limitAngle, limitAngle)));
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 90 + ran.Next(-limitAngle, limitAngle)));
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 180 + ran.Next(-limitAngle, limitAngle)));
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 270 + ran.Next(-limitAngle, limitAngle)));
                    yield return delay;
                }
                yield return wait4fire;
            }
        }

        public override IEnumerator ie_GunRotate()
        {
            // This turret does not spin, so the coroutine ends immediately.
            yield break;
        }

        public override void StartAttack()
        {
            lightSpark.SetActive(true);
            OnFire();
        }

        public override void StopAttack()
        {
            GunChild.insideScreen = false;
            OnStopFire();
        }
    }
}
