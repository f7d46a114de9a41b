/*
 * Destructible gun mounted on a parent Enemy, with its own health, health bar, hit flash and loot.
 * Its maximum health is a fraction of the parent's start health, applied whenever the parent
 * raises delegateSetHealthDone. DecreaHealth ignores hits until insideScreen is set, which the
 * battleship controllers do when the attack starts. Each counted hit starts a colour flash
 * coroutine and shrinks the bar. The first drop to zero or below raises delegateGunBreak. Its
 * local BreakGun handler shakes the camera, spawns an explosion, drops coins and items and adds
 * score, while handlers added by other classes stop the gun's firing.
 */
using System;
using System.Collections;
using UnityEngine;

public class GunChildEnemy : HealthManager
{
    Transform healthBar_tranform;
    [HideInInspector] public bool isBreak;
    public float percent_BaseHealth;

    [SerializeField]
    private Enemy pr_enemy;
    public GameObject effectBreakGun;
    public Transform explosionPoint;
    public DelegateGunBreak delegateGunBreak;
    [HideInInspector] public bool insideScreen;

    void Awake()
    {
        // The bar's fill is the first child of the first child of healthbar; its x scale shows the
        // fraction of health left.
        healthBar_tranform = healthbar.GetChild(0).GetChild(0);
        // Subscribed in Awake, so the reset handler is added once for the object's lifetime, not
        // on every enable.
        pr_enemy.delegateSetHealthDone += ResetHealthChildGun;
        // BreakGun is itself a handler, so every break runs the local effects along with any
        // handlers other classes add.
        delegateGunBreak += BreakGun;
    }

    void OnEnable()
    {
        if (effectBreakGun != null)
        {
            effectBreakGun.SetActive(false);
        }
        // Resets state for reuse: the gun is unbroken and cannot take damage until it is flagged
        // inside the screen, and the collider that BreakGun disabled is enabled again.
        isBreak = false;
        insideScreen = false;
        GetComponent<Collider2D>().enabled = true;
    }

