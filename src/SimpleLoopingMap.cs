/*
 * After delayTime, shows the first child and slides it to world y 0 at 0.6 units per second, then
 * scrolls it to -distanceLoop endlessly, jumping back to 0 each time.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SimpleLoopingMap : MonoBehaviour
{
    private Transform tfMap;

    public float delayTime;
    public float distanceLoop;

    private void Awake()
    {
        tfMap = transform.GetChild(0);
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delayTime);
        tfMap.gameObject.SetActive(true);

        tfMap.DOMoveY(0, 0.6f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(LoopingOrbit);
    }

    void LoopingOrbit()
    {
        tfMap.DOMoveY(-distanceLoop, 0.6f).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(-1);
    }
}
