/*
 * Spider enemy that wanders along random spline paths, stops to fire its lasers and finally leaves
 * the screen to finish through Enemy.SuicideComplete. SpiderActive is the entry point, and the
 * three flags choose the behaviour. NoAttack only moves, FirstAttack fires once before moving, and
 * RandomAttack flips a coin after each path. moveCount, reset to 1 on enable, limits how many
 * paths run before the exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MediumEnemy7 : MonoBehaviour
{
    public List<GameObject> LaserSpider;

    public bool NoAttack;

    public bool RandomAttack;

    public bool FirstAttack;

    public Animator _animator;

    public int moveCount = 1;

    void Start()
    {

    }

    private void OnEnable()
    {
        moveCount = 1;
        _animator.Play("SpiderMove");
    }

    public void SpiderActive()
    {
        // NoAttack and RandomAttack are checked first. FirstAttack acts only when both of them are
        // false, and with no flag set nothing happens.
        if (NoAttack || RandomAttack)
        {
            SpiderMoving();
            return;
        }
        if (FirstAttack)
        {
            ActiveLaser();
            return;
        }
    }

    private void SpiderMoving()
    {        
        moveCount -= 1;
        // With the 1 set in OnEnable, the first call reaches zero and exits at once. A larger
        // count set after enabling gives count − 1 paths first. A count already at or below zero
        // never equals zero here.
        if (moveCount == 0)
        {
            MoveEnd();
            return;
        }    
        Vector3[] pathPoint = new Vector3[7];
        pathPoint[0] = transform.position;
        for (int i = 1; i < pathPoint.Length; i++)
        {
            // Points stay 0.2 inside the horizontal edges and within the upper area: from 4 above
            // the bottom bound to 0.5 below the top.
            pathPoint[i] = new Vector3(Random.Range(-GeneralData.ScreenRangeX + 0.2f, GeneralData.ScreenRangeX - 0.2f),Random.Range(-GeneralData.ScreenRangeY + 4f , GeneralData.ScreenRangeY - 0.5f), 0);
        }

        if(NoAttack || FirstAttack)
        {
            // Because the tween is speed based, the 3–3.5 value is units per second rather than a
            // duration.
            transform.DOPath(pathPoint, Random.Range(3f, 3.5f),PathType.CatmullRom,PathMode.TopDown2D,10, null).SetEase(Ease.Linear).SetSpeedBased(true).SetLookAt(0f, new Vector3(0,0,1), new Vector3(-1,0,0))
            .OnComplete(()=>{
                SpiderMoving();
            });
            return;
        }

        // NoAttack and FirstAttack both return above, so this branch only runs with RandomAttack
        // alone.
        if (RandomAttack || FirstAttack)
        {
            if (Random.Range(0, 2) == 0)
            {
                transform.DOPath(pathPoint, Random.Range(3f, 3.5f), PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase(Ease.Linear).SetSpeedBased(true).SetLookAt(0f, new Vector3(0, 0, 1), new Vector3(-1, 0, 0))
                    .OnComplete(() => {
                        ActiveLaser();
                    });
            }
            else
            {
                transform.DOPath(pathPoint, Random.Range(3f, 3.5f), PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase(Ease.Linear).SetSpeedBased(true).SetLookAt(0f, new Vector3(0, 0, 1), new Vector3(-1, 0, 0))
                    .OnComplete(() => {
                        SpiderMoving();
                    });
            }
        }
    }

    private void ActiveLaser()
    {
        StartCoroutine(ThreadActiveLaserSpider());
    }

    IEnumerator ThreadActiveLaserSpider()
    {
        _animator.Play("SpiderIdle");
        // The rotation is cleared so the lasers fire from an upright spider.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        for (int i = 0; i < LaserSpider.Count; i++)
        {
            LaserSpider[i].SetActive(true);
            
        }
        yield return new WaitForSeconds(3.2f);
        _animator.Play("SpiderMove");
        // Moving again uses up one count. With FirstAttack and the default count this leads
        // straight to MoveEnd.
        SpiderMoving();
    }

    private void MoveEnd()
    {
        var point = new Vector3();
        if (Random.Range(0, 2) == 0)
        {
            // The integer overload gives y values of 0, 1 or 2, with x at 4 or -4.
            point = new Vector3(4, Random.Range(0, 3), 0);
        }
        else point = new Vector3(-4, Random.Range(0, 3), 0);
        transform.rotation = Quaternion.Euler(0, 0, StaticFuntion.GetAngle2Vector(transform.position, point) + 90);
        // It moves at 3 units per second and reports its end to the Enemy component when it
        // arrives.
        transform.DOMove(point, 3f, false).SetSpeedBased(true).OnComplete(CompleteMove);
    }

    private void CompleteMove()
    {
        GetComponent<Enemy>().SuicideComplete();
    }

    private void SpiderMoveRandom()
    {
        
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
