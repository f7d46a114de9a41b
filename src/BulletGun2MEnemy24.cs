/*
 * Flies a pooled bullet to a random height, then fires bursts of small bullets spread evenly
 * around a full circle before returning itself to the pool. Speed, burst count, direction count
 * and delay all come from the entry for the current difficulty.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BulletGun2MEnemy24 : MonoBehaviour
{
    [SerializeField]
    float minTargetY;
    [SerializeField]
    float maxTargetY;
    [SerializeField]
    AnimationCurve curveMove;
    [SerializeField]
    Transform targetPoint;
    [SerializeField]
    GameObject miniBulletPrefab;

    public bulletParameter[] parameterBullet;

    void OnEnable()
    {
        startMove();
    }

    void OnDisable()
    {
        transform.DOKill();
        StopAllCoroutines();
    }

    void startMove()
    {
        // Sets a random world y between minTargetY and maxTargetY, then zeroes the local x and z
        // so the target sits on the parent's local axis at that height.
        targetPoint.position = new Vector3(0, Random.Range(minTargetY, maxTargetY), 0);
        targetPoint.localPosition = new Vector3(0, targetPoint.localPosition.y, 0);
        transform.DOMove(targetPoint.position, parameterBullet[StaticVariable.Choose_difficultly].speedMove, false)
            .SetSpeedBased().SetEase(curveMove).OnComplete(() =>
            {
                StartCoroutine(moveDone());
            });
    }

    IEnumerator moveDone()
    {
        // Spacing between directions; e.g. 8 directions gives 45 degrees, so the bullets face 0,
        // 45, up to 315.
        float deltaAngle = 360.0f / parameterBullet[StaticVariable.Choose_difficultly].totalDirection;
        for (int i = 0; i < parameterBullet[StaticVariable.Choose_difficultly].maxBulletBurst; i++)
        {
            for (int k  = 0; k < parameterBullet[StaticVariable.Choose_difficultly].totalDirection; k++)
            {
                SimplePool.Spawn(miniBulletPrefab, transform.position, Quaternion.Euler(0, 0, k * deltaAngle));
            }
            // The wait also runs after the last burst, before the bullet despawns.
            yield return new WaitForSeconds(parameterBullet[StaticVariable.Choose_difficultly].delaySpawnBullet);
        }
        SimplePool.Despawn(gameObject);
    }

    [System.Serializable]
    public class bulletParameter
    {
        public float speedMove;
        public int damage;
        public int totalDirection;
        public int maxBulletBurst;
        public float delaySpawnBullet;
    }
}
