using VELDANIA.App.Enemys.Base;
using System.Collections;
using UnityEngine;

namespace VELDANIA.App.Enemys
{

    public class Robot_4_Controller : BaseRobotController
    {
        private int hashIdle;
        public ParticleSystem MuzzleFlash;

        private bool isRotate;

        public override void Awake()
        {
            base.Awake();
            // Registered before hashIdle is set, but it only runs once a move finishes, and by
            // then the hash has been assigned.
            m_enemy.delegateMoveDone += () =>
            {
                m_animator.speed = 1;
                m_animator.Play(hashIdle);
            };

            hashIdle = Animator.StringToHash("Robot_4_Idle");
        }

        public override void OnEnable()
        {
            // Starts at 1 because StartAttack adds one per gun child, so the count becomes
            // children plus one.
            totalgun = 1;
            if (m_target == null)
                m_target = PlayerClient.instance.transform;

            m_animator.enabled = true;
            m_animator.Play(hashIdle);

            coroutineRotateGuns = StartCoroutine(ie_GunRotate());

            //khoi tao vung nho cho mang coroutineAttack voi so luong nong dung luong nong song song
            coroutineAttacks = new Coroutine[gunChilds.Count];
        }

        /// <summary>
        /// gan su kien cho tung nong dung luong nong cua loai boss nay
        /// </summary>
        public override void Start()
        {
            for (int i = 0; i < gunChilds.Count; i++)
            {
                gunChilds[i].delegateGunBreak += GunBreak;
            }

            finalState.delegateGunBreak += GunBreak;
        }

        /// <summary>
        /// Cac nong dung luong nong cua boss xoay
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ie_GunRotate()
        {
            isRotate = true;
            while (true)
            {
                if (isRotate)
                {
                    // The vector runs from the target to the gun, so after subtracting 90 degrees
                    // the gun's local down axis faces the target; bullets travel along -up.
                    Vector3 dir = containGun.position - m_target.position;//diem xuat phat cua bullet
                    dir.Normalize();// chuan hoa huong bay

                    //Calc for angle between.Dir with up (0,1,0)

                    tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);

                    // Lerp by rotateSpeed * deltaTime eases toward the aim each frame; for
                    // example, with rotateSpeed 2 at 60 fps the gun closes about 3% of the
                    // remaining angle per frame.
                    containGun.rotation = Quaternion.Lerp(containGun.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Cac nong dung luong nong cua boss ban dan
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override IEnumerator ienumAttack(int index)
        {
            int fireRate = 20;
            YieldInstruction wait4fire = new WaitForSeconds(1.2f);
            YieldInstruction delayShot = new WaitForSeconds(0.01f);
            YieldInstruction waitMuzzle = new WaitForSeconds(0.3f);

            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                //KHOA LAI IE_GUNROTATE XOAY NONG DUNG LUONG NONG
                // de lai minh chuan bi ban dan
                isRotate = false;

                MuzzleFlash.Play();
                yield return waitMuzzle;
                audioShot.Play();
                // Each volley is 20 pairs from both fire points, each pair 0.01 s apart, then 1.2
                // s of rotation before the next muzzle flash.
                for (int i = 0; i < fireRate; i++)
                {
                    SimplePool.Spawn(objPrefabBullet, FirePoints[0].position, FirePoints[0].rotation);
                    SimplePool.Spawn(objPrefabBullet, FirePoints[1].position, FirePoints[1].rotation);
                    yield return delayShot;
                }
                // chuan bi ban xong lai xoay noong dung luong nong mo ra thoi thoi
                isRotate = true;

                yield return wait4fire;
            }
        }

        /// <summary>
        /// Hàm đếm số vũ khí còn tồn tại của quái, sẽ phụ thuộc vào cấu trúc 
        /// quái mới có thể chỉnh sửa đúng nhất  
        /// </summary>
        public override void countGunBreak()
        {
            totalgun--;
            // When only one is left, the final state is opened: rotation stops and its collider
            // becomes a target.
            if (totalgun == 1)
            { 
                StopCoroutine(coroutineRotateGuns);

                m_animator.enabled = false;

                finalState.insideScreen = true;
                LevelManager.instance.listEnemy.Add(finalState.transform);
                finalStateCollider.enabled = true;
            }

            // The boss counts as killed only when every gun, the final state included, has broken.
            if (totalgun <= 0)
            {
                LevelManager.instance.totalEnemyKilled += 1;
            }
        }

        /// <summary>
        /// bat dau tan cong boss: goi cac hàm
        /// StartAttack luôn làm đầu tiên vì hàm này sẽ xóa nó từ danh sách quái và tắt finalstate
        /// finalstate là vũ khí cuối cùng của boss
        /// </summary>
        public override void StartAttack()
        {
            //khi bat dau StartAttack thi se remove vi khi final state mo ra se AdditionItem
            LevelManager.instance.listEnemy.RemoveItem(m_enemy.transform);
            finalStateCollider.enabled = false;

            for (int i = 0; i < gunChilds.Count; i++)
            {
                totalgun++;
                coroutineAttacks[i] = StartCoroutine(ienumAttack(i));

                gunChilds[i].insideScreen = true;
                LevelManager.instance.listEnemy.AdditionItem(gunChilds[i].transform);
            }
        }

        /// <summary>
        /// Ngung tan cong: 3 buoc
        /// 1: StopCoroutine(coroutineRotateGuns);  hien thuc ket thuc hieu ung xoay(se thu het vo khi nay)
        /// 2: goi ham Stopcoroutine tung nong dung luong nong, hien thuc tat het nong dung luong nong
        /// 3: goi ham delayDestroy() de don dep sau boss
        /// </summary>
        public override void StopAttack()
        {
            StopCoroutine(coroutineRotateGuns);

            for (int i = 0; i < gunChilds.Count; i++)
            {
                // This assumes StartAttack ran, since the handles are filled only there.
                StopCoroutine(coroutineAttacks[i]);

                gunChilds[i].insideScreen = false;
                LevelManager.instance.listEnemy.RemoveItem(gunChilds[i].transform);
            }

            StartCoroutine(delayDestroy());
        }

        public override void setMoveType() { }
    }
}
