/*
 * In Awake, moves every waypoint of the main DOTween path and of each additional path into the
 * parent's space. It scales x and y by the object's local scale, zeroes z and adds the local
 * position. It can also make the main path speed-based with a random or fixed speed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Orbit : MonoBehaviour
{

    public DOTweenPath MainOrbit;
    public List<DOTweenPath> AdditonOrbit = new List<DOTweenPath>();

    public bool RotateToPath;

    public bool DontDestroyObject;
    public bool Suicide;

    public bool FlyRandom;
    public AnimationCurve cuver_random;

    public bool randomSpeed;

    public float minSpeed;
    public float maxSpeed;

    public float fixedSpeed;

    void Awake()
    {

        for (int i = 0; i < MainOrbit.wps.Count; i++)
        {
            // For example, waypoint (1,2,5) with scale (2,3) and local position (10,0,0) becomes
            // (12,6,0).
            MainOrbit.wps[i] = new Vector3(MainOrbit.wps[i].x * transform.localScale.x, MainOrbit.wps[i].y * transform.localScale.y, 0) + transform.localPosition;

            if (randomSpeed)
            {
                MainOrbit.duration = Random.Range(minSpeed, maxSpeed);
                MainOrbit.isSpeedBased = true;
            }

            // Checked after the random branch, so a positive fixedSpeed replaces any random speed.
            if (fixedSpeed > 0)
            {
                MainOrbit.duration = fixedSpeed;
                MainOrbit.isSpeedBased = true;
            }

        }

        for (int a = 0; a < AdditonOrbit.Count; a++)
            for (int i = 0; i < AdditonOrbit[a].wps.Count; i++)
            {
                AdditonOrbit[a].wps[i] = new Vector3(AdditonOrbit[a].wps[i].x * transform.localScale.x, AdditonOrbit[a].wps[i].y * transform.localScale.y, 0) + transform.localPosition;
            }
    }
}
