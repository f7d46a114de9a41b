// Stand-in for UnityEngine's rendering, audio, animation, particle and camera components
// (Renderer, SpriteRenderer, LineRenderer, TrailRenderer, AudioSource, AudioClip, AudioListener,
// Animator, AnimatorStateInfo, ParticleSystem and its modules, Camera): they hold the values the
// game sets and answer what it asks (states, positions, "is it playing"), and draw or sound nothing.
// Timed states run on the engine's clock: animation and particles on scaled time, audio on
// unscaled time.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    // ---- renderers ----

    public class Renderer : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>World-space box around what the renderer would draw.</summary>
        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds() { return new Bounds(transform.position, Vector3.zero); }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = Color.white;
        SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }

        internal override Bounds ComputeBounds()
        {
            if (m_Sprite == null) return base.ComputeBounds();
            Bounds local = m_Sprite.bounds;
            Vector3 s = transform.lossyScale;
            Vector3 size = new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z));
            return new Bounds(transform.TransformPoint(local.center), size);
        }
    }

    public sealed class LineRenderer : Renderer
    {
        // Unity's new LineRenderer has two points, (0,0,0) and (0,0,1), in world space.
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0) throw new ArgumentOutOfRangeException("index");
            if (index >= m_Positions.Length) Array.Resize(ref m_Positions, index + 1);
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException("index");
            return m_Positions[index];
        }

        internal override Bounds ComputeBounds()
        {
            Vector3 min = m_Positions[0], max = m_Positions[0];
            foreach (Vector3 p in m_Positions)
            {
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>Drops the trail's points; there are none to drop here.</summary>
        public void Clear() { }
    }

    // ---- audio ----

    public sealed class AudioClip : Object
    {
        readonly float m_Length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        /// <summary>Length in seconds (0 for a placeholder clip whose length is unknown).</summary>
        public float length { get { return m_Length; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Loop;

        bool m_Playing;
        bool m_Paused;
        float m_StartTime;     // unscaled time at which the clip (re)started from its beginning
        float m_PausedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        /// <summary>True from Play until Stop/Pause, or until the clip has run its length when that is known and it does not loop.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                if (!m_Playing || m_Paused) return false;
                if (m_Loop || m_Clip == null || m_Clip.length <= 0f) return true;
                float pitchAbs = Math.Abs(m_Pitch);
                if (pitchAbs <= 0f) return true;
                return now < m_StartTime + m_Clip.length / pitchAbs;
            }
        }

        public void Play() { Begin(0f); }

        public void PlayDelayed(float delay) { Begin(Math.Max(0f, delay)); }

        void Begin(float delay)
        {
            // Unity does not play a source on an inactive object or a disabled component.
            if (!isActiveAndEnabled) return;
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.unscaledTime + delay;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime += Time.unscaledTime - m_PausedAt;
        }
    }

    // ---- animation ----

    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal float m_Length;
        internal float m_NormalizedTime;

        /// <summary>Whether the state is the named one ("Name" or "Layer.Name").</summary>
        public bool IsName(string name)
        {
            if (name == null || m_ShortNameHash == 0) return false;
            if (Animator.StringToHash(name) == m_ShortNameHash) return true;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && Animator.StringToHash(name.Substring(dot + 1)) == m_ShortNameHash;
        }


        /// <summary>Seconds one pass of the state takes at the animator's current speed.</summary>
        public float length { get { return m_Length; } }

        /// <summary>Passes played so far (1.5 = one and a half); keeps growing as Unity's does.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    /// <summary>
    /// Holds the state last played (by name or hash) and how long it has run, and the parameters
    /// set on it. There are no controllers or clips here: each state lasts one second at speed 1,
    /// as an empty Unity state does, and no transitions happen on their own.
    /// </summary>
    public class Animator : Behaviour
    {
        const float k_StateLength = 1f;

        static readonly object s_HashLock = new object();
        static readonly uint[] s_CrcTable = BuildCrcTable();

        float m_Speed = 1f;
        int m_StateHash;
        float m_StateSeconds;   // state time (already multiplied by speed) up to m_RebaseTime
        float m_RebaseTime;

        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

        /// <summary>Unity's name hash: CRC-32 of the UTF-8 name.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Rebase();
                m_Speed = value;
            }
        }

        void Rebase()
        {
            float now = Time.time;
            m_StateSeconds += (now - m_RebaseTime) * m_Speed;
            m_RebaseTime = now;
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        /// <summary>Switches to the state; without a time, replaying the current state leaves it running.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            bool timeGiven = !float.IsNegativeInfinity(normalizedTime) && !float.IsNaN(normalizedTime);
            if (!timeGiven && stateNameHash == m_StateHash && m_StateHash != 0) return;
            m_StateHash = stateNameHash;
            m_StateSeconds = timeGiven ? normalizedTime * k_StateLength : 0f;
            m_RebaseTime = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Rebase();
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_ShortNameHash = m_StateHash;
            info.m_Length = m_Speed != 0f ? k_StateLength / Math.Abs(m_Speed) : k_StateLength;
            info.m_NormalizedTime = m_StateHash == 0 ? 0f : m_StateSeconds / k_StateLength;
            return info;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Parameters[id] = true; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Parameters[id] = value; }
    }

    // ---- particles ----

    public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }

    /// <summary>
    /// Keeps the module settings the game writes and a playing state: Play starts the system and
    /// its child systems, Stop/Pause end it, and a non-looping system stops playing once its
    /// duration plus the particles' lifetime has passed. No particles are simulated, so the
    /// trigger lists are always empty. Systems do not start by themselves on activation.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        Transform m_CustomSimulationSpace;
        Vector3 m_ShapeScale = Vector3.one;
        Component[] m_TriggerColliders = new Component[0];

        bool m_Playing;
        bool m_Paused;
        float m_PlayTime;   // system time (scaled seconds) already played before m_ResumedAt
        float m_ResumedAt;

        public struct MinMaxCurve
        {
            float m_Constant;

            public MinMaxCurve(float constant) { m_Constant = constant; }

            public float constant { get { return m_Constant; } set { m_Constant = value; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct Particle
        {
            Vector3 m_Position;

            public Vector3 position { get { return m_Position; } set { m_Position = value; } }
        }

        /// <summary>A view onto the system: setting a property on a copy writes through, as in Unity.</summary>
        public struct MainModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem ps) { m_ParticleSystem = ps; }

            public float duration { get { return m_ParticleSystem.m_Duration; } set { m_ParticleSystem.m_Duration = value; } }
            public bool loop { get { return m_ParticleSystem.m_Loop; } set { m_ParticleSystem.m_Loop = value; } }
            public MinMaxCurve startLifetime { get { return m_ParticleSystem.m_StartLifetime; } set { m_ParticleSystem.m_StartLifetime = value; } }
            public Transform customSimulationSpace { get { return m_ParticleSystem.m_CustomSimulationSpace; } set { m_ParticleSystem.m_CustomSimulationSpace = value; } }
        }

        public struct TriggerModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal TriggerModule(ParticleSystem ps) { m_ParticleSystem = ps; }

            public Component GetCollider(int index)
            {
                Component[] list = m_ParticleSystem.m_TriggerColliders;
                return index >= 0 && index < list.Length ? list[index] : null;
            }

            public void SetCollider(int index, Component collider)
            {
                if (index < 0) throw new ArgumentOutOfRangeException("index");
                Component[] list = m_ParticleSystem.m_TriggerColliders;
                if (index >= list.Length) Array.Resize(ref list, index + 1);
                list[index] = collider;
                m_ParticleSystem.m_TriggerColliders = list;
            }
        }

        public struct ShapeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal ShapeModule(ParticleSystem ps) { m_ParticleSystem = ps; }

            public Vector3 scale { get { return m_ParticleSystem.m_ShapeScale; } set { m_ParticleSystem.m_ShapeScale = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public TriggerModule trigger { get { return new TriggerModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (m_Loop) return true;
                return PlayedSeconds() < m_Duration + m_StartLifetime.constant;
            }
        }

        float PlayedSeconds() { return m_PlayTime + (Time.time - m_ResumedAt); }

        public void Play()
        {
            foreach (ParticleSystem ps in Family()) ps.PlaySelf();
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in Family()) ps.StopSelf();
        }

        public void Pause()
        {
            foreach (ParticleSystem ps in Family()) ps.PauseSelf();
        }

        /// <summary>Removes the live particles; there are none here.</summary>
        public void Clear() { }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            if (particles == null) throw new ArgumentNullException("particles");
            particles.Clear();
            return 0;
        }

        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            if (particles == null) throw new ArgumentNullException("particles");
        }

        // This system and the systems below it, as Play()/Stop() (withChildren = true) reach them.
        List<ParticleSystem> Family()
        {
            List<ParticleSystem> list = new List<ParticleSystem> { this };
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (!ReferenceEquals(ps, this)) list.Add(ps);
            return list;
        }

        void PlaySelf()
        {
            if (m_Playing && m_Paused)
            {
                m_Paused = false;
                m_ResumedAt = Time.time;
                return;
            }
            if (isPlaying) return;
            m_Playing = true;
            m_Paused = false;
            m_PlayTime = 0f;
            m_ResumedAt = Time.time;
        }

        void StopSelf()
        {
            m_Playing = false;
            m_Paused = false;
        }

        void PauseSelf()
        {
            if (!m_Playing || m_Paused) return;
            m_PlayTime = PlayedSeconds();
            m_Paused = true;
        }
    }

    // ---- camera ----

    /// <summary>
    /// An orthographic camera: the screen (0..Screen.width, 0..Screen.height pixels) maps onto a
    /// view rectangle centred on the camera's position, 2 * orthographicSize high and
    /// height * aspect wide.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        float m_OrthographicSize = 5f;

        /// <summary>The enabled camera on the first active GameObject tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = 2f * m_OrthographicSize, w = h * aspect;
            float sx = Screen.width > 0 ? position.x / Screen.width : 0.5f;
            float sy = Screen.height > 0 ? position.y / Screen.height : 0.5f;
            return new Vector3(c.x + (sx - 0.5f) * w, c.y + (sy - 0.5f) * h, c.z + position.z);
        }
    }
}
