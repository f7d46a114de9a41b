/*
 * Turns damage to the onboarding boss into a hit flash. Each hit tints every listed sprite from
 * OutColor to InColor and back, and hits that arrive while a flash is running are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss4.Manager
{
    public class BOSS_Onboarding_HealthManager : HealthManager
    {
        public SpriteRenderer[] _renderer;
        public Color InColor;
        public Color OutColor;
        protected YieldInstruction EndOfFrame = new WaitForEndOfFrame();
        private float transitionInDuration = 0.02f;
        private float transitionOutDuration = 0.15f;
        private bool transitionColorDone = true;

        public override void DecreaHealth(int bullet_damage)
        {
            TakeDamageEffect();
        }

        private void TakeDamageEffect()
        {
            if (transitionColorDone)
            {
                StopAllCoroutines();
                StartCoroutine(transition_InColor());
            }
        }

        private IEnumerator transition_InColor()
        {
            // Sets the flag before the first one-frame wait, so TakeDamageEffect refuses new
            // flashes until the fade-out sets it back to true.
            yield return transitionColorDone = false;
            float t = 0;
            while (t < 1)
            {
                // With a duration of 0.02, t grows by deltaTime times 50, about 0.83 per frame at
                // 60 fps, so the fade-in lasts two frames; Color.Lerp clamps any t above 1.
                t += Time.deltaTime * (1 / transitionInDuration);
                for (int i = 0; i < _renderer.Length; i++)
                {
                    _renderer[i].color = Color.Lerp(OutColor, InColor, t);
                }
                yield return EndOfFrame;
            }
            yield return transition_OutColor();
        }

        private IEnumerator transition_OutColor()
        {
            float t = 0;
            while (t < 1)
            {
                // 0.15 seconds is about nine frames at 60 fps.
                t += Time.deltaTime * (1 / transitionOutDuration);
                for (int i = 0; i < _renderer.Length; i++)
                {
                    _renderer[i].color = Color.Lerp(InColor, OutColor, t);
                }
                yield return EndOfFrame;
            }
            yield return transitionColorDone = true;
        }
    }
}
