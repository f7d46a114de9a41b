// Stand-in for Unity's 2D physics (Box2D): rigidbodies move by their velocity each step; trigger
// colliders (circle, box; capsule as a box) that overlap send OnTriggerEnter2D/Stay2D/Exit2D to the
// scripts of both objects; Raycast, CircleCast and OverlapCircle queries over the same colliders.
// No gravity and no solid contacts: the game only uses triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        /// <summary>The game's own layers get the free slots from 8 on, in the order they are first named.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
            for (int i = 8; i < 32; i++)
            {
                // A name not yet known takes the first free slot from 8 on, skipping 17, and later
                // calls return that slot. Unity returns -1 for any name not set up in its layer
                // settings. Here -1 comes only once every slot from 8 to 31 is taken.
                if (s_Names[i] == null && i != 17)
                {
                    s_Names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// A new collider here starts as a trigger. In Unity, isTrigger starts as false.
        /// </summary>
        public bool isTrigger { get; set; } = true;
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            get
            {
                Physics2D.Shape s = Physics2D.ShapeOf(this);
                return new Bounds(new Vector3(s.center.x, s.center.y, 0f), new Vector3(s.extent.x * 2f, s.extent.y * 2f, 0f));
            }
        }

    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        bool m_Sleeping;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; m_Sleeping = false; }
        }

        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector2.zero;
            angularVelocity = 0f;
        }

        public void WakeUp() { m_Sleeping = false; }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float m = mass <= 0f ? 1f : mass;
            velocity += mode == ForceMode2D.Impulse ? force / m : force / m * Time.deltaTime;
        }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            angularVelocity += mode == ForceMode2D.Impulse ? torque : torque * Time.deltaTime;
            m_Sleeping = false;
        }

        internal void Integrate(float dt)
        {
            if (m_Sleeping || !simulated || bodyType == RigidbodyType2D.Static) return;
            if (drag > 0f) m_Velocity *= 1f / (1f + drag * dt);
            if (m_Velocity.x != 0f || m_Velocity.y != 0f)
                transform.position += new Vector3(m_Velocity.x * dt, m_Velocity.y * dt, 0f);
            if (angularVelocity != 0f)
                transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, angularVelocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static bool queriesHitTriggers { get; set; } = true;

        internal struct Shape
        {
            public Vector2 center;
            public Vector2 extent;     // half size (box) or radius in x (circle)
            public Vector2 axisX, axisY;
            public bool circle;
        }

        static HashSet<long> s_Contacts = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            s_Contacts.Clear();
            s_Pairs.Clear();
        }

        internal static Shape ShapeOf(Collider2D c)
        {
            Transform t = c.transform;
            Vector3 scale = t.lossyScale;
            Shape s = new Shape();
            s.center = t.TransformPoint(new Vector3(c.offset.x, c.offset.y, 0f));
            if (c is CircleCollider2D cc)
            {
                s.circle = true;
                float r = cc.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
                s.extent = new Vector2(r, r);
                return s;
            }
            // A capsule is tested as its bounding box. A polygon, or any other collider type, is
            // tested as a unit box scaled by the transform. Unity tests the true outline of each.
            Vector2 size = c is BoxCollider2D b ? b.size : c is CapsuleCollider2D cap ? cap.size : Vector2.one;
            s.extent = new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
            Quaternion rot = t.rotation;
            Vector3 ax = rot * Vector3.right, ay = rot * Vector3.up;
            s.axisX = new Vector2(ax.x, ax.y).normalized;
            s.axisY = new Vector2(ay.x, ay.y).normalized;
            return s;
        }

        static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is Collider2D col && col.enabled) list.Add(col);
            }
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb != null) rb.Integrate(dt);
            }

            List<Collider2D> cols = LiveColliders();
            Shape[] shapes = new Shape[cols.Count];
            for (int i = 0; i < cols.Count; i++) shapes[i] = ShapeOf(cols[i]);
            HashSet<long> now = new HashSet<long>();
            List<long> entered = new List<long>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Unity reports a trigger pair only when at least one of the two has a
                    // Rigidbody2D. This stub reports any overlapping pair in which either collider
                    // is a trigger, whether or not a body is present.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (!Intersects(shapes[i], shapes[j])) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    now.Add(key);
                    s_Pairs[key] = ia < ib ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
                    if (!s_Contacts.Contains(key)) entered.Add(key);
                }
            }
            HashSet<long> previous = s_Contacts;
            s_Contacts = now;
            foreach (long key in previous)
            {
                if (now.Contains(key)) continue;
                KeyValuePair<Collider2D, Collider2D> p = s_Pairs[key];
                s_Pairs.Remove(key);
                Send(p.Key, p.Value, "OnTriggerExit2D");
            }
            foreach (long key in now)
            {
                if (entered.Contains(key)) continue;
                KeyValuePair<Collider2D, Collider2D> p = s_Pairs[key];
                Send(p.Key, p.Value, "OnTriggerStay2D");
            }
            foreach (long key in entered)
            {
                KeyValuePair<Collider2D, Collider2D> p = s_Pairs[key];
                if (!p.Key.isActiveAndEnabled || !p.Value.isActiveAndEnabled) continue;
                Send(p.Key, p.Value, "OnTriggerEnter2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (self == null || other == null) return;
            GameObject go = self.gameObject;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Engine.CallMessage(mb, message, other);
            Rigidbody2D rb = go.GetComponent<Rigidbody2D>() == null ? self.attachedRigidbody : null;
            if (rb != null && rb.gameObject != go)
                foreach (Component c in rb.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) Engine.CallMessage(mb, message, other);
        }

        // ---- geometry ----

        static bool Intersects(Shape a, Shape b)
        {
            if (a.circle && b.circle)
                return (a.center - b.center).sqrMagnitude <= (a.extent.x + b.extent.x) * (a.extent.x + b.extent.x);
            if (a.circle) return Overlaps(b, a.center, a.extent.x);
            if (b.circle) return Overlaps(a, b.center, b.extent.x);
            Vector2[] axes = { a.axisX, a.axisY, b.axisX, b.axisY };
            foreach (Vector2 axis in axes)
            {
                float ra = a.extent.x * Mathf.Abs(Vector2.Dot(a.axisX, axis)) + a.extent.y * Mathf.Abs(Vector2.Dot(a.axisY, axis));
                float rb = b.extent.x * Mathf.Abs(Vector2.Dot(b.axisX, axis)) + b.extent.y * Mathf.Abs(Vector2.Dot(b.axisY, axis));
                if (Mathf.Abs(Vector2.Dot(b.center - a.center, axis)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>Whether a circle of radius r at p overlaps the shape.</summary>
        internal static bool Overlaps(Shape s, Vector2 p, float r)
        {
            if (s.circle) return (p - s.center).sqrMagnitude <= (s.extent.x + r) * (s.extent.x + r);
            Vector2 d = p - s.center;
            float lx = Mathf.Clamp(Vector2.Dot(d, s.axisX), -s.extent.x, s.extent.x);
            float ly = Mathf.Clamp(Vector2.Dot(d, s.axisY), -s.extent.y, s.extent.y);
            Vector2 closest = s.center + s.axisX * lx + s.axisY * ly;
            return (p - closest).sqrMagnitude <= r * r;
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        /// <summary>Casts a circle of radius r along a ray, in steps fine enough for the game's shapes; hits sorted by distance.</summary>
        static List<RaycastHit2D> Cast(Vector2 origin, float r, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            // Any distance above 100, infinity included, is cut to 100, so nothing beyond it is
            // hit. Unity casts have no such limit.
            if (float.IsInfinity(distance) || distance > 100f) distance = 100f;
            foreach (Collider2D c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                Shape s = ShapeOf(c);
                const float step = 0.02f;
                // Each shape is sampled every 0.02 along the ray. The reported point and distance
                // can lag the true contact by up to one step, and a plain ray can miss a shape
                // thinner than a step. Unity computes exact hits.
                for (float t = 0f; t <= distance; t += step)
                {
                    Vector2 p = origin + dir * t;
                    if (Overlaps(s, p, r))
                    {
                        // The normal here always points back along the ray. Unity returns the
                        // surface normal at the contact point.
                        hits.Add(new RaycastHit2D { collider = c, point = p, distance = t, fraction = distance > 0f ? t / distance : 0f, normal = -dir });
                        break;
                    }
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, -5); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -5); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, 0f, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, 0f, direction, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, radius, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -5); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders())
                if (InMask(c, layerMask) && Overlaps(ShapeOf(c), point, radius)) list.Add(c);
            return list.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results) { return OverlapCircleNonAlloc(point, radius, results, -5); }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }
    }
}
