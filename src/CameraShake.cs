using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: each frame of a shake moves it by a random offset of the shake's
/// amount around where it stood, until the duration, counted down decreaseFactor times as fast as
/// time, runs out; then it goes back.
/// </summary>
public class CameraShake : Singleton<CameraShake>
{
    public float shakeDuration = 0.2f;
    public float shakeAmount = 0.1f;
    public float decreaseFactor = 1f;

    private float timeLeft;
    private float amount;
    private float decrease;
    private Vector3 originalPos;

    public void Shake()
    {
        Shake(shakeDuration, shakeAmount, decreaseFactor);
    }

    public void Shake(float duration, float amount, float decreaseFactor)
    {
        if (timeLeft <= 0)
        {
            originalPos = transform.localPosition;
        }
        timeLeft = duration;
        this.amount = amount;
        decrease = decreaseFactor;
    }

    /// <summary>
    /// One short jolt.
    /// </summary>
    public void ShakeOnce()
    {
        Shake(0.1f, shakeAmount, 1f);
    }

    void Update()
    {
        if (timeLeft > 0)
        {
            Vector2 offset = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * amount;
            transform.localPosition = originalPos + (Vector3)offset;
            timeLeft -= Time.deltaTime * decrease;
            if (timeLeft <= 0)
            {
                transform.localPosition = originalPos;
            }
        }
    }
}
