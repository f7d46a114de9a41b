/*
 * A turret enemy that fires three bullets 120 degrees apart from a slowly spinning fire point. It
 * shoots in bursts whose length and pause depend on the difficulty. StartAttack lights the spark
 * child and calls OnFire. StopAttack clears the gun's insideScreen flag and calls OnStopFire.
 * GunBreak hides the spark, counts the kill, removes the gun from the level's enemy list and stops
 * this component's coroutines. OnEnable is overridden to do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using VELDANIA.Common.Utils;
using UnityEngine.SceneManagement;

namespace VELDANIA.App.Enemys
{
    public class BunkerType5 : Base.BaseTankerController
    {
        [Header("_____Attack Components_____")]
        public Transform FirePoint;

        public GameObject prefab_bullet;
        public AudioSource audioShot;
        private GameObject lightSpark;

        public override void Awake()
        {
            base.Awake();
            // The spark object is found by name anywhere under GunChild's hierarchy.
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
            int fireRate = 10; //số lần bắn mỗi đợt
            float deltaTime = 0.15f; //thời gian giữa 2 lần bắn
            // These waits are built once and reused on every pass of the loop.
            WaitForSeconds delay = new WaitForSeconds(deltaTime);
            WaitForSeconds wait4fire = new WaitForSeconds(1.2f); //thời gian dừng (hồi) giữa 2 đợt bắn

            // Difficulty 0 or any unlisted value keeps 10 shots and a 1.2-second pause. On
            // difficulty 2, a burst is 14 × 0.15 = 2.1 seconds and 42 bullets, followed by 0.8
            // seconds of rest.
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    fireRate = 12;
                    wait4fire = new WaitForSeconds(1f);
                    break;

                case 2:
                    fireRate = 14;
                    wait4fire = new WaitForSeconds(0.8f);
                    break;
            }

            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                for (int i = 0; i < fireRate; i++)
                {
                    audioShot.Play();
                    // Angles z, z+120 and z+240 divide the circle evenly. Because the fire point
                    // keeps turning, successive shots form a spiral.
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z));
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 120));
                    SimplePool.Spawn(prefab_bullet, FirePoint.position, Quaternion.Euler(0, 0, FirePoint.eulerAngles.z + 240));
                    yield return delay;
                }
                yield return wait4fire;
            }
        }

        public override IEnumerator ie_GunRotate()
        {
            Vector3 vectorSpeed = new Vector3(0, 0, 1f);
            // The start angle is random from 0 to 89, since the integer Range excludes 90. It then
            // turns 1 degree per frame, scaled by timeScale so a pause freezes it.
            FirePoint.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 90));
            while (true)
            {
                FirePoint.Rotate(vectorSpeed * Time.timeScale);
                yield return null;
            }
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
