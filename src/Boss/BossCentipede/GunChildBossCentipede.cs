/*
 * Runs one breakable gun on the segmented boss. It holds its own health, takes damage only while
 * overlapping the screen-area trigger layer, and fires bullets or a timed laser when the boss's
 * attack coroutines ask. Health arrives through setHealthgun as a fraction of the boss's base
 * health. When health first drops to zero, the gun marks itself broken and invokes its break
 * delegate, which runs its own Breakgun cleanup along with the boss's stage counting. Once broken,
 * the gun ignores fire requests and its collider is off.
 */
using System.Collections;
using UnityEngine;

namespace Boss.BossCentipede
{    
    public class GunChildBossCentipede : HealthManager
    {
        /// <summary>
        /// Fill transform of the health bar, scaled on x by the remaining health. It is assigned in
        /// setHealthgun, so damage must not arrive before that call.
        /// </summary>
        private Transform healthBar_tranform;
        /// <summary>
        /// Full health, kept to compute the bar ratio.
        /// </summary>
        private float StartHealth;
        int damageTrigger = 500;

        public GameObject effectBreakGun;
        public Transform explosionPoint;

        public delegate void DelegateGunBreak(GunChildBossCentipede _gunchildBoss);

        public DelegateGunBreak delegateGunBreak;

        /// <summary>
        /// Fraction of the boss's base health given to this gun, for example 0.05.
        /// </summary>
        public float percentBaseHealth;

        /// <summary>
        /// True while overlapping the screen-area trigger; damage is ignored while it is false.
        /// </summary>
        private bool isInScreen = false;

        /// <summary>
        /// Set once, when health first reaches zero; it blocks repeated breaks and all later fire
        /// requests.
        /// </summary>
        [HideInInspector]
        public bool isBreak = false;
        /// <summary>
        /// Layer checked in both trigger callbacks to detect entering and leaving the screen area.
        /// </summary>
        int layerColliderScreen = 17;

        #region GUN ATTACK
            public Transform firePoint;
            public ParticleSystem effectSpawn;
            /// <summary>
            /// Animator states played in sequence by coroutineLaserActive.
            /// </summary>
            private const string state_laser_warning = "LaserWarning";
            private const string state_laser_endactive = "LaserEndActive";
            private const string state_laser_active = "LaserActive";

            private const string state_default = "default";
            public Animator laserGunAnimator;
            public AudioSource soundLaser;

        #endregion
        /// <summary>
        /// The gun's own cleanup is added to the break delegate, so every break invocation also
        /// runs Breakgun.
        /// </summary>
        private void Awake()
        {
            delegateGunBreak += Breakgun;
        }


        private void Start()
        {
            
        }

        /// <summary>
        /// Holds the health bar at zero world rotation so it stays level while the segment turns
        /// along its path.
        /// </summary>
        void Update()
        {
            if (!HideHealthBar)
            {
                healthbar.rotation=Quaternion.Euler(0,0,0);
            }
        }

        #region HEALTH METHOD

        /// <summary>
        /// Damage applies only while the gun is on screen. The bar shows health / StartHealth, so
        /// 250 of 500 gives a scale of 0.5.
        /// </summary>
        public override void DecreaHealth(int damageBullet)
        {
            if (!isInScreen)
            {
                return;
            }
            health -= damageBullet;
            if (!HideHealthBar)
            {
                healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);
            }
            if (health <= 0 && !isBreak)
            {
                isBreak = true;
                if (!HideHealthBar)
                {
                    healthbar.gameObject.SetActive(false);
                }
                // Runs Breakgun and every other subscriber, including the boss's stage counting.
                delegateGunBreak(this);
            }

            // A bar hidden on a gun that is still alive is shown again on its next hit.
            if (!HideHealthBar && !healthbar.gameObject.activeSelf && !isBreak)
            {
                healthbar.gameObject.SetActive(true);
            }
        }
        #endregion
        #region GUN METHOD

        public void SpawnBulletGunBody(GameObject bulletPrefab)
        {
            if (isBreak) return;
            // The bullet comes from the pool at firePoint's position and rotation.
            SimplePool.Spawn(bulletPrefab,firePoint.position,firePoint.rotation);
            if (effectSpawn != null)
            {
                effectSpawn.Play();
            }
            
        }
        
        public void laserGunActive(float timeWarning,float timeActive)
        {
            if (isBreak) return;
            
            StartCoroutine(coroutineLaserActive(timeWarning, timeActive));
        }

