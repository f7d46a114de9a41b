/*
 * Manages a destructible barrel's health, hit flash and explosion. On enable it resets its state
 * and waits for GeneralData to supply a base enemy health before scaling it. Hits lower health at
 * any time, but the flash and the death explosion happen only while the barrel overlaps a collider
 * on layer 17. Entering that layer also starts a 20-second timer that hides the explosion.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class OilBarrelController : HealthManager
{

    [Header("___TakeDamage Effect___")]
    public SpriteRenderer m_renderers;

    bool insideScreen = false;
    bool dead = false;

    Color InColor = new Color(1.0f, 0.75f, 0.0f, 1f);
    Color OutColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    float transitionInDuration = 0.02f;
    float transitionOutDuration = 0.18f;
    bool transitionColorDone = true;
    YieldInstruction EndOfFrame = new WaitForEndOfFrame();
    YieldInstruction time2destroy = new WaitForSeconds(20f);

    Collider2D m_collider;
    public GameObject m_explosion;
    int HealthUp = 2;
    #region - health setup-
    void Awake()
    {
        m_collider = GetComponent<Collider2D>();
    }
    void OnEnable()
    {
        dead = false;
        m_collider.enabled = true;
        insideScreen = false;
        m_explosion.SetActive(false);
        StartCoroutine(SetHealth());
    }
    IEnumerator SetHealth()
    {
        while (GeneralData.BaseHealthEnemy == 0)
        {
            yield return null;
        }
        // Example: a base of 100 gives 200, then 300 on difficulty 1 or 400 on difficulty 2;
        // endless mode replaces this with 1800 grown by 3% per second since the level started, so
        // 5040 after 60 seconds.
        health = GeneralData.BaseHealthEnemy * HealthUp;
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                health = Mathf.RoundToInt(health * 1.5f);
                break;
            case 2:
                health = Mathf.RoundToInt(health * 2);
                break;
            default:
                break;
        }
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            health = Mathf.RoundToInt(900 * HealthUp);
            health = Mathf.RoundToInt(health * (1 + 0.03f * (Time.time - LevelManager.instance.timestartLevel)));
        }
    }
    #endregion
    #region - damage effect -
    IEnumerator transition_InColor()
    {
        // The flag is cleared before the first yield, so TakeDamageEffect ignores further hits
        // until the fade out has finished.
        yield return transitionColorDone = false;
        float t = 0.0f;

        while (t < 1.0f)
        {
            // t advances by frame time divided by duration, and Color.Lerp clamps it, so at 60 fps
            // the 0.02-second fade in completes in two frames.
            t += Time.deltaTime * (1 / transitionInDuration);
            m_renderers.color = Color.Lerp(OutColor, InColor, t);
            yield return EndOfFrame;
        }

        yield return transition_OutColor();
    }

    IEnumerator transition_OutColor()
    {
        float t = 0.0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime * (1 / transitionOutDuration);
            m_renderers.color = Color.Lerp(InColor, OutColor, t);
            yield return EndOfFrame;
        }

        yield return transitionColorDone = true;
    }

    public void TakeDamageEffect()
    {
        if (transitionColorDone)
        {
            StartCoroutine(transition_InColor());
        }
    }
    IEnumerator lifeTime()
    {
        yield return time2destroy;
        m_explosion.SetActive(false);
    }
    #endregion
    public override void DecreaHealth(int damage)
    {
        // Health drops even off layer 17, so a barrel already at zero dies on its first hit after
        // entering.
        health -= damage;
        if (insideScreen == false)
        {
            return;
        }
        if (!dead)
        {
            TakeDamageEffect();
        }
        if (health <= 0 && !dead)
        {
            dead = true;
            // Turning off the collider stops further hits, and the dead flag blocks a second
            // explosion.
            m_collider.enabled = false;
            CameraShake.instance.Shake(0.30f, 0.2f, 0.2f);
            m_explosion.SetActive(true);
        }
    }
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.gameObject.layer == 17)
        {
            insideScreen = true;
            StartCoroutine(lifeTime());
        }
    }
    void OnTriggerExit2D(Collider2D _other)
    {
        if (_other.gameObject.layer == 17)
        {
            insideScreen = false;
        }
    }
}
