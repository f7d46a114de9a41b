/*
 * Fires swinging twin bursts: after StaticVariable.delayReady the two fire points are tweened back
 * and forth in mirror image between -10 and 10 degrees, each swing taking 0.9 s, and every swing
 * of the first point starts a five-pair burst from threadShoot. Disabling stops the bursts and
 * kills the tweens, whose completion callbacks would otherwise keep the swing going.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TinyShip1 : MonoBehaviour
{
    public GameObject m_bullet;
    public Transform[] FirePoints;
    private float fireRate = 0.5f;
    private float amplitude;
    private float maxAmplitude = 5f;
    private int totalbullet;

    private void OnEnable()
    {
        StartCoroutine(StartFire());
    }

    private IEnumerator StartFire()
    {
        yield return new WaitForSeconds(StaticVariable.delayReady);
        rotateback(FirePoints[0], -10f);
        rotateback(FirePoints[1], 10f);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        FirePoints[0].DOKill();
        FirePoints[1].DOKill();
    }

    private IEnumerator threadShoot()
    {
        WaitForSeconds delay = new WaitForSeconds(fireRate);
        GeneralData.BaseBulletDamageTinyShip1 = GeneralData.BaseDamageTinyGeneral/10;
        for (int i = 0; i < 5; i++)
        {
            amplitude = Random.Range(-maxAmplitude, maxAmplitude);
            // Both shots of a pair share one random offset between -5 and 5 degrees and start 0.35
            // units ahead of their fire point.
            SimplePool.Spawn(m_bullet, FirePoints[0].position + FirePoints[0].up * 0.35f, Quaternion.Euler(0, 0, FirePoints[0].rotation.eulerAngles.z + amplitude));
            SimplePool.Spawn(m_bullet, FirePoints[1].position + FirePoints[1].up * 0.35f, Quaternion.Euler(0, 0, FirePoints[1].rotation.eulerAngles.z + amplitude));
            yield return new WaitForSeconds(Random.Range(0.02f,0.05f));
        }
        yield return delay;
    }

    private void rotateback(Transform _tranform, float anglerotate)
    {
        if (_tranform == FirePoints[0]) StartCoroutine(threadShoot());
        // Killing existing tweens first keeps repeated calls from stacking rotations on one point.
        _tranform.DOKill();
        _tranform.DOLocalRotate(new Vector3(0f, 0f, anglerotate), 0.9f).OnComplete(delegate ()
        {
            rotateback(_tranform, -anglerotate);
        });
    }

    IEnumerator CheckTotalBullet()
    {
        totalbullet = 0;
        yield return new WaitForSeconds(5f);
        yield return (StartCoroutine(CheckTotalBullet()));
    }
}
