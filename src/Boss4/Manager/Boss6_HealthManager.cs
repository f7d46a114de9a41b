/*
 * Holds the boss's hit points and reacts to hits. Awake scales BaseHealth by level and difficulty,
 * or in endless mode by the time elapsed in the level. Each hit shrinks a health bar and flashes
 * the renderers. At zero it plays death effects, drops items and gold, and notifies the registered
 * listener. isHurt goes false on the first hit that reaches zero, so later damage is ignored and
 * the death path runs at most once.
 */
using System.Collections;
using UnityEngine;

namespace Boss4.Manager
{
    public class Boss6_HealthManager : HealthManager
    {
        /// <summary>
        /// Set by registerListener. If it is still null at death, damage stops but no effects or
        /// callback run.
        /// </summary>
        public IBoss4 WeaponListesner;
        public SpriteRenderer[] _renderer;
        public Color InColor;
        public Color OutColor;
        public int BaseHealth;
        [HideInInspector]
        public float StartHealth;//use for DecreaHealth
        private Transform healthBar_tranform;
        public bool bSpawnHealth;
        public GameObject _burnEffect;
        //---------------
        protected YieldInstruction EndOfFrame = new WaitForEndOfFrame();
        // Color Transition
        private float transitionInDuration = 0.02f;
        private float transitionOutDuration = 0.15f;
        private bool transitionColorDone = true;
        [HideInInspector]
        public bool isHurt = true;
        /// <summary>
        /// Multiplier applied only in endless mode.
        /// </summary>
        public float ratioHealth = 1;



        void Awake()
        {
            // The bar's fill is the first grandchild of healthbar, which must therefore have that
            // hierarchy.
            healthBar_tranform = healthbar.GetChild(0).GetChild(0);
            // Difficulty scaling comes after adjustHealthGun and is truncated by the int cast; for
            // example 10000 becomes 25000 at difficulty 2.
            BaseHealth = BossUtil.adjustHealthGun(BaseHealth, StaticVariable.Selected_Level, StaticVariable.Choose_difficultly);
            switch (StaticVariable.Choose_difficultly)
            {
                case 1:
                    BaseHealth = (int)(BaseHealth * 1.5f);
                    break;
                case 2:
                    BaseHealth = (int)(BaseHealth * 2.5f);
                    break;
                default:
                    break;
            }
            // Endless mode discards the values above. It starts from 18000 and adds 3% per second
            // since the level started, times ratioHealth; for example, 100 s in with ratio 1 gives
            // 18000 × 4 = 72000.
            if (StaticVariable.playmode == PlayMode.ENDLESS)

            {
                BaseHealth = Mathf.RoundToInt(18000f);
                BaseHealth = Mathf.RoundToInt(BaseHealth * (1 + 0.03f * (Time.time - LevelManager.instance.timestartLevel))*ratioHealth);
            }
            health = BaseHealth;
            StartHealth = BaseHealth;
        }

        void Start()
        {
            healthBar_tranform.localScale =Vector3.one;
        }



        public override void DecreaHealth(int bullet_damage)
        {
            if (!isHurt)
                return;
            
            health -= bullet_damage;
            if (!healthbar.gameObject.activeSelf)
                healthbar.gameObject.SetActive(true);
            // The bar's x scale is the fraction left; for example 4500 of 18000 gives 0.25.
            healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);

            TakeDamageEffect();

            if (health <= 0)
            {
                isHurt = false;
                if (WeaponListesner != null)
                {
                    healthbar.gameObject.SetActive(false);
                    DestroyEffect();
                    WeaponListesner.OnStopFire();
                }
            }
        }

        void TakeDamageEffect()
        {
            // A new flash starts only when none is running, so rapid hits don't restart it;
            // StopAllCoroutines clears any leftover coroutine of this component first.
            if (transitionColorDone)
            {
                StopAllCoroutines();
                StartCoroutine(transition_InColor());
            }
        }

        /// <summary>
        /// Drops a health item if bSpawnHealth is set, otherwise a random item one time in ten.
        /// Gold amounts then depend on difficulty 0, 1 or 2; any other value drops no gold.
        /// </summary>
        void DestroyEffect()
        {
            CameraShake.instance.Shake();
            if (_burnEffect != null)
                _burnEffect.SetActive(true);
            GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position);
            if (bSpawnHealth)
                GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);
            else
            if (Random.Range(0, 100) < 10)
            {
                SpawnRandomItem();
            }
            
            //Spawn Gold
            switch (StaticVariable.Choose_difficultly)
            {
                case 0:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 6, 10);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 3, 6);
                    break;
                case 1:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
                    break;
                case 2:
                    GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
                    GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
                    GeneralData.instance.SpawnGolds(transform.position, 2, 4, 8);
                    break;
            }
            

            
        }

        void SpawnRandomItem()
        {
            // The integer Range excludes its upper bound, so cases 1 to 5 are equally likely. Each
            // item lands within ±1 of the boss in x and y.
            switch (Random.Range(1, 6))
            {
                case 1:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9],
                        new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0),
                        Quaternion.identity);
                    break;
                case 2:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[Random.Range(0,GeneralData.instance.MainShipPossible.Count)]],
                        new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0),
                        Quaternion.identity);
                    break;
                case 3:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[Random.Range(0,GeneralData.instance.TinyShipPossible.Count)]],
                        new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0),
                        Quaternion.identity);
                    break;
                case 4:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8],
                        new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0),
                        Quaternion.identity);
                    break;
                case 5:
                    SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11],
                        new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0),
                        Quaternion.identity);
                    break;
            }
        }
        

            private IEnumerator transition_InColor()
        {
            // Yielding the assignment clears the flag and waits one frame.
            yield return transitionColorDone = false;
            float t = 0;
            while (t < 1)
            {
                // The step is deltaTime / 0.02, so at 60 fps t passes 1 in two frames; Lerp clamps
                // t above 1.
                t += Time.deltaTime * (1 / transitionInDuration);
                for (int i = 0; i < _renderer.Length; i++)
                {
                    _renderer[i].color = Color.Lerp(OutColor, InColor, t);
                }
                yield return EndOfFrame;
            }
            // Running the fade-out inside this coroutine keeps the in and out fades in order.
            yield return transition_OutColor();
        }

        private IEnumerator transition_OutColor()
        {
            float t = 0;
            while (t < 1)
            {
                // 0.15 s fade, about nine frames at 60 fps.
                t += Time.deltaTime * (1 / transitionOutDuration);
                for (int i = 0; i < _renderer.Length; i++)
                {
                    _renderer[i].color = Color.Lerp(InColor, OutColor, t);
                }
                yield return EndOfFrame;
            }
            // Setting the flag back to true lets the next hit start a new flash.
            yield return transitionColorDone = true;
        }

        public void registerListener(IBoss4 listener)
        {
            WeaponListesner = listener;
        }
    }
}
