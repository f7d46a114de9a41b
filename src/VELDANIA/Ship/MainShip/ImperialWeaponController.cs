/*
 * Drives one ship's gun with timed coroutines. After a start delay, a loop fires a fan volley
 * every 0.15 s, and the width of the fan follows the global upgrade level; the loop spawns nothing
 * while the global super flag is set. Super mode fires a denser fan and, alongside it, a coroutine
 * of wide special-bullet rows; once the flag clears it calls StopSuper and then StartFire. A
 * separate coroutine fires smaller special rows forever. All bullets come from SimplePool, and
 * UpgradeWeapon sets damage1Bullet lower as the volley gets more bullets.
 */
using UnityEngine;
using System.Collections;

namespace VELDANIA.Ship.MainShip
{
    public class ImperialWeaponController : BaseShipWeapon
    {
        private Vector3 firepointPosSpecial;
        /// <summary>
        /// Because this is static, every instance shares it. The special-bullet coroutines
        /// overwrite it just before each spawn, stepping down by 0.08 per row outward, so its value
        /// at spawn time differs by row. It starts at 1.16, the value ieSkillRankB uses for its
        /// centre row.
        /// </summary>
        public static float delayForce = 1.16f;

        /// <summary>
        /// The fire point position is captured once at the start of a volley or super cycle. Later
        /// pairs are offset from this stored point, so the fan stays anchored where it began even
        /// if the ship moves during it.
        /// </summary>
        private Vector3 firepointPosNormal;
        public AudioSource[] audioShot;
        /// <summary>
        /// This is the gap between successive pairs within a volley, and one instance is reused by
        /// every volley coroutine.
        /// </summary>
        private YieldInstruction baseDelayShot = new WaitForSeconds(0.01f);

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Each divisor matches the number of bullets Shoot fires at that level (3, 5, 7 or 9), so
        /// one full volley adds up to baseDamageShip. For example, a base of 315 gives 105 per
        /// bullet at level 0 and 35 at level 5. A level outside 0 to 5 keeps the previous
        /// damage1Bullet.
        /// </summary>
        public override void UpgradeWeapon(int currentUpgrade)
        {
            base.UpgradeWeapon(currentUpgrade);
            switch (currentUpgrade)
            {
                case 0:// no upgrade
                    this.damage1Bullet = this.baseDamageShip / 3;
                    break;
                case 1:// upgrade lv1
                    this.damage1Bullet = this.baseDamageShip / 5;
                    break;
                case 2://upgrade lv2
                    this.damage1Bullet = this.baseDamageShip / 5;
                    break;
                case 3:// upgrade lv3
                    this.damage1Bullet = this.baseDamageShip / 7;
                    break;
                case 4://upgrade lv4
                    this.damage1Bullet = this.baseDamageShip / 7;
                    break;
                case 5://upgrade lv5
                    this.damage1Bullet = this.baseDamageShip / 9;

                    break;
                default:
                    break;
            }
        }

        protected override IEnumerator ieWeaponFire()
        {
            YieldInstruction delay = new WaitForSeconds(0.15f);
            // The first shot waits for the shared ready delay before the loop starts.
            yield return new WaitForSeconds(StaticVariable.delayReady);
            while (true)
            {
                // While super is active, this branch only re-checks the flag every frame and
                // spawns nothing.
                if (!StaticVariable.Is_Super)
                {
                    Shoot(StaticVariable.StatusUpgrade);
                    // Shoot only starts a volley coroutine and returns at once, so this wait sets
                    // the start-to-start interval no matter how long the volley's own pairs take.
                    yield return delay;
                }
                else
                    yield return null;
            }
        }

