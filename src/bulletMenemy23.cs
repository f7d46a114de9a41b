/*
 * Sends a bullet along a speed-based path to a random point near the horizontal centre, then
 * spawns two mini bullets there, rotated +90 and -90 degrees about z, and returns itself to the
 * pool. Speed and damage come from parameterBullet indexed by difficulty, so the array needs an
 * entry for every difficulty value in use.
 */
using UnityEngine;
using DG.Tweening;

public class bulletMenemy23 : MonoBehaviour
{
    [SerializeField]
    float minTargetY;
    [SerializeField]
    float maxTargetY;
    [SerializeField]
    AnimationCurve curveMove;
    [System.Serializable]
    public class bulletParameter
    {
        public float speedMove;
        public int damage;
    }
    [SerializeField]
    Transform targetPoint;
    [SerializeField]
    GameObject miniBulletPrefab;

    public bulletParameter[] parameterBullet;

    private void OnEnable()
    {
        startMove();
    }

    private void OnDisable()
    {
        transform.DOKill(false);
        StopAllCoroutines();
    }

    void startMove()
    {
        // The target is first placed at world x = 0 and a random height, then its local x is
        // zeroed while keeping that local height.
        targetPoint.position = new Vector3(0f, Random.Range(minTargetY, maxTargetY), 0f);

        targetPoint.localPosition = new Vector3(0f, targetPoint.localPosition.y, 0f);
        // The target is then nudged up to 0.7 units toward world x = 0; at exactly 0 it moves
        // right.
        if (targetPoint.position.x > 0)
        {
            targetPoint.position = targetPoint.position + new Vector3(Random.Range(-0.7f, 0f), 0f, 0f);
        }
        else
        {
            targetPoint.position = targetPoint.position + new Vector3(Random.Range(0f, 0.7f), 0f, 0f);
        }
        // The path runs through the midpoint to the target; being speed-based, speedMove acts as
        // units per second.
        Vector3 pointCenter = (transform.position + targetPoint.position)/2;
        Vector3[] pointPath = { pointCenter, targetPoint.position };
        transform.DOPath(pointPath, parameterBullet[StaticVariable.Choose_difficultly].speedMove, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetSpeedBased(true)
            .SetEase(curveMove)
            .OnComplete(moveDone);
    }

    void moveDone()
    {
        SimplePool.Spawn(miniBulletPrefab, transform.position, Quaternion.Euler(0f,0f,90f));
        SimplePool.Spawn(miniBulletPrefab, transform.position, Quaternion.Euler(0f, 0f, -90f));
        // The mini bullets appear at the end point before this bullet goes back to the pool.
        SimplePool.Despawn(gameObject);
    }
   
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(parameterBullet[StaticVariable.Choose_difficultly].damage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
        else if( _other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(parameterBullet[StaticVariable.Choose_difficultly].damage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(gameObject);
        }
    }
}
