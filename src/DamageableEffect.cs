/*
 * Flashes an enemy's sprites toward a hit colour and back, and while the enemy is dying out, pays
 * out gold in steps as its health falls. TakeDamageEffect starts a 0.02 s fade in chained into a
 * 0.18 s fade out; transitionColorDone is false for the whole flash, so calls made during a flash
 * are ignored. DyingOut stops the mEnemy18Controller's fire, sets bDyingOut so later trigger
 * contacts cause flashes, and starts the gold coroutine. OnDisable resets both flags and the
 * sprite colours for pooled reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class DamageableEffect : MonoBehaviour
{
    public SpriteRenderer[] m_renderers;
    public Color InColor;
    public Color OutColor;
    private float transitionInDuration = 0.02f;
    private float transitionOutDuration = 0.18f;
    [HideInInspector]
    public bool bDyingOut;

    private YieldInstruction EndOfFrame = new WaitForEndOfFrame();
    private bool transitionColorDone = true;

    void OnDisable()
    {
        bDyingOut = false;
        transitionColorDone = true;
        for (int i=0;i<m_renderers.Length;i++)
        {
            m_renderers[i].color = OutColor;
        }
    }

    IEnumerator transition_InColor()
    {
        transitionColorDone = false;
        yield return transitionColorDone;
        float t = 0;

        while(t<1f)
        {
            // t grows by deltaTime divided by the duration; at 60 fps the 0.02 s fade reaches t of
            // about 1.67 on its second frame, and Color.Lerp clamps that to 1.
            t += Time.deltaTime * (1f / transitionInDuration);
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_renderers[i].color = Color.Lerp(OutColor, InColor, t);
            }
            yield return EndOfFrame;
        }
        yield return transition_OutColor();
    }

    IEnumerator transition_OutColor()
    {
        float t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime * (1f / transitionOutDuration);
            for(int i=0;i<m_renderers.Length;i++)
            {
                m_renderers[i].color = Color.Lerp(InColor, OutColor, t);
            }
            yield return EndOfFrame;
        }
        transitionColorDone = true;
        yield return transitionColorDone;
    }


    public void TakeDamageEffect()
    {
        if (transitionColorDone)
        {
            StartCoroutine(transition_InColor());
        }
    }


    public void DyingOut()
    {
        bDyingOut = true;
        GetComponent<mEnemy18Controller>().StopAllFire();
        StartCoroutine(coroutineSpawnGold());
    }

    IEnumerator coroutineSpawnGold()
    {
        var enemyScripts = GetComponent<Enemy>();
        float maxTime = 30;
        // amplitude is the health worth one of 30 payout steps: 600 health gives 20 per step.
        var amplitude = enemyScripts.health / maxTime;
        YieldInstruction delayCheck = new WaitForSeconds(0.2f);
        // Polls every 0.2 s and ends once health is zero or less.
        while (enemyScripts.health > 0)
        {
            // delta is the number of steps still left; the steps lost since the last check each
            // spawn one coin call, and maxTime is then lowered by the steps spawned.
            var delta = enemyScripts.health / amplitude;
            if (delta < maxTime)
            {
                // For example, health falling from 600 to 540 gives delta 27 and steps 3, so three
                // gold calls are made and maxTime becomes 27.
                int steps = Mathf.RoundToInt(maxTime - delta);
                for (int i = 0; i < steps; i++)
                {
                    GeneralData.instance.SpawnGolds(transform.position, 0, 1, 3);
                }

                maxTime -= steps;
            }

            yield return delayCheck;
        }
    }

    private void OnTriggerEnter2D(Collider2D colldier)
    {
        if (bDyingOut)
        {
            TakeDamageEffect();
        }
    }
}
