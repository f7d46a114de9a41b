using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating pick-up number: spawned from the pool where a gem was taken, it shows "+value", rises
/// a little and goes back to the pool.
/// </summary>
public class ShowTextAnimation : MonoBehaviour
{
    public Text txt_value;
    [SerializeField] private float riseHeight = 1f;
    [SerializeField] private float duration = 1f;

    void OnEnable()
    {
        transform.DOMoveY(transform.position.y + riseHeight, duration).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            SimplePool.Despawn(gameObject);
        });
    }

    void OnDisable()
    {
        transform.DOKill();
    }

    public void SetTextValue(int value)
    {
        txt_value.SetString("+" + value);
    }
}
