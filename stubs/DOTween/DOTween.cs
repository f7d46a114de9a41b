// Stand-in for DOTween / DOTween Pro (DG.Tweening): a small working tween engine written from the
// game's calls. Tweens really move Transform position/rotation/scale, RectTransform anchored
// positions, SpriteRenderer colours and float getter/setter pairs over scaled time, and follow
// linear or Catmull-Rom paths (optionally closed, optionally turning the target along the path),
// with delays, loops (Restart/Yoyo/Incremental), easing by Ease value or AnimationCurve,
// speed-based durations, OnStart/OnComplete callbacks, Kill and Rewind. As in the real library, a
// hidden manager MonoBehaviour on a DontDestroyOnLoad GameObject ("[DOTween]", made on first use)
// advances every tween from its Update by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Easing types the game uses (numbers as in DOTween). OutQuad is DOTween's default.</summary>
    public enum Ease
    {
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        OutQuad = 6,
        OutCubic = 9
    }

    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
        Incremental = 2
    }

    public enum PathType
    {
        Linear = 0,
        CatmullRom = 1
    }

    public enum PathMode
    {
        Full3D = 1,
        TopDown2D = 2,
        Sidescroller2D = 3
    }

    public enum RotateMode
    {
        /// <summary>Shortest way, never beyond 360 degrees.</summary>
        Fast = 0,
        /// <summary>The full difference between the current and the given euler angles.</summary>
        FastBeyond360 = 1
    }

    public enum AxisConstraint
    {
        None = 0
    }

    /// <summary>Any tween. Settings are changed through TweenSettingsExtensions.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;          // seconds; a speed (units per second) until startup if isSpeedBased
        internal float delay;
        internal int loops = 1;           // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool useEaseCurve;
        internal bool isSpeedBased;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal bool active = true;      // false once killed or completed
        internal bool started;            // startup done (after the delay)
        internal bool paused;             // rewound: holds its start values until killed
        private float delayElapsed;
        private float position;           // time inside the current loop
        private int completedLoops;

        internal Tween() { }

        /// <summary>Reads the start values; returns the distance the tween covers (for speed-based).</summary>
        internal abstract float Startup();

        /// <summary>Sets the target's value for an eased fraction, in loop number loopIndex.</summary>
        internal abstract void Apply(float easedFraction, int loopIndex);

        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Advances by dt seconds. Callbacks may start or kill tweens.</summary>
        internal void Step(float dt)
        {
            if (!active || paused) return;
            if (TargetDestroyed()) { active = false; return; }
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                DoStartup();
                if (!active) return;
            }
            position += dt;
            Advance();
        }

        private void DoStartup()
        {
            started = true;
            float distance = Startup();
            if (isSpeedBased)
            {
                float speed = duration;
                if (distance <= 0f) duration = 0f;
                else if (speed <= 0f) duration = float.PositiveInfinity;
                else duration = distance / speed;
            }
            Invoke(onStart);
        }

        private void Advance()
        {
            if (duration <= 0f)
            {
                if (loops == -1) { ApplyAt(1f); return; }
                Finish();
                return;
            }
            if (position >= duration)
            {
                int whole = (int)Math.Min(position / duration, int.MaxValue / 2);
                if (loops != -1)
                {
                    int remaining = loops - 1 - completedLoops;
                    if (whole > remaining) { completedLoops = loops - 1; Finish(); return; }
                }
                completedLoops += whole;
                position -= whole * duration;
                if (position < 0f) position = 0f;
                if (loops != -1 && completedLoops >= loops - 1 && position >= duration) { Finish(); return; }
            }
            ApplyAt(position / duration);
        }

        private void ApplyAt(float t)
        {
            bool backwards = loopType == LoopType.Yoyo && (completedLoops % 2 == 1);
            float e = Evaluate(backwards ? 1f - t : t);
            Apply(e, loopType == LoopType.Incremental ? completedLoops : 0);
        }

        private void Finish()
        {
            if (loops != -1) completedLoops = Math.Max(loops - 1, 0);
            ApplyAt(1f);
            active = false;
            Invoke(onComplete);
        }

        /// <summary>Kill(complete: true): jumps to the end and fires OnComplete (not for infinite loops).</summary>
        internal void Complete()
        {
            if (!active) return;
            if (loops == -1) { active = false; return; }
            if (!started)
            {
                DoStartup();
                if (!active) return;
            }
            Finish();
        }

        /// <summary>Rewind: back to the start values of the first loop, and paused.</summary>
        internal void Rewind()
        {
            if (!active) return;
            if (started) Apply(Evaluate(0f), 0);
            paused = true;
        }

        internal float Evaluate(float t)
        {
            if (useEaseCurve) return easeCurve != null ? easeCurve.Evaluate(t) : t;
            switch (easeType)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI * 0.5);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI * 0.5);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                default: return t;
            }
        }

        private static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // As DOTween's safe mode does: the error is reported and the other tweens go on.
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    /// <summary>Static entry points.</summary>
    public static class DOTween
    {
        /// <summary>Kills the tweens whose target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.KillByTarget(targetOrId, complete);
        }

        /// <summary>Tweens a float from getter() to endValue through setter.</summary>
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new TweenerCore<float, float, FloatOptions>(null, duration);
            float start = 0f;
            t.startup = tw => { start = getter(); return Math.Abs(endValue - start); };
            t.apply = (tw, e, loop) => setter(start + (endValue - start) * (e + loop));
            return TweenManager.Add(t);
        }
    }

    /// <summary>Settings chained on a tween (generic, so the tween's own type is kept).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null) return t;
            t.easeType = ease;
            t.useEaseCurve = false;
            return t;
        }

        /// <summary>Eases by animCurve.Evaluate(t), t going 0..1 over the tween.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null) return t;
            t.easeCurve = animCurve;
            t.useEaseCurve = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t.started) return t;
            t.delay = delay;
            return t;
        }

        /// <summary>The duration given at creation is read as a speed (units, or degrees, per second).</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            return SetSpeedBased(t, true);
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (t == null || t.started) return t;
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null) return t;
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null) return t;
            t.onComplete = action;
            return t;
        }

        /// <summary>closePath: the path goes back to where it started.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (t == null || t.started) return t;
            t.plugOptions.isClosedPath = closePath;
            return t;
        }

        /// <summary>
        /// Turns the target to face along the path. lookAhead is the fraction of the path ahead to
        /// look at (a tiny minimum applies). In the 2D modes the target turns about Z so that its
        /// local X points along the path, and is then turned further by
        /// LookRotation(forwardDirection, up): with forwardDirection (0,0,1) and up (-1,0,0), as the
        /// game passes, that is +90 degrees, so the local -Y axis (the sprites' nose, as in the
        /// game's own "angle + 90" turns) points along the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t == null || t.started) return t;
            t.plugOptions.orientType = OrientType.ToPath;
            t.plugOptions.lookAhead = lookAhead < PathOptions.MinLookAhead ? PathOptions.MinLookAhead : lookAhead;
            bool customForward = forwardDirection != null && forwardDirection.Value != Vector3.zero;
            bool customUp = up != null && up.Value != Vector3.zero;
            t.plugOptions.hasCustomForwardDirection = customForward || customUp;
            if (t.plugOptions.hasCustomForwardDirection)
            {
                t.plugOptions.forward = Quaternion.LookRotation(
                    customForward ? forwardDirection.Value : Vector3.forward, customUp ? up.Value : Vector3.up);
            }
            return t;
        }
    }

    /// <summary>Tween shortcuts on Transform, and DOKill on any Component.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillByTarget(target, complete);
        }

        /// <summary>Rewinds and pauses the tweens whose target is this component; returns how many.</summary>
        public static int DORewind(this Component target)
        {
            return TweenManager.RewindByTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, duration, snapping, endValue, () => target.position, v => target.position = v);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, duration, snapping, endValue, () => target.position.x,
                x => { Vector3 p = target.position; p.x = x; target.position = p; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, duration, snapping, endValue, () => target.position.y,
                y => { Vector3 p = target.position; p.y = y; target.position = p; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, duration, snapping, endValue, () => target.localPosition, v => target.localPosition = v);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, duration, snapping, endValue, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, duration, false, endValue, () => target.localScale, v => target.localScale = v);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTween(target, duration, endValue, mode, () => target.rotation, q => target.rotation = q);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTween(target, duration, endValue, mode, () => target.localRotation, q => target.localRotation = q);
        }

        /// <summary>Moves along the waypoints, starting from the target's position when the tween starts.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, path, duration, pathType, pathMode, resolution, false);
        }

        /// <summary>As DOPath, in the parent's space (localPosition).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, path, duration, pathType, pathMode, resolution, true);
        }

        // ---- builders shared with the module shortcuts ----

        internal static TweenerCore<Vector3, Vector3, VectorOptions> VectorTween(object target, float duration, bool snapping, Vector3 endValue, Func<Vector3> get, Action<Vector3> set)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration);
            Vector3 start = Vector3.zero;
            t.startup = tw => { start = get(); return (endValue - start).magnitude; };
            t.apply = (tw, e, loop) =>
            {
                Vector3 v = start + (endValue - start) * (e + loop);
                if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                set(v);
            };
            return TweenManager.Add(t);
        }

        internal static TweenerCore<T1, T2, TOpt> AxisTween<T1, T2, TOpt>(object target, float duration, bool snapping, float endValue, Func<float> get, Action<float> set) where TOpt : struct
        {
            var t = new TweenerCore<T1, T2, TOpt>(target, duration);
            float start = 0f;
            t.startup = tw => { start = get(); return Math.Abs(endValue - start); };
            t.apply = (tw, e, loop) =>
            {
                float v = start + (endValue - start) * (e + loop);
                set(snapping ? (float)Math.Round(v) : v);
            };
            return TweenManager.Add(t);
        }

        private static TweenerCore<Vector3, Vector3, VectorOptions> AxisTween(Transform target, float duration, bool snapping, float endValue, Func<float> get, Action<float> set)
        {
            return AxisTween<Vector3, Vector3, VectorOptions>(target, duration, snapping, endValue, get, set);
        }

        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> RotateTween(Transform target, float duration, Vector3 endValue, RotateMode mode, Func<Quaternion> get, Action<Quaternion> set)
        {
            var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration);
            Vector3 start = Vector3.zero, change = Vector3.zero;
            t.startup = tw =>
            {
                start = get().eulerAngles;
                change = endValue - start;
                if (mode == RotateMode.Fast)
                    change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                return change.magnitude;
            };
            t.apply = (tw, e, loop) => set(Quaternion.Euler(start + change * (e + loop)));
            return TweenManager.Add(t);
        }

        /// <summary>An angle difference brought into [-180, 180].</summary>
        private static float Shortest(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            else if (a < -180f) a += 360f;
            return a;
        }

        private static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode, int resolution, bool local)
        {
            var path = new Path(pathType, waypoints, resolution);
            var t = new TweenerCore<Vector3, Path, PathOptions>(target, duration);
            t.plugOptions.mode = pathMode;
            t.plugOptions.useLocalPosition = local;
            t.startup = tw =>
            {
                path.Build(local ? target.localPosition : target.position, tw.plugOptions.isClosedPath);
                return path.length;
            };
            t.apply = (tw, e, loop) =>
            {
                Vector3 offset = loop == 0 ? Vector3.zero : (path.EndPoint - path.StartPoint) * loop;
                Vector3 pos = path.GetPoint(e) + offset;
                if (local) target.localPosition = pos; else target.position = pos;
                if (tw.plugOptions.orientType == OrientType.ToPath) Orient(target, path, tw.plugOptions, e, pos, offset);
            };
            return TweenManager.Add(t);
        }

        private static void Orient(Transform target, Path path, PathOptions o, float perc, Vector3 pos, Vector3 offset)
        {
            float ahead = perc + o.lookAhead;
            if (ahead > 1f) ahead = o.isClosedPath ? ahead - 1f : 1f;
            Vector3 from = pos;
            Vector3 to = path.GetPoint(ahead) + offset;
            if ((to - from).sqrMagnitude < 1e-12f)
            {
                // At the end of an open path: keep the last direction of travel.
                from = path.GetPoint(Math.Max(perc - o.lookAhead, 0f)) + offset;
                to = pos;
                if ((to - from).sqrMagnitude < 1e-12f) return;
            }
            if (o.useLocalPosition && target.parent != null)
            {
                from = target.parent.TransformPoint(from);
                to = target.parent.TransformPoint(to);
            }
            Vector3 dir = to - from;
            Quaternion rot;
            if (o.mode == PathMode.Full3D)
            {
                rot = Quaternion.LookRotation(dir, target.up);
            }
            else
            {
                float rotZ = (float)(Math.Atan2(dir.y, dir.x) * (180.0 / Math.PI));
                if (rotZ < 0f) rotZ += 360f;
                float rotY = 0f;
                if (o.mode == PathMode.Sidescroller2D)
                {
                    // Facing left is a half turn about Y, keeping the sprite upright.
                    rotY = dir.x < 0f ? 180f : 0f;
                    if (rotZ > 90f && rotZ < 270f) rotZ = 180f - rotZ;
                }
                rot = Quaternion.Euler(0f, rotY, rotZ);
            }
            if (o.hasCustomForwardDirection) rot = rot * o.forward;
            target.rotation = rot;
        }
    }

    /// <summary>Shortcuts on UI RectTransforms.</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.AxisTween<Vector2, Vector2, VectorOptions>(target, duration, snapping, endValue,
                () => target.anchoredPosition.x,
                x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; });
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.AxisTween<Vector2, Vector2, VectorOptions>(target, duration, snapping, endValue,
                () => target.anchoredPosition.y,
                y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; });
        }
    }

    /// <summary>Shortcuts on SpriteRenderers.</summary>
    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var t = new TweenerCore<Color, Color, ColorOptions>(target, duration);
            Color start = new Color(0f, 0f, 0f, 0f);
            t.startup = tw =>
            {
                start = target.color;
                float dr = endValue.r - start.r, dg = endValue.g - start.g, db = endValue.b - start.b, da = endValue.a - start.a;
                return (float)Math.Sqrt(dr * dr + dg * dg + db * db + da * da);
            };
            t.apply = (tw, e, loop) =>
            {
                float k = e + loop;
                target.color = new Color(start.r + (endValue.r - start.r) * k, start.g + (endValue.g - start.g) * k,
                    start.b + (endValue.b - start.b) * k, start.a + (endValue.a - start.a) * k);
            };
            return TweenManager.Add(t);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of a T1 value toward a T2 end value, with TPlugOptions settings.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TPlugOptions plugOptions;
        internal Func<TweenerCore<T1, T2, TPlugOptions>, float> startup;
        internal Action<TweenerCore<T1, T2, TPlugOptions>, float, int> apply;

        internal TweenerCore(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override float Startup() { return startup(this); }

        internal override void Apply(float easedFraction, int loopIndex) { apply(this, easedFraction, loopIndex); }
    }

    /// <summary>The list of live tweens, advanced once a frame by DOTweenComponent.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;
        private static bool updating;

        internal static T Add<T>(T t) where T : Tween
        {
            EnsureComponent();
            tweens.Add(t);
            return t;
        }

        private static void EnsureComponent()
        {
            if (component != null) return;
            // The manager is DontDestroyOnLoad, so it only goes when the whole engine is reset
            // (Engine.Reset, between tests): the tweens of that earlier run go with it.
            if (!ReferenceEquals(component, null)) tweens.Clear();
            var go = new GameObject("[DOTween]");
            component = go.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        /// <summary>
        /// Steps the tweens alive at the start of the call; tweens made by callbacks wait for the
        /// next frame, and killed ones are dropped afterwards.
        /// </summary>
        internal static void Update(float dt)
        {
            if (updating) return;
            updating = true;
            try
            {
                Tween[] snapshot = tweens.ToArray();
                for (int i = 0; i < snapshot.Length; i++)
                {
                    Tween t = snapshot[i];
                    try
                    {
                        t.Step(dt);
                    }
                    catch (Exception e)
                    {
                        // A target that broke mid-tween: the tween is dropped, as DOTween's safe mode does.
                        t.active = false;
                        Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    }
                }
            }
            finally
            {
                tweens.RemoveAll(x => !x.active);
                updating = false;
            }
        }

        internal static int KillByTarget(object target, bool complete)
        {
            if (target == null) return 0;
            int count = 0;
            Tween[] snapshot = tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween t = snapshot[i];
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                count++;
                if (complete) t.Complete();
                t.active = false;
            }
            if (!updating) tweens.RemoveAll(x => !x.active);
            return count;
        }

        internal static int RewindByTarget(object target)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                count++;
                t.Rewind();
            }
            return count;
        }
    }

    /// <summary>The hidden manager: its Update advances every tween by the scaled frame time.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public enum OrientType
    {
        None = 0,
        ToPath = 1
    }

    public struct PathOptions
    {
        internal const float MinLookAhead = 0.0001f;

        internal PathMode mode;
        internal OrientType orientType;
        internal bool isClosedPath;
        internal float lookAhead;
        internal bool hasCustomForwardDirection;
        internal Quaternion forward;
        internal bool useLocalPosition;
    }

    public struct VectorOptions { }

    public struct QuaternionOptions { }

    public struct FloatOptions { }

    public struct ColorOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A path through the start position and the waypoints, walked at constant speed: an arc-length
    /// table (resolution steps per Catmull-Rom segment) maps a 0..1 fraction to a point.
    /// </summary>
    public class Path
    {
        private readonly PathType type;
        private readonly Vector3[] waypoints;
        private readonly int subdivisions;

        private Vector3[] points = new Vector3[0];
        private bool closed;
        private float[] tableLength;   // arc length at each table entry
        private int[] tableSegment;    // segment of each entry (entry 0: segment 0)
        private float[] tableT;        // parameter within that segment
        internal float length;

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            this.waypoints = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
            subdivisions = type == PathType.Linear ? 1 : Math.Max(resolution, 1);
        }

        internal Vector3 StartPoint { get { return points.Length > 0 ? points[0] : Vector3.zero; } }

        internal Vector3 EndPoint { get { return points.Length > 0 ? points[points.Length - 1] : Vector3.zero; } }

        /// <summary>The path begins at start (the target's position when the tween starts).</summary>
        internal void Build(Vector3 start, bool closePath)
        {
            closed = closePath && waypoints.Length > 0;
            var list = new List<Vector3>(waypoints.Length + 2);
            list.Add(start);
            list.AddRange(waypoints);
            if (closed) list.Add(start);
            points = list.ToArray();

            int segments = points.Length - 1;
            int entries = segments * subdivisions + 1;
            tableLength = new float[entries];
            tableSegment = new int[entries];
            tableT = new float[entries];
            length = 0f;
            Vector3 prev = points[0];
            int n = 1;
            for (int s = 0; s < segments; s++)
            {
                for (int k = 1; k <= subdivisions; k++, n++)
                {
                    float u = (float)k / subdivisions;
                    Vector3 p = Evaluate(s, u);
                    length += (p - prev).magnitude;
                    prev = p;
                    tableLength[n] = length;
                    tableSegment[n] = s;
                    tableT[n] = u;
                }
            }
        }

        /// <summary>The point at a fraction (0..1, clamped) of the path's length.</summary>
        internal Vector3 GetPoint(float perc)
        {
            if (points.Length == 0) return Vector3.zero;
            if (points.Length == 1 || length <= 0f) return points[0];
            if (perc <= 0f) return points[0];
            if (perc >= 1f) return points[points.Length - 1];
            float target = perc * length;
            int lo = 0, hi = tableLength.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (tableLength[mid] < target) lo = mid; else hi = mid;
            }
            float span = tableLength[hi] - tableLength[lo];
            float f = span > 0f ? (target - tableLength[lo]) / span : 0f;
            float t1 = tableT[hi];
            float t0 = t1 - 1f / subdivisions;
            return Evaluate(tableSegment[hi], t0 + (t1 - t0) * f);
        }

        private Vector3 Evaluate(int segment, float u)
        {
            Vector3 p1 = points[segment], p2 = points[segment + 1];
            if (type == PathType.Linear) return p1 + (p2 - p1) * u;
            Vector3 p0 = Control(segment - 1), p3 = Control(segment + 2);
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        /// <summary>Catmull-Rom neighbour: wraps round a closed path, repeats the end of an open one.</summary>
        private Vector3 Control(int i)
        {
            int last = points.Length - 1;
            if (i >= 0 && i <= last) return points[i];
            if (closed && last >= 2)
                return i < 0 ? points[last - 1] : points[1];
            return i < 0 ? points[0] : points[last];
        }
    }
}
