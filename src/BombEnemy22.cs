/*
 * Drops a bomb from its spawn height to a random ground line, with a warning marker at the landing
 * spot. On landing it swaps the bomb for a damaging collider and a pooled explosion, then returns
 * itself to the pool after timeExplosion. Damage is picked by difficulty on each enable, and
 * OnDisable puts the bomb back to local zero and unit scale for reuse.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BombEnemy22 : MonoBehaviour
{
    public GameObject warningBomb;
    public GameObject bomb;
    public GameObject colliderBomb;
    public GameObject explosionBombPrefab;

    public float speedFalling;
    public float timeExplosion;
    public Vector3 targetScale;
    public AnimationCurve curveFalling;
    //Parameter
    public int damage_normal;
    public int damage_hard;
    public int damage_crazy;
    private int bombDamage;

    private void OnEnable()
    {
        ResetParameter();
        StartFalling();
    }

    void StartFalling()
    {
        // A random world height between -4.5 and -2.5 becomes a local offset below the bomb, kept
        // between 1 and 10 units down. Spawned at y = 3 with a roll of -3.5 it gives -6.5; spawned
        // at y = -3 with a roll of -2.8 it gives 0.2, clamped to -1.
        float targetPosY = Mathf.Clamp(Random.Range(-4.5f, -2.5f) - transform.position.y, -10f, -1f);
        warningBomb.transform.localPosition = new Vector3(0, targetPosY, 0);
        warningBomb.SetActive(true);
        bomb.SetActive(true);
        // The move below is speed-based at speedFalling over the same distance from local zero, so
        // this duration makes the scale and the fall end together.
        float duration = (Mathf.Abs(targetPosY)) / speedFalling;

        bomb.transform.DOScale(targetScale, duration).SetEase(curveFalling);
        bomb.transform.DOLocalMove(warningBomb.transform.localPosition, speedFalling, false).SetSpeedBased(true)
            .SetEase(curveFalling)
            .OnComplete(FallingComplete);
    }

    void FallingComplete()
    {
        bomb.transform.DOKill(false);
        warningBomb.SetActive(false);
        bomb.SetActive(false);
        colliderBomb.SetActive(true);
        // The collider sits where the bomb landed until delayDespawn turns it off.
        colliderBomb.transform.localPosition = bomb.transform.localPosition;

        var explosion = SimplePool.Spawn(explosionBombPrefab, bomb.transform.position, Quaternion.identity);
        StartCoroutine(delayDespawn());
    }
    IEnumerator delayDespawn()
    {
        yield return new WaitForSeconds(timeExplosion);
        colliderBomb.SetActive(false);
        SimplePool.Despawn(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(bombDamage);
        }
        else if (_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(bombDamage);
        }
    }

    /// <summary>
    /// Difficulty values other than 0, 1 or 2 leave bombDamage as it was.
    /// </summary>
    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                bombDamage = damage_normal;
                break;

            case 1:
                bombDamage = damage_hard;
                break;

            case 2:
                bombDamage = damage_crazy;
                break;

        }
    }
    private void OnDisable()
    {
        bomb.transform.localPosition = Vector3.zero;
        bomb.transform.localScale = Vector3.one;
        StopAllCoroutines();
    }
}
