/*
 * Turns an enemy toward the player every delayRotate seconds with a DOTween rotation clamped to
 * plus or minus limitAngle, unless its orbit already rotates it along the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyRotateToPlayer : MonoBehaviour
{
    public float delayRotate;
    public float limitAngle;
    public float duration;

    void OnEnable()
    {
        StartCoroutine(RotateToPlayer());
    }
    IEnumerator RotateToPlayer()
    {
        // Waits one frame before reading the Enemy's orbit settings.
        yield return null;
        if (GetComponent<Enemy>()._Orbit.RotateToPath) 
        {
            yield break;
        }
        if (GetComponent<Enemy>()._Orbit.RotateToPath)
        {
            yield break;
        }
        float TargetAngle = 0;
        while (true) 
        {
            yield return new WaitForSeconds(delayRotate);
            if (PlayerClient.instance.gameObject != null)
            {
                // The angle plus 90 is clamped, so with limitAngle 30 a result of 100 becomes 30
                // degrees.
                TargetAngle = Mathf.Clamp(StaticFuntion.GetAngle2Vector(transform.position,
                    PlayerClient.instance.gameObject.transform.position) + 90, -limitAngle, limitAngle);
                transform.DORotate(new Vector3(0, 0, TargetAngle),duration);
            }
            
        }
        
    }
    /// <summary>
    /// Stops the loop and kills pending tweens, so re-enabling starts one fresh loop.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        transform.DOKill();
        
    }
}