    private void OnDisable()
    {
        healthbar.gameObject.SetActive(false);

        // If the object is deactivated mid-flash, the flash coroutine stops, so the flag and the
        // colours are reset here; a flag left false would block every later flash.
        transitionColorDone = true;

        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].color = OutColor;
        }
    }

    private void Update()
    {
        //Always show face-on healthbar in the world space
        healthbar.rotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Denominator for the bar's scale, set only by ResetHealthChildGun; as a float it keeps health
    /// / StartHealth a fractional value.
    /// </summary>
    float StartHealth;

#region TAKE DAMAGE EFFECT
    [Header("___TakeDamage Effect___")]public SpriteRenderer[] m_renderers;
    /// <summary>
    /// InColor is the bright flash tint and OutColor the resting tint, which is also restored on
    /// disable.
    /// </summary>
    Color InColor = new Color(1.0f, 0.9f, 0.5f, 1.0f);
    Color OutColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    /// <summary>
    /// Ramps up to the flash in 0.02 s, then fades back over 0.18 s, for about 0.2 s per hit.
    /// </summary>
    float transitionInDuration = 0.02f;
    float transitionOutDuration = 0.18f;
    /// <summary>
    /// True while no flash runs; TakeDamageEffect checks it so overlapping hits don't start stacked
    /// coroutines.
    /// </summary>
    bool transitionColorDone = true;
    YieldInstruction EndOfFrame = new WaitForEndOfFrame();
#endregion
    public override void DecreaHealth(int damageBullet)
    {
        // Damage is dropped entirely, so a gun can't be destroyed before its controller starts the
        // attack.
        if (!insideScreen)
        {
            return;
        }
        health -= damageBullet;
        TakeDamageEffect();

        if (!HideHealthBar)
        {
            // Example: health 150 of StartHealth 200 gives an x scale of 0.75.
            healthBar_tranform.localScale = new Vector3(health / StartHealth, 1, 1);
        }
        // isBreak makes the break happen only once, even when later hits push health further below
        // zero.
        if (health <= 0 && !isBreak)
        {
            isBreak = true;
            healthbar.gameObject.SetActive(false);
            delegateGunBreak(this);
        }

        // Shows the bar on the first hit that leaves the gun intact; OnDisable hides it again.
        if (!HideHealthBar && !healthbar.gameObject.activeSelf && !isBreak)
        {
            healthbar.gameObject.SetActive(true);
        }
    }

    public delegate void DelegateGunBreak(GunChildEnemy _gunchild);
    void BreakGun(GunChildEnemy _gunChild)
    {
        CameraShake.instance.Shake(0.4f, 0.3f, 0.2f);
        if (effectBreakGun != null)
        {
            effectBreakGun.SetActive(true);
        }
        GetComponent<Collider2D>().enabled = false;
        // The explosion appears at explosionPoint, which can differ from the gun's own position.
        GeneralData.instance.SpawnExplosion("Explosion_Medium", explosionPoint.position);

        SpawnGoldAndItem();
        EndGameManager.instance.AddScore(23);
    }

    void ResetHealthChildGun()
    {
        // Example: a parent StartHealth of 1000 and percent_BaseHealth 0.25 give 250 for both
        // current and maximum health.
        StartHealth = health = Mathf.RoundToInt(pr_enemy.StartHealth * percent_BaseHealth);
    }

    void SpawnGoldAndItem()
    {
        // Difficulties 0, 1 and 2 have drop tables; Mid raises the large-coin arguments to 2 and
        // 4, and Hard adds medium coins. Any other value drops no coins.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.small_copper_coin, 1, 3);
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.large_copper_coin, 1, 3);
                break;
            case 1:
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.small_copper_coin, 1, 3);
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.large_copper_coin, 2, 4);
                break;
            case 2:
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.small_copper_coin, 1, 3);
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.large_copper_coin, 1, 3);
                LevelManager.instance.SpawnGold(transform.position, (int)StaticVariable.Typeof_item.medium_copper_coin, 1, 3);
                break;
        }

        // The item type comes from the parent enemy, so every gun on that parent reads the same
        // value.
        switch (pr_enemy.SpawnItemType)
        {
            case (int)StaticVariable.Typeof_item.laser_main_ship_5s://LASER MAIN SHIP 5S
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.main_ship:
                // Picks a random entry of MainShipPossible and uses it as an index into
                // ListItemPrefabs; TinyShipPossible below works the same way.
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[UnityEngine.Random.Range(0, GeneralData.instance.MainShipPossible.Count)]], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.small_ship:
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[UnityEngine.Random.Range(0, GeneralData.instance.TinyShipPossible.Count)]], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.gold_bar://Gold BAR
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.power_up://power up
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[10], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.power_ripple://Ripple
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], transform.position, Quaternion.identity);
                break;
            case (int)StaticVariable.Typeof_item.temp_mega_plasma://mega plasma
                SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[12], transform.position, Quaternion.identity);
                break;

        }

        // Clearing the parent's item type means only the first gun to break spawns that item;
        // later guns see none.
        pr_enemy.SpawnItemType = (int)StaticVariable.Typeof_item.none;
    }

    IEnumerator transition_InColor()
    {
        // Assigning inside the yield clears the flag and then waits one frame, because the yielded
        // bool is not a wait instruction.
        yield return transitionColorDone = false;

        float t = 0.0f;

        while (t < 1.0f)
        {
            // t grows by deltaTime / 0.02, so at about 60 fps (dt ≈ 0.0167) it reaches 0.83 on the
            // first frame and passes 1 on the second; Color.Lerp clamps t to 1.
            t += Time.deltaTime * (1.0f / transitionInDuration);
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_renderers[i].color = Color.Lerp(OutColor, InColor, t);
            }

            yield return EndOfFrame;
        }

        // The fade-out runs inside the same coroutine, so transitionColorDone stays false until it
        // finishes.
        yield return transition_OutColor();
    }

    IEnumerator transition_OutColor()
    {

        float t = 0.0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime * (1.0f / transitionOutDuration);
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_renderers[i].color = Color.Lerp(InColor, OutColor, t);
            }

            yield return EndOfFrame;
        }

        // Sets the flag back to true, then waits one frame before the coroutine ends.
        yield return transitionColorDone = true;
    }


    public void TakeDamageEffect()//Input when taking Damage
    {
        //Create effect when taking damage
        if (m_renderers.Length == 0 || isBreak)
            return;
        // A hit during a running flash gets no new flash.
        if (transitionColorDone)
            StartCoroutine(transition_InColor());
    }
}
