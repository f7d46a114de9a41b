// Stand-in for UnityEngine's platform services and assets: PlayerPrefs (a JSON file under
// Application.persistentDataPath), Application, Screen, Resources (text files from the
// project's Resources folder, blank placeholders for the rest), TextAsset,
// Sprite, Texture/Texture2D, Material, Input (driven by the host), JsonUtility (on Newtonsoft.Json,
// fields only, as Unity's serializer), the inspector attributes, the platform enums, and the
// Android bridge (AndroidJavaClass/Object/Proxy: the device is not here, calls are logged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // ---- inspector attributes ----

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    // ---- platform enums (Unity's values) ----

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
        K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
        U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    // ---- PlayerPrefs ----

    /// <summary>
    /// Int, float and string values by key, kept in PlayerPrefs.json under
    /// Application.persistentDataPath (loaded on first use). A key holds one type, as in Unity:
    /// reading it as another type gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        const string k_FileName = "PlayerPrefs.json";
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        static bool s_Dirty;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) s_Values = Load();
                return s_Values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, k_FileName); } }

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);
            string path = FilePath;
            if (!File.Exists(path)) return values;
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(path));
                foreach (JProperty p in root.Properties())
                {
                    switch (p.Value.Type)
                    {
                        case JTokenType.Integer: values[p.Name] = p.Value.Value<int>(); break;
                        case JTokenType.Float: values[p.Name] = p.Value.Value<float>(); break;
                        case JTokenType.String: values[p.Name] = p.Value.Value<string>(); break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        static void Write()
        {
            JObject root = new JObject();
            List<string> keys = new List<string>(s_Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = s_Values[key];
                if (v is int i) root[key] = i;
                else if (v is float f) root[key] = new JValue(FloatToDouble(f));
                else root[key] = (string)v;
            }
            string path = FilePath;
            try
            {
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, root.ToString(Formatting.Indented));
                File.Move(tmp, path, true);
                s_Dirty = false;
            }
            catch (Exception e)
            {
                // Tried again on the next change or Save, not every frame.
                s_Dirty = false;
                Debug.LogError("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }

        // The double that prints as the float does (0.1f is written 0.1, not 0.10000000149011612).
        static double FloatToDouble(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) return f;
            return double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock)
            {
                Values[key] = value;
                s_Dirty = true;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (key != null && Values.Remove(key)) s_Dirty = true;
            }
        }

        /// <summary>Writes the values to the file now.</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values != null) Write();
            }
        }

        /// <summary>Stand-in only: writes the file if anything changed (the engine calls it after each frame).</summary>
        public static void Flush()
        {
            lock (s_Lock)
            {
                if (s_Values != null && s_Dirty) Write();
            }
        }

        /// <summary>Stand-in only: forgets the values in memory (unsaved changes too); the next use reads the file again.</summary>
        public static void Reload()
        {
            lock (s_Lock)
            {
                s_Values = null;
                s_Dirty = false;
            }
        }
    }

    // ---- Application, Screen ----

    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>
        /// Where saved data goes. Stand-in: settable; by default the VELDANIA_DATA environment
        /// variable, else "VeldaniaData" under the current directory. Created on demand.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("VELDANIA_DATA");
                    if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "VeldaniaData");
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
            set { s_PersistentDataPath = value; }
        }

        /// <summary>Android: the game runs its phone (player) code paths.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always English in this stub, whatever the host machine's language, while Unity reports
        /// the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// Always ReachableViaLocalAreaNetwork in this stub, with no check of the network, while
        /// Unity reports the device's connection and can give NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// This stub only stores the value. In Unity, setting it also asks the player to run at
        /// that frame rate, and -1 means the platform default.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen starts at a fixed 1080 by 1920 portrait size and changes only through
        /// SetResolution. Unity reports the real window or display size.
        /// </summary>
        static int s_Width = 1080;
        static int s_Height = 1920;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        /// <summary>
        /// The whole screen here, so no inset is ever applied. On a device with a notch or rounded
        /// corners, Unity returns a smaller rectangle.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }

        /// <summary>
        /// Only the size is recorded here. The fullscreen argument is ignored, and a width or
        /// height of zero or less leaves that side unchanged. Unity changes the actual display
        /// mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0) s_Width = width;
            if (height > 0) s_Height = height;
        }
    }

    // ---- assets ----

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                m_Text = reader.ReadToEnd();
            this.name = name;
        }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public override string ToString() { return m_Text; }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        internal Texture() { }

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>Takes the image's size from a PNG or JPEG header; other data keeps the size.</summary>
        public bool LoadImage(byte[] data)
        {
            // This stub decodes no pixels. It only reads a PNG or JPEG header for the size, for
            // example a PNG whose bytes 16 to 19 are 00 00 01 00 gives a width of 256.
            if (data == null || data.Length == 0) return false;
            int w, h;
            if (ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h))
            {
                m_Width = w;
                m_Height = h;
            }
            // Any non-empty data counts as success here, even if it is not an image. Unity's
            // LoadImage returns false for data it cannot decode.
            return true;
        }

        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return w > 0 && h > 0;
        }

        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                int len = (d[i + 2] << 8) | d[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        const float k_PixelsPerUnit = 100f;

        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;   // normalised, (0.5, 0.5) = centre

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = pivot;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        /// <summary>Local box in world units (100 pixels a unit), placed by the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                float w = m_Rect.width / k_PixelsPerUnit, h = m_Rect.height / k_PixelsPerUnit;
                Vector3 center = new Vector3((0.5f - m_Pivot.x) * w, (0.5f - m_Pivot.y) * h, 0f);
                return new Bounds(center, new Vector3(w, h, 0f));
            }
        }
    }

    public class Material : Object
    {
        internal Material() { }
    }

    /// <summary>
    /// Assets by path: text files come from Resources (any extension); a missing Sprite, AudioClip, Texture or Material is
    /// a blank placeholder named after the path, a missing prefab is Engine.BlankPrefab(path), and
    /// a missing text asset is null.
    /// </summary>
    public static class Resources
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static string s_Root;

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException("path");
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Normalize(path);
            lock (s_Lock)
            {
                string cacheKey = key + "|" + type.FullName;
                Object cached;
                if (s_Cache.TryGetValue(cacheKey, out cached) && cached != null) return cached;

                Object loaded = null;
                if (type.IsAssignableFrom(typeof(TextAsset))) loaded = LoadText(key);
                if (loaded == null) loaded = Placeholder(key, type);
                if (loaded == null)
                {
                    Debug.LogWarning("Resources.Load: nothing at \"" + key + "\" (" + type.Name + ")");
                    return null;
                }
                if (!(loaded is GameObject)) s_Cache[cacheKey] = loaded;
                return loaded;
            }
        }

        static string Normalize(string path)
        {
            return (path ?? "").Trim().Replace('\\', '/').Trim('/');
        }

        static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Sprite))
            {
                Sprite s = Sprite.Create(new Texture2D(100, 100) { name = path }, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
                s.name = path;
                return s;
            }
            if (type == typeof(AudioClip)) return new AudioClip(path, 0f);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100) { name = path };
            if (type == typeof(Material)) return new Material { name = path };
            if (type == typeof(GameObject)) return Engine.BlankPrefab(path);
            return null;
        }

        static TextAsset LoadText(string path)
        {
            string file = FindFile(path);
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
        }

        /// <summary>The Resources folder: VELDANIA_RESOURCES, else the first found walking up from the program and the current directory.</summary>
        static string Root()
        {
            if (s_Root != null && Directory.Exists(s_Root)) return s_Root;
            string env = Environment.GetEnvironmentVariable("VELDANIA_RESOURCES");
            if (!string.IsNullOrEmpty(env) && Directory.Exists(env)) return s_Root = Path.GetFullPath(env);
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "Resources");
                    if (Directory.Exists(candidate)) return s_Root = candidate;
                }
            }
            return null;
        }

        static string FindFile(string path)
        {
            string dir = Root();
            if (dir == null || path.Length == 0) return null;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = FindEntry(Directory.GetDirectories(dir), parts[i], false);
                if (dir == null) return null;
            }
            return FindEntry(Directory.GetFiles(dir), parts[parts.Length - 1], true);
        }

        // The entry named `name` (files: by name without extension), exact case first.
        static string FindEntry(string[] entries, string name, bool file)
        {
            string best = null;
            int bestRank = int.MaxValue;
            foreach (string e in entries)
            {
                string n = file ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (!string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = file ? Path.GetExtension(e).ToLowerInvariant() : "";
                if (ext == ".meta") continue;
                int rank = string.Equals(n, name, StringComparison.Ordinal) ? 0 : 100;
                if (file)
                {
                    int known = Array.IndexOf(s_TextExtensions, ext);
                    rank += known >= 0 ? known : 50;
                }
                if (rank < bestRank || (rank == bestRank && string.CompareOrdinal(e, best) < 0))
                {
                    best = e;
                    bestRank = rank;
                }
            }
            return best;
        }
    }

    // ---- Input ----

    public struct Touch
    {
        internal int m_FingerId;
        internal Vector2 m_Position;
        internal TouchPhase m_Phase;

        public int fingerId { get { return m_FingerId; } set { m_FingerId = value; } }
        public Vector2 position { get { return m_Position; } set { m_Position = value; } }
        public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
    }

    /// <summary>
    /// One pointer (mouse button 0 and touch 0 at once), fed by the host between frames:
    /// SetPointer/ReleasePointer queue what happens, and NextFrame, which the engine calls
    /// at the start of each frame, applies at most one press or release per frame. So a press is
    /// "down" (GetMouseButtonDown, TouchPhase.Began) in exactly one frame, held in the frames after
    /// (Moved or Stationary), and a release is "up" (TouchPhase.Ended) in one frame.
    /// </summary>
    public static class Input
    {
        struct PointerEvent
        {
            public bool press;
            public Vector2 position;
        }

        static readonly object s_Lock = new object();
        static readonly Queue<PointerEvent> s_Events = new Queue<PointerEvent>();
        static Vector2 s_PendingPosition;
        static bool s_LogicalHeld;     // held once every queued event has been applied

        static Vector2 s_Position;
        static Vector2 s_Delta;
        static bool s_Held;
        static bool s_DownThisFrame;
        static bool s_UpThisFrame;

        /// <summary>Stand-in only: presses the pointer at a screen position, or moves it (held or not).</summary>
        public static void SetPointer(Vector2 screenPos, bool down)
        {
            lock (s_Lock)
            {
                s_PendingPosition = screenPos;
                if (down && !s_LogicalHeld)
                {
                    s_Events.Enqueue(new PointerEvent { press = true, position = screenPos });
                    s_LogicalHeld = true;
                }
                else if (!down && s_LogicalHeld)
                {
                    s_Events.Enqueue(new PointerEvent { press = false, position = screenPos });
                    s_LogicalHeld = false;
                }
            }
        }

        /// <summary>Stand-in only: lifts the pointer where it is.</summary>
        public static void ReleasePointer()
        {
            lock (s_Lock)
            {
                if (!s_LogicalHeld) return;
                s_Events.Enqueue(new PointerEvent { press = false, position = s_PendingPosition });
                s_LogicalHeld = false;
            }
        }

        /// <summary>Stand-in only: the engine calls this at the start of each frame to apply what was queued.</summary>
        public static void NextFrame()
        {
            lock (s_Lock)
            {
                s_DownThisFrame = false;
                s_UpThisFrame = false;
                Vector2 previous = s_Position;
                if (s_Events.Count > 0)
                {
                    PointerEvent e = s_Events.Dequeue();
                    s_Position = s_Events.Count > 0 ? e.position : s_PendingPosition;
                    if (e.press)
                    {
                        s_Held = true;
                        s_DownThisFrame = true;
                        previous = s_Position;
                    }
                    else
                    {
                        s_Held = false;
                        s_UpThisFrame = true;
                    }
                }
                else
                {
                    s_Position = s_PendingPosition;
                }
                s_Delta = s_Position - previous;
            }
        }

        public static Vector3 mousePosition
        {
            get { lock (s_Lock) return new Vector3(s_Position.x, s_Position.y, 0f); }
        }

        public static bool GetMouseButtonDown(int button) { lock (s_Lock) return button == 0 && s_DownThisFrame; }
        public static bool GetMouseButton(int button) { lock (s_Lock) return button == 0 && s_Held; }
        public static bool GetMouseButtonUp(int button) { lock (s_Lock) return button == 0 && s_UpThisFrame; }

        /// <summary>A phone has no keys.</summary>
        public static bool GetKeyDown(KeyCode key) { return false; }

        /// <summary>One finger while the pointer is held or lifted this frame, else none.</summary>
        public static int touchCount
        {
            get { lock (s_Lock) return s_Held || s_UpThisFrame ? 1 : 0; }
        }

        /// <summary>The touch at index; as in Unity, an index past touchCount throws.</summary>
        public static Touch GetTouch(int index)
        {
            lock (s_Lock)
            {
                if (index != 0 || !(s_Held || s_UpThisFrame)) throw new ArgumentException("Index out of bounds.");
                Touch t = new Touch();
                t.m_FingerId = 0;
                t.m_Position = s_Position;
                if (s_DownThisFrame) t.m_Phase = TouchPhase.Began;
                else if (s_UpThisFrame) t.m_Phase = TouchPhase.Ended;
                else t.m_Phase = s_Delta.x != 0f || s_Delta.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                return t;
            }
        }
    }

    // ---- JsonUtility ----

    /// <summary>
    /// JSON as Unity's serializer writes and reads it: the fields it would serialize (public ones
    /// and [SerializeField] private ones; not static, readonly or [NonSerialized]; of a type Unity
    /// serializes), never properties, no type names; members missing from the JSON (or null) keep
    /// their defaults, and null strings and lists are written as "" and [].
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityJsonContractResolver(),
            TypeNameHandling = TypeNameHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            Culture = CultureInfo.InvariantCulture,
            MaxDepth = 64,
        };

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            try
            {
                object result = JsonConvert.DeserializeObject(json, type, s_Settings);
                if (result == null && type.IsValueType) result = Activator.CreateInstance(type);
                return result;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        sealed class UnityJsonContractResolver : DefaultContractResolver
        {
            public UnityJsonContractResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>(StringComparer.Ordinal);
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (!IsSerializable(f.FieldType, 0)) continue;
                        if (names.Add(f.Name)) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.ValueProvider = new EmptyForNullValueProvider(p.ValueProvider, p.PropertyType);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    // Unity builds the object without calling a constructor that takes arguments.
                    c.OverrideCreator = null;
                    c.CreatorParameters.Clear();
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }

            static bool IsSerializable(Type t, int depth)
            {
                if (depth > 1) return false;   // no arrays of arrays, lists of lists
                if (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) return true;
                if (t == typeof(string) || t.IsEnum) return true;
                if (typeof(Object).IsAssignableFrom(t)) return false;
                if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
                if (t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly) return t.IsValueType || t == typeof(AnimationCurve);
                if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
                if (t.IsGenericType) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
            }
        }

        sealed class EmptyForNullValueProvider : IValueProvider
        {
            readonly IValueProvider m_Inner;
            readonly Type m_Type;

            public EmptyForNullValueProvider(IValueProvider inner, Type type)
            {
                m_Inner = inner;
                m_Type = type;
            }

            public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }

            public object GetValue(object target)
            {
                object v = m_Inner.GetValue(target);
                if (v != null) return v;
                if (m_Type == typeof(string)) return "";
                if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
                if (m_Type.IsGenericType && m_Type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(m_Type);
                return null;
            }
        }
    }

    // ---- Android bridge ----

    /// <summary>
    /// A Java object on the device. The device is not here: each call is logged as
    /// "[Android] class.method" and returns the default value; a call that returns a Java object
    /// returns a stand-in object for it (so chained calls go on being logged, not failing).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;

        /// <summary>
        /// The constructor arguments are ignored and no Java object is created. Unity passes them
        /// to the Java constructor on the device.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public void Call(string methodName, params object[] args) { Log(methodName); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Log(methodName);
            return Answer<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args) { Log(methodName); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Log(methodName);
            return Answer<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Log(fieldName);
            return Answer<FieldType>(fieldName);
        }

        /// <summary>
        /// Nothing to release here. In Unity, Dispose frees the reference to the Java object.
        /// </summary>
        public void Dispose() { }

        void Log(string member) { Debug.Log("[Android] " + m_ClassName + "." + member); }

        T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object standing in for a Java interface; the device never calls it here.</summary>
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        /// <summary>
        /// Only the interface name is kept. Unity's AndroidJavaProxy also routes calls from Java to
        /// the C# methods through Invoke, which this stub never does.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
    }
}