        /// <summary>
        /// Runs three phases: warning, active and end. The animator speed is set to 1 over each
        /// phase's length, so timeWarning 0.5 gives speed 2. The end state runs for 0.5 seconds at
        /// the active phase's speed before the laser object is hidden.
        /// </summary>
        IEnumerator coroutineLaserActive(float timeWarning,float timeActive)
        {
            laserGunAnimator.gameObject.SetActive(true);
            laserGunAnimator.speed = 1/ timeWarning;
            laserGunAnimator.Play(state_laser_warning,0,0f);
            yield return new WaitForSeconds(timeWarning);
            // The laser sound starts when the active phase begins.
            soundLaser.Play();
            laserGunAnimator.speed = 1/timeActive;
            laserGunAnimator.Play(state_laser_active,0,0f);
            yield return new WaitForSeconds(timeActive);
            laserGunAnimator.Play(state_laser_endactive,0,0f);
            yield return new WaitForSeconds(0.5f);
            laserGunAnimator.gameObject.SetActive(false);
        }
        #endregion

        

        /// <summary>
        /// Break cleanup: shows the break effect, hides the laser and drops the gun from the
        /// level's enemy list. It also disables the collider, so the gun takes no more hits or
        /// contact triggers, then spawns a big explosion.
        /// </summary>
        void Breakgun(GunChildBossCentipede _gunchildBoss)
        {
            if (effectBreakGun != null)
            {
                effectBreakGun.SetActive(true);
            }
            
            if (laserGunAnimator != null)
            {
                laserGunAnimator.gameObject.SetActive(false);
            }
            LevelManager.instance.listEnemy.Remove(transform);
            GetComponent<Collider2D>().enabled = false;
            GeneralData.instance.SpawnExplosion("Explosion_Big", explosionPoint.position);
        }
        
        /// <summary>
        /// Called by the boss through its health delegate; percentBaseHealth 0.05 with base 10000
        /// sets both health and StartHealth to 500. The bar fill is taken as the first child of
        /// healthbar's first child.
        /// </summary>
        public void setHealthgun(int baseHealth)
        {
            healthBar_tranform = healthbar.GetChild(0).GetChild(0);
            StartHealth = health = Mathf.RoundToInt(percentBaseHealth * baseHealth);
        }

        #region CENTIPEDE PHYSICS DETECT COLLIDER

        void OnTriggerEnter2D(Collider2D _other)
        {
            if (_other.tag == "Player")
            {
                PlayerClient.instance.DecreaHealth(damageTrigger);
            }

            if (_other.tag == "SupportShip")
            {
                SupportShip.instance.DecreaHealth(damageTrigger);
            }

            // Entering the screen-area trigger makes the gun damageable.
            if (_other.gameObject.layer == layerColliderScreen)
            {
                moveInScreen();
            }
        }

        void OnTriggerExit2D(Collider2D _other)
        {
            if (_other.gameObject.layer == layerColliderScreen)
            {
                moveOutScreen();
            }
        }

        /// <summary>
        /// Adds the gun to the level's enemy list while on screen; moveOutScreen reverses both the
        /// flag and the list entry.
        /// </summary>
        void moveInScreen()
        {
            isInScreen = true;
            LevelManager.instance.listEnemy.Add(transform);
        }

        void moveOutScreen()
        {
            isInScreen = false;
            LevelManager.instance.listEnemy.Remove(transform);
        }

        #endregion

        private void SpawnGoldAndItem()
        {
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:
                    LevelManager.instance.SpawnGold(transform.position, 0, 1, 3);
                    LevelManager.instance.SpawnGold(transform.position, 1, 1, 3);
                    break;
                case 1:
                    LevelManager.instance.SpawnGold(transform.position, 0, 1, 3);
                    LevelManager.instance.SpawnGold(transform.position, 1, 2, 4);
                    break;
                case 2:
                    LevelManager.instance.SpawnGold(transform.position, 0, 1, 3);
                    LevelManager.instance.SpawnGold(transform.position, 1, 1, 3);
                    LevelManager.instance.SpawnGold(transform.position, 2, 1, 3);
                    break;
            }

            switch (Random.Range(1, 8))
            {
                case 1:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], transform.position,
                        Quaternion.identity);
                    break;
                case 2:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[
                            GeneralData.instance.MainShipPossible[
                                Random.Range(0, GeneralData.instance.MainShipPossible.Count)]], transform.position,
                        Quaternion.identity);
                    break;
                case 3:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[
                            GeneralData.instance.TinyShipPossible[
                                Random.Range(0, GeneralData.instance.TinyShipPossible.Count)]], transform.position,
                        Quaternion.identity);
                    break;

                case 4:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], transform.position,
                        Quaternion.identity);
                    break;

                case 5:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], transform.position,
                        Quaternion.identity);
                    break;

                case 6:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], transform.position,
                        Quaternion.identity);
                    break;

                case 7:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[12], transform.position,
                        Quaternion.identity);
                    break;
                
            }
        }
        
        
    }
}
