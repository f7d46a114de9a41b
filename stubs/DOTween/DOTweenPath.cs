// Stand-in for DOTween / DOTween Pro (DG.Tweening): DOTween Pro's DOTweenPath component, here only a
// holder of the path settings the game reads to build its own DOPath/DOLocalPath tweens (waypoints,
// duration, delay, ease curve, loops, path type and mode, resolution, closed flag, orientation,
// speed-based flag). It never plays by itself: the game only reads and rewrites these fields.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>Base of DOTween Pro's animation components.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        /// <summary>When true, duration is a speed (units per second).</summary>
        public bool isSpeedBased;
    }

    /// <summary>A path drawn in the editor: waypoints plus the settings to tween along them.</summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public float delay;
        public float duration = 1f;
        public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public OrientType orientType = OrientType.None;
        public bool isClosedPath;
        public int pathResolution = 10;
        public PathMode pathMode = PathMode.Full3D;
        public PathType pathType = PathType.Linear;
        public List<Vector3> wps = new List<Vector3>();
    }
}
