/*
 * Gives a sea creature ambient behaviour chosen by its type each time it is enabled. Sharks do
 * nothing, whales keep reactivating a spout effect, and seagulls wander around their enable-time
 * position with a slight tilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace Animal
{
    public enum TypeAnimal
    {
        Shark = 0,
        Whale = 1,
        SeaGull = 2
    }

    public class SeaAnimal : MonoBehaviour
    {
        public TypeAnimal type;
        public GameObject effectWhale;
        private Vector3 startLocalPos;
        private void OnEnable()
        {
            RunEffectAnimal();
        }

        private void RunEffectAnimal()
        {
            switch (type)
            {
                case TypeAnimal.Shark:
                    break;
                case TypeAnimal.Whale:
                    // Unity stops this coroutine when the object is disabled, and each enable
                    // starts a new one.
                    StartCoroutine(CorouEffectWhale());
                    break;
                case TypeAnimal.SeaGull:
                    startLocalPos = transform.localPosition;
                    seaGullFly();
                    break;
            }
        }

        IEnumerator CorouEffectWhale()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(2.0f,4.0f));
                effectWhale.transform.rotation = Quaternion.identity;
                // SetActive(true) on an effect that is already active changes nothing, so the
                // spout only replays after it has been switched off.
                effectWhale.SetActive(true);
            }
        }

        void seaGullFly()
        {
            // Killing the earlier move and tilt tweens keeps each hop from stacking on the
            // previous ones.
            transform.DOKill();
            Vector3 toPos = startLocalPos + new Vector3(Random.Range(-2.0f,2.0f),Random.Range(-2.0f,2.0f),0);
            transform.DOLocalMove(toPos, Random.Range(0.3f,0.5f)).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(seaGullFly);
            // Tilt runs independently of the move and is restarted on every hop.
            transform.DOLocalRotate(new Vector3(0,0,Random.Range(-15,15)),Random.Range(0.7f,1.2f)).SetEase(Ease.Linear);
        }
    }
}
