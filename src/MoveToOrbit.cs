using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

/// <summary>
/// Moves a spawned environment object (scenery of a wave) along its wave's Orbit the way Enemy
/// follows its own: the main orbit, then each extra orbit in turn, then back to the pool.
/// StartLocalMoving follows the same waypoints in the space of the parent that LevelManager slides
/// down the screen.
/// </summary>
public class MoveToOrbit : MonoBehaviour
{
    [HideInInspector]
    public Orbit _Orbit;

    private bool isLocal;

    public void StartMoving()
    {
        isLocal = false;
        MoveInOrbit(-1);
    }

    public void StartLocalMoving()
    {
        isLocal = true;
        MoveInOrbit(-1);
    }

    /// <summary>
    /// Index -1 is the main orbit, 0 and up the extra orbits. As in Enemy, the main orbit turns
    /// the object along the path when RotateToPath is set, an extra orbit when its orientType is
    /// set, and speed-based mode always comes from the main orbit.
    /// </summary>
    private void MoveInOrbit(int index)
    {
        if (index >= _Orbit.AdditonOrbit.Count)
        {
            transform.parent = null;
            SimplePool.Despawn(gameObject);
            return;
        }
        DOTweenPath path = index < 0 ? _Orbit.MainOrbit : _Orbit.AdditonOrbit[index];
        bool lookAt = index < 0 ? _Orbit.RotateToPath : path.orientType != OrientType.None;

        var tween = isLocal
            ? transform.DOLocalPath(path.wps.ToArray(), path.duration, path.pathType, PathMode.TopDown2D, path.pathResolution)
            : transform.DOPath(path.wps.ToArray(), path.duration, path.pathType, PathMode.TopDown2D, path.pathResolution);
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
