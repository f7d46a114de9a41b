using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

/// <summary>
/// Carrier of an enemy's bullets (Enemy.BulletIsChild): spawned where the enemy starts, it follows
/// the enemy's Orbit the way Enemy does, so the bullets the enemy parents to it (FixedBunker1/2)
/// move along with the enemy. At the end of the orbit the bullets are let go to finish their own
/// flight and the carrier goes back to the pool.
/// </summary>
public class ParentBulletEnemy : MonoBehaviour
{
    [HideInInspector]
    public Orbit _Orbit;

    public void StartMove()
    {
        MoveInOrbit(-1);
    }

    /// <summary>
    /// Index -1 is the main orbit, 0 and up the extra orbits, with the same turning and
    /// speed-based rules as Enemy.
    /// </summary>
    private void MoveInOrbit(int index)
    {
        if (index >= _Orbit.AdditonOrbit.Count)
        {
            while (transform.childCount > 0)
            {
                transform.GetChild(0).parent = null;
            }
            SimplePool.Despawn(gameObject);
            return;
        }
        DOTweenPath path = index < 0 ? _Orbit.MainOrbit : _Orbit.AdditonOrbit[index];
        bool lookAt = index < 0 ? _Orbit.RotateToPath : path.orientType != OrientType.None;

        var tween = transform.DOPath(path.wps.ToArray(), path.duration, path.pathType, PathMode.TopDown2D, path.pathResolution);
        tween.SetOptions(path.isClosedPath, AxisConstraint.None, AxisConstraint.None).SetDelay(path.delay).SetLoops(path.loops, path.loopType).SetSpeedBased(_Orbit.MainOrbit.isSpeedBased).SetEase(path.easeCurve).OnComplete(() =>
        {
            MoveInOrbit(index + 1);
        });
        if (lookAt)
        {
            tween.SetLookAt(0, new Vector3(0, 0, 1), new Vector3(-1, 0, 0));
        }
    }

    void OnDisable()
    {
        transform.DOKill();
    }
}
