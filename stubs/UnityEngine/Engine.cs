// Stand-in for the Unity player loop: the part of the engine that calls the game's scripts. It keeps
// the live objects, runs Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, coroutines,
// destruction at frame end, the 2D physics step and scene loads. It is not Unity API: the host calls
// Engine.Step once a frame and gives Engine.SceneBuilder, which creates a named scene's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds the objects of a scene by name (the host's part of Unity's scene files).</summary>
        public static Action<string> SceneBuilder;

        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, GameObject> s_BlankPrefabs = new Dictionary<string, GameObject>();
        internal static string s_SceneName;
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;
        static bool s_Loading;
        static bool s_InFrame;

        public static string ActiveScene { get { return s_SceneName; } }

        /// <summary>A GameObject that is an asset, like a prefab: it never runs, Instantiate copies it into the scene.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        /// <summary>
        /// A blank object standing where a scene would hold one the host does not build: asked for a
        /// child it lacks (by index or name) or a component it lacks, it grows one.
        /// </summary>
        public static GameObject NewPlaceholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.m_Placeholder = true;
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Called with each component added to an object before it wakes (the host fills its fields).</summary>
        public static Action<Component> ComponentAdded;

        /// <summary>The blank placeholder prefab for a resource path nothing supplies.</summary>
        public static GameObject BlankPrefab(string path)
        {
            GameObject go;
            if (!s_BlankPrefabs.TryGetValue(path, out go) || go == null)
            {
                s_BlankPrefabs[path] = go = NewPrefab(path);
                go.m_Placeholder = true;
            }
            return go;
        }

        /// <summary>Loads a scene now (the host's first scene), as the player does at start.</summary>
        public static void LoadScene(string name)
        {
            s_PendingScene = name;
            s_PendingOp = null;
            DoSceneLoad();
        }

        /// <summary>Runs one frame of dt unscaled seconds.</summary>
        public static void Step(float dt)
        {
            s_InFrame = true;
            try
            {
                Input.NextFrame();
                Time.unscaledDeltaTime = dt;
                Time.unscaledTime += dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.frameCount++;

                // Physics advances once per frame by the whole scaled delta, and FixedUpdate is
                // never called. Unity steps physics and FixedUpdate in slices of fixedDeltaTime.
                if (Time.deltaTime > 0f) Physics2D.Step(Time.deltaTime);

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled && !mb.m_Destroyed)
                    {
                        mb.m_Started = true;
                        Call(mb, "Start");
                    }
                }
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "Update");
                RunCoroutines(false);
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "LateUpdate");
                RunCoroutines(true);
                ProcessDestroyQueue();
                if (s_PendingScene != null && (s_PendingOp == null || s_PendingOp.allowSceneActivation)) DoSceneLoad();
                else if (s_PendingOp != null) s_PendingOp.m_Progress = 0.9f;
                PlayerPrefs.Flush();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        /// <summary>Forgets every object and resets time, for a fresh start in the same process (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_All.ToArray())
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_All.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_BlankPrefabs.Clear();
            s_PendingScene = null;
            s_PendingOp = null;
            s_SceneName = null;
            Physics2D.Reset();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        internal static IEnumerable<GameObject> AllGameObjects() { return s_All.ToArray(); }

        internal static void Register(GameObject go)
        {
            s_All.Add(go);
            s_Roots.Add(go);
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_PendingScene = name;
            s_PendingOp = op;
            if (!s_InFrame) DoSceneLoad();
        }

        static void DoSceneLoad()
        {
            string name = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = null;
            s_PendingOp = null;
            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_DontDestroy && !root.m_IsAsset && !root.m_Destroyed) DestroyNow(root);
            s_SceneName = name;
            int before = s_All.Count;
            s_Loading = true;
            try
            {
                if (SceneBuilder != null) SceneBuilder(name);
                else Debug.LogError("No scene builder for scene " + name);
            }
            finally
            {
                s_Loading = false;
            }
            foreach (GameObject go in s_All.GetRange(before, s_All.Count - before))
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.activeInHierarchy) ActivateTree(go);
            if (op != null)
            {
                op.m_Progress = 1f;
                op.m_Done = true;
            }
        }

        // ---- life cycle ----

        internal static void OnComponentAdded(Component c)
        {
            ComponentAdded?.Invoke(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_Behaviours.Add(mb);
            if (s_Loading || !c.m_GameObject.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (s_Loading) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Sleep(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        static void Sleep(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void EnableBehaviour(MonoBehaviour mb) { if (!s_Loading) Wake(mb); }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // ---- messages by reflection ----

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> table;
            if (!s_Methods.TryGetValue(type, out table)) s_Methods[type] = table = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (table.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            table[name] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static readonly HashSet<string> s_LoggedErrors = new HashSet<string>();

        /// <summary>An exception a script throws is logged and the game goes on, as in Unity; one that recurs (each frame, say) is logged once, as the console collapses it.</summary>
        static void LogException(Exception e)
        {
            if (s_LoggedErrors.Add(e.GetType().Name + e.Message + e.StackTrace)) Debug.LogError(e);
        }

        // ---- coroutines ----

        internal static void Advance(Coroutine co)
        {
            try
            {
                while (!co.m_Done)
                {
                    IEnumerator top = co.m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0)
                        {
                            co.Stop();
                            return;
                        }
                        continue;
                    }
                    object y = top.Current;
                    if (y is IEnumerator nested)
                    {
                        co.m_Stack.Push(nested);
                        if (nested is CustomYieldInstruction)
                        {
                            co.m_Wait = null;
                            co.m_YieldFrame = Time.frameCount;
                            return;
                        }
                        continue;
                    }
                    co.m_Wait = y;
                    co.m_YieldFrame = Time.frameCount;
                    if (y is WaitForSeconds w) co.m_ResumeTime = Time.time + w.m_Seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                co.Stop();
                LogException(e);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) continue;
                object w = co.m_Wait;
                bool ready;
                // With no fixed step in this loop, a WaitForFixedUpdate falls through to the last
                // case and resumes on the next frame's pass, like a yield of null.
                if (endOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame) ready = false;
                else if (co.m_YieldFrame >= Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.m_ResumeTime;
                else if (w is Coroutine other) ready = other.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= Time.time);
            s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            // An asset object such as a prefab is destroyed here like any other. Unity's
            // DestroyImmediate refuses to destroy assets unless explicitly allowed and logs an
            // error.
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                return;
            }
            Component c = obj as Component;
            // A Transform is only marked destroyed and stays in the component list. Unity does not
            // permit destroying a Transform and logs an error instead.
            if (c == null || c is Transform)
            {
                obj.m_Destroyed = true;
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    s_Behaviours.Remove(mb);
                }
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            go.m_Destroyed = true;
            s_All.Remove(go);
            s_Roots.Remove(go);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool placed)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(source, map);
            copy.m_Name = source.m_Name + "(Clone)";
            Transform t = copy.m_Transform;
            if (parent != null)
            {
                s_Roots.Remove(copy);
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null && worldSpace)
            {
                t.position = source.m_Transform.position;
                t.rotation = source.m_Transform.rotation;
            }
            foreach (KeyValuePair<object, object> pair in map) CopyFields(pair.Key, pair.Value, map);
            if (copy.activeInHierarchy) ActivateTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.m_Name, false);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.m_Placeholder = source.m_Placeholder;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            if (source.m_Transform is RectTransform) SwapToRectTransform(copy);
            Transform st = source.m_Transform, ct = copy.m_Transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            map[st] = ct;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (n is MonoBehaviour mb) s_Behaviours.Add(mb);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CopyTree(child.m_GameObject, map);
                s_Roots.Remove(cc);
                cc.m_Transform.m_Parent = ct;
                ct.m_Children.Add(cc.m_Transform);
            }
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_Fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static readonly object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is GameObject || from is Transform) return;
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), f.FieldType, map, 0, from.GetType().Assembly == typeof(Engine).Assembly);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, bool standIn)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                object n;
                return map.TryGetValue(o, out n) ? n : o;
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            if (depth > 8) return Skip;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e = CopyValue(arr.GetValue(i), type.GetElementType(), map, depth + 1, standIn);
                    if (e != Skip) copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type et = type.GetGenericArguments()[0];
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, et, map, depth + 1, standIn);
                    list.Add(e == Skip ? null : e);
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { return standIn ? v : Skip; }
                foreach (FieldInfo f in SerializedFields(type))
                {
                    object e = CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, standIn);
                    if (e != Skip) f.SetValue(copy, e);
                }
                return copy;
            }
            return standIn ? v : Skip;
        }

        internal static void SwapToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---- small math the core needs ----

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        /// <summary>
        /// Only the angle between the xy projections of the two vectors is used, and the result
        /// turns about z alone. Unity's Quaternion.FromToRotation works in full 3D.
        /// </summary>
        internal static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            float angle = Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x);
            return Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg);
        }
    }
}
