/*
 * Turns a carrier's extra child objects into parked aircraft, then launches them one by one along
 * DOTween paths. OnEnable empties the three groups and starts setAircraftToPoint. After half a
 * second, that coroutine sorts each child past the count recorded in Awake by its Enemy.idChild,
 * and snaps it to the matching slot under a point transform at reduced scale with its collider
 * off. Groups 1 and 2 then take off in separate coroutines. Each aircraft follows a randomly
 * picked path and, when it completes, is unparented, given its collider back and handed to its own
 * movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AircraftCarrier : MonoBehaviour
{
    public Transform pointOfAircraft1;
    public Transform pointOfAircraft2;
    public Transform pointOfAircraft3;


    /// <summary>
    /// Aircraft grouped by Enemy.idChild. Entry i of a list takes the pose of child i of the
    /// matching pointOfAircraft transform, so each point transform needs at least as many children
    /// as its group holds.
    /// </summary>
    private List<Transform> listChildEnemy1;
    private List<Transform> listChildEnemy2;
    private List<Transform> listChildEnemy3;
    /// <summary>
    /// Scale while parked; EnemyChildStartTakeOff tweens it up to Vector3.one during take-off.
    /// </summary>
    private Vector3 defScaleChild = new Vector3(0.6f, 0.6f, 1f);

    /// <summary>
    /// Captured in Awake, before aircraft are attached; only children at this index or later are
    /// treated as aircraft.
    /// </summary>
    private int def_childCount;

    public DOTweenPath[] orbitTakeOff1;
    public DOTweenPath[] orbitTakeOff2;

    private void Awake()
    {
        def_childCount = transform.childCount;
        listChildEnemy1 = new List<Transform>();
        listChildEnemy2 = new List<Transform>();
        listChildEnemy3 = new List<Transform>();
    }

    private void Start()
    {

    }
    private void OnEnable()
    {
        // Lists are emptied rather than rebuilt so a re-enabled carrier does not keep aircraft
        // gathered on an earlier enable.
        listChildEnemy1.Clear();
        listChildEnemy2.Clear();
        listChildEnemy3.Clear();
        StartCoroutine(setAircraftToPoint());
    }

    IEnumerator setAircraftToPoint()
    {
        // Children attached during this half second are still counted, since the scan runs only
        // after the wait.
        yield return new WaitForSeconds(0.5f);
        //Get All AirCraft From AircraftCarrier
        int totalAirCraft = transform.childCount - def_childCount;
        for (int i = def_childCount; i < transform.childCount; i ++)
        {
            Enemy us = transform.GetChild(i).GetComponent<Enemy>();
            // Children whose idChild is not 1, 2 or 3 join no group and are not moved, but still
            // get the engine and sorting changes below.
            switch (us.idChild)
            {
                case 1:
                    listChildEnemy1.Add(transform.GetChild(i));
                    break;
                case 2:
                    listChildEnemy2.Add(transform.GetChild(i));
                    break;
                case 3:
                    listChildEnemy3.Add(transform.GetChild(i));
                    break;
            }
            //Disable Engine AirCaretEnemy For Them AirCraft;
            if (us.engineEffect != null)
            {
                us.engineEffect.SetActive(false);
                // Only aircraft that have an engine effect get their attack stopped here.
                us.delegateStopAttack();
            }
            
            // Sorting order 1 while parked; EnemyChildTakeoffDone raises it to 5 once airborne.
            us.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 1;
        }

        //Set AironcraftEnemy going to pointOfAircraft
        for (int i = 0; i < listChildEnemy1.Count; i ++)
        {
            listChildEnemy1[i].localPosition = pointOfAircraft1.GetChild(i).localPosition;
            listChildEnemy1[i].localRotation = pointOfAircraft1.GetChild(i).localRotation;
            listChildEnemy1[i].localScale = defScaleChild;
            // Colliders stay off until EnemyChildTakeoffDone turns them back on.
            listChildEnemy1[i].GetComponent<Collider2D>().enabled = false;
        }
        for (int i = 0; i < listChildEnemy2.Count; i++)
        {
            listChildEnemy2[i].localPosition = pointOfAircraft2.GetChild(i).localPosition;
            listChildEnemy2[i].localRotation = pointOfAircraft2.GetChild(i).localRotation;
            listChildEnemy2[i].localScale = defScaleChild;
            listChildEnemy2[i].GetComponent<Collider2D>().enabled = false;
        }
        for (int i = 0; i < listChildEnemy3.Count; i++)
        {
            listChildEnemy3[i].localPosition = pointOfAircraft3.GetChild(i).localPosition;
            listChildEnemy3[i].localRotation = pointOfAircraft3.GetChild(i).localRotation;
            listChildEnemy3[i].localScale = defScaleChild;
            listChildEnemy3[i].GetComponent<Collider2D>().enabled = false;
        }
        // Both groups run concurrently, each with its own random wait and spacing.
        StartCoroutine(Ie_AitrCraftTakeOff(1));
        StartCoroutine(Ie_AitrCraftTakeOff(2));
    }

    /// <summary>
    /// Launches one group: waits 6.5 to 9 seconds, then sends each aircraft along a path picked at
    /// random from that group's array. One spacing between 0.3 and 0.5 s is drawn per call and used
    /// between every launch; with 4 aircraft and 0.4 s, the last leaves 1.2 s after the first.
    /// </summary>
    IEnumerator Ie_AitrCraftTakeOff(int index)
    {
        int randomOrbit = 0;
        float delayscale = 0.2f;
        float delayTakeOff = Random.Range(0.3f, 0.5f);
        List<Transform> listAircrafts = new List<Transform>();
        DOTweenPath[] orbitTakeOff = null;
        switch (index)
        {
            case 1:
                orbitTakeOff = orbitTakeOff1;
                listAircrafts = listChildEnemy1;
                break;
            case 2:
                orbitTakeOff = orbitTakeOff2;
                listAircrafts = listChildEnemy2;
                break;
        }

        // This reverses the stored list itself. The lists are rebuilt on each enable.
        listAircrafts.Reverse();


        yield return new WaitForSeconds(Random.Range(6.5f, 9f));
        for (int i = 0; i < listAircrafts.Count; i++)
        {
            // The integer Random.Range excludes its upper bound, so every index of the array can
            // be chosen; the array must not be empty.
            randomOrbit = Random.Range(0, orbitTakeOff.Length);
            
            EnemyChildStartTakeOff(listAircrafts[i], orbitTakeOff[randomOrbit]);

            yield return new WaitForSeconds(delayTakeOff);
        }
    }



    /// <summary>
    /// Runs from the path tween's OnComplete. It kills leftover tweens such as the scale tween and
    /// detaches the aircraft so carrier motion no longer carries it. It then moves the aircraft to
    /// the first waypoint of its main orbit in world space before StartMoving.
    /// </summary>
    private void EnemyChildTakeoffDone(Transform tr_enemy)
    {
        Enemy us = tr_enemy.GetComponent<Enemy>();
        tr_enemy.DOKill(false);
        tr_enemy.parent = null;
        tr_enemy.GetComponent<Collider2D>().enabled = true;
        tr_enemy.position = us._Orbit.MainOrbit.wps[0];
        tr_enemy.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 5;
        us.StartMoving();
    }

    /// <summary>
    /// Scale runs from 0.2 s to the path's duration, so with duration 2 it grows over 0.2 to 2.0 s
    /// and finishes with a path that has no delay and is not speed-based. The path uses the
    /// DOTweenPath's waypoints and settings in local space, faces along the direction of travel in
    /// 2D, and hands off to EnemyChildTakeoffDone at the end.
    /// </summary>
    private void EnemyChildStartTakeOff(Transform _enemychild, DOTweenPath orbitTakeOff)
    {
        float delayscale = 0.2f;

        if (_enemychild.GetComponent<Enemy>().engineEffect != null)
        {
            _enemychild.GetComponent<Enemy>().engineEffect.SetActive(true);
        }

        _enemychild.DOScale(Vector3.one, orbitTakeOff.duration - delayscale).SetEase(Ease.Linear).SetDelay(delayscale);
        _enemychild.DOLocalPath(orbitTakeOff.wps.ToArray(), orbitTakeOff.duration, orbitTakeOff.pathType, PathMode.TopDown2D, 10)
            .SetEase(orbitTakeOff.easeCurve)
            .SetSpeedBased(orbitTakeOff.isSpeedBased)
            .SetDelay(orbitTakeOff.delay)
            .SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0))
            .OnComplete(()=> { EnemyChildTakeoffDone(_enemychild); });
    }

    
}