        private void Shoot(int currentUpgrade)
        {
            // The pitch is randomized between 0.3 and 0.5 on every shot so repeated fire doesn't
            // sound identical.
            audioShot[0].pitch = Random.Range(0.3f, 0.5f);
            audioShot[0].Play();
            // Levels 1 and 2 share one pattern, and so do levels 3 and 4. A level outside 0 to 5
            // still plays the sound but spawns nothing.
            switch (currentUpgrade)
            {
                case 0:// no upgrade
                    NoUpgrade();
                    break;
                case 1:// upgrade lv1
                    Upgrade1();
                    break;
                case 2://upgrade lv2
                    Upgrade2();
                    break;
                case 3:// upgrade lv3
                    Upgrade3();
                    break;
                case 4://upgrade lv4
                    Upgrade4();
                    break;
                case 5://upgrade lv5
                    Upgrade5();
                    break;
            }

        }


        /// <summary>
        /// Each cycle spawns an 11-bullet fan: one straight shot, then five mirrored pairs. Each
        /// pair sits 0.03 units further out and is turned 2° further, up to ±0.15 units and ±10°.
        /// Pairs are 0.01 s apart, with 0.03 s before the next cycle, while the special-row
        /// coroutine runs alongside on the same flag.
        /// </summary>
        protected override IEnumerator ieWeaponSuper()
        {
            YieldInstruction delay = new WaitForSeconds(0.03f);
            StartCoroutine(ieWeaponSupperAddition());

            while (StaticVariable.Is_Super)
            {
                this.audioShot[0].pitch = Random.Range(0.3f, 0.5f);
                audioShot[0].Play();
                this.firepointPosNormal = firePoints[0].position;
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal, transform.rotation);
                yield return this.baseDelayShot;

                // Subtracting Vector3.left moves the bullet right, so the bullet turned to z − 2°
                // sits on the right and the one turned to z + 2° on the left. The offsets use
                // world axes, not the ship's rotation.
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 2.0f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 2.0f));
                yield return this.baseDelayShot;

                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 4.0f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 4.0f));
                yield return this.baseDelayShot;

                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 6.0f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 6.0f));
                yield return this.baseDelayShot;

                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.12f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 8.0f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.12f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 8.0f));
                yield return this.baseDelayShot;

                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.15f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 10.0f));
                SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.15f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 10.0f));
                yield return delay;
            }
            // Only clearing Is_Super ends this loop, and after that StopSuper and StartFire run in
            // this order.
            StopSuper();
            StartFire();
        }

        /// <summary>
        /// Each cycle fires a widening formation of nine special bullets. It starts with a centre
        /// shot 1.2 units ahead along the ship's up axis, then adds pairs at ±0.35, ±0.7, ±1.05 and
        /// ±1.4 world units, with 0.08 s between rows and a 0.5 s rest afterwards. delayForce drops
        /// through 1.32, 1.24, 1.16, 1.08 and 1.00 from the centre outward. Is_Super is checked
        /// only at the top of the loop, so a cycle already under way finishes after super ends.
        /// </summary>
        private IEnumerator ieWeaponSupperAddition()
        {
            YieldInstruction delay = new WaitForSeconds(0.5f);
            YieldInstruction delay2 = new WaitForSeconds(0.08f);
            while (StaticVariable.Is_Super)
            {
                // The origin is recomputed every cycle so the rows follow the ship, while the
                // sideways offsets stay on world left and right.
                this.firepointPosSpecial = this.transform.position + this.transform.up * 1.2f;
                delayForce = 1.32f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial, this.transform.rotation);
                yield return delay2;

                delayForce = 1.24f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 0.35f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 0.35f, transform.rotation);
                yield return delay2;

                delayForce = 1.16f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 0.7f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 0.7f, transform.rotation);
                yield return delay2;

                delayForce = 1.08f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 1.05f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 1.05f, transform.rotation);
                yield return delay2;

                delayForce = 1.00f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 1.4f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 1.4f, transform.rotation);
                // The second sound is queued to start 1 s later instead of immediately.
                this.audioShot[1].PlayDelayed(1.0f);
                yield return delay;


            }
        }

        /// <summary>
        /// Each level method starts a separate volley coroutine instead of spawning directly, so
        /// the pairs come out 0.01 s apart without blocking the fire loop.
        /// </summary>
        protected override void NoUpgrade()
        {
            StartCoroutine(ieNoUpgrade());
        }

        protected override void Upgrade1()
        {
            StartCoroutine(ieUpgrade1_2());
        }

        protected override void Upgrade2()
        {
            StartCoroutine(ieUpgrade1_2());
        }

        protected override void Upgrade3()
        {
            StartCoroutine(ieUpgrade3_4());
        }

        protected override void Upgrade4()
        {
            StartCoroutine(ieUpgrade3_4());
        }

        protected override void Upgrade5()
        {
            StartCoroutine(ieUpgrade5());
        }


        /// <summary>
        /// Fires three bullets: one straight, then one pair at ±0.03 units and ±1.5°.
        /// </summary>
        protected IEnumerator ieNoUpgrade()
        {
            this.firepointPosNormal = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal, transform.rotation);
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 1.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 1.5f));

        }
        /// <summary>
        /// Fires five bullets, with each pair 0.03 units further out and 1.5° wider than the last,
        /// up to ±0.06 units and ±3°.
        /// </summary>
        protected IEnumerator ieUpgrade1_2()
        {

            this.firepointPosNormal = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal, transform.rotation);
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 1.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 1.5f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 3f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 3f));
        }

        /// <summary>
        /// Fires seven bullets, extending the same step pattern to ±0.09 units and ±4.5°.
        /// </summary>
        protected IEnumerator ieUpgrade3_4()
        {

            this.firepointPosNormal = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal, transform.rotation);
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 1.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 1.5f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 3f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 3f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 4.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 4.5f));
        }

        /// <summary>
        /// Fires nine bullets, extending the pattern to ±0.12 units and ±6°.
        /// </summary>
        protected IEnumerator ieUpgrade5()
        {

            this.firepointPosNormal = firePoints[0].position;
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal, transform.rotation);
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 1.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.03f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 1.5f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 3f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.06f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 3f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 4.5f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.09f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 4.5f));
            yield return this.baseDelayShot;

            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal - Vector3.left * 0.12f, Quaternion.Euler(0, 0, transform.eulerAngles.z - 6f));
            SimplePool.Spawn(baseBulletPrefabs[0], firepointPosNormal + Vector3.left * 0.12f, Quaternion.Euler(0, 0, transform.eulerAngles.z + 6f));
        }

        /// <summary>
        /// First waits 1.5 times the ready delay. After that it repeats without end a five-bullet
        /// set: a centre shot plus pairs at ±0.35 and ±0.7 world units, all from a point 1.2 units
        /// ahead. The rows use delayForce 1.16, 1.08 and 1.0, come 0.08 s apart, and cycles are
        /// 1.25 s apart. Unlike the super version it has no exit condition, so it runs until the
        /// coroutine is stopped or the object is disabled.
        /// </summary>
        protected override IEnumerator ieSkillRankB()
        {
            YieldInstruction delay = new WaitForSeconds(1.25f);
            YieldInstruction delay2 = new WaitForSeconds(0.08f);

            yield return new WaitForSeconds(StaticVariable.delayReady * 1.5f);
            while (true)
            {
                this.firepointPosSpecial = this.transform.position + this.transform.up * 1.2f;

                delayForce = 1.16f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial, this.transform.rotation);
                yield return delay2;

                delayForce = 1.08f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 0.35f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 0.35f, transform.rotation);
                yield return delay2;

                delayForce = 1f;
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.left * 0.7f, transform.rotation);
                SimplePool.Spawn(baseBulletPrefabs[1], firepointPosSpecial + Vector3.right * 0.7f, transform.rotation);
                this.audioShot[1].PlayDelayed(1.0f);
                yield return delay;
            }
        }
    }
}
