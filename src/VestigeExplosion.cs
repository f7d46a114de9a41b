/*
 * Drops the object to Y -6.5 at 0.6 units per second, then returns it to SimplePool; disabling the
 * object kills the tween.
 */
using UnityEngine;
using DG.Tweening;

public class VestigeExplosion: MonoBehaviour
{
    Transform m_transform;
    void Awake()
    {
        m_transform = transform;
    }
    void OnEnable()
    {
        m_transform.DOMoveY(-6.5f, 0.6f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(()=>{SimplePool.Despawn(gameObject);});
    }
    void OnDisable()
    {
        m_transform.DOKill();
    }
}
