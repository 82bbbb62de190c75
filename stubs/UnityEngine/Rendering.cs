// Stand-ins for Unity's camera, 2D colliders and assets. The camera is orthographic and maps
// screen and viewport points to the world; colliders answer point tests; assets hold their data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        static Camera s_Main;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                if (IsMain(s_Main)) return s_Main;
                s_Main = null;
                foreach (var root in Engine.Roots())
                    foreach (var cam in root.GetComponentsInChildren<Camera>())
                        if (IsMain(cam)) return s_Main = cam;
                return null;
            }
        }

        static bool IsMain(Camera cam) => cam != null && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera";

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // Only the camera's position is used. Its rotation is ignored and the projection is
            // always orthographic, while Unity applies the full transform and the chosen
            // projection. Example: with size 5, a 1024 by 768 screen and the camera at the origin,
            // viewport (1, 1) maps to world (6.67, 5).
            return new Vector3(p.x + (v.x * 2f - 1f) * orthographicSize * aspect, p.y + (v.y * 2f - 1f) * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / (orthographicSize * aspect) + 1f) / 2f, ((w.y - p.y) / orthographicSize + 1f) / 2f, w.z - p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]>();

        public int pathCount
        {
            get => m_Paths.Count;
            set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); if (m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value); }
        }

        public void SetPath(int index, Vector2[] points) => m_Paths[index] = points;

        /// <summary>
        /// The enabled state is not checked, unlike Unity, where a disabled collider is out of the
        /// physics world and answers false.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 p = transform.InverseTransformPoint(point);
            int crossings = 0;
            foreach (var path in m_Paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) &&
                        p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        crossings++;
            return crossings % 2 == 1;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite") { this.name = name; }
    }

    public class Texture : Object
    {
        public Texture(string name = "Texture") { this.name = name; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is dropped, while a Unity texture keeps it as width and height.
        /// </summary>
        public Texture2D(int width, int height) : base("Texture2D") { }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    /// <summary>Keeps the properties set on it; "_Color", "_MainTex" and the named ones exist.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> m_Properties = new Dictionary<int, object>();

        public Material(string name = "Material") { this.name = name; }
        public Material(Material source) : this(source.name) { foreach (var kv in source.m_Properties) m_Properties[kv.Key] = kv.Value; }

        public Texture mainTexture { get => GetValue("_MainTex") as Texture; set => m_Properties[Shader.PropertyToID("_MainTex")] = value; }
        public Color color { get => GetValue("_Color") is Color c ? c : Color.white; set => SetColor("_Color", value); }

        object GetValue(string name) => m_Properties.TryGetValue(Shader.PropertyToID(name), out var v) ? v : null;

        /// <summary>
        /// True only once the property has been set on this material or copied from its source;
        /// Unity asks the shader, so the shader's own properties count before any set.
        /// </summary>
        public bool HasProperty(int nameID) => m_Properties.ContainsKey(nameID);
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        public void SetFloat(string name, float value) => m_Properties[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => m_Properties[nameID] = value;
        public void SetInt(int nameID, int value) => m_Properties[nameID] = value;
        public void SetInt(string name, int value) => m_Properties[Shader.PropertyToID(name)] = value;
        public void SetColor(string name, Color value) => m_Properties[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => GetValue(name) is float f ? f : 0f;
        public int GetInt(int nameID) => m_Properties.TryGetValue(nameID, out var v) && v is int i ? i : 0;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(string name) => m_Values.TryGetValue(Shader.PropertyToID(name), out var v) && v is float f ? f : 0f;
        public void Clear() => m_Values.Clear();
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Mesh : Object
    {
        public Mesh() { name = "Mesh"; }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = vertices[0], max = vertices[0];
                foreach (var v in vertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Gives the shared mesh itself, unlike Unity, whose mesh getter first swaps in a private
        /// copy for this filter.
        /// </summary>
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    /// <summary>Draws nothing: keeps its material, property block and enabled state. It is visible
    /// while its bounds overlap the main camera's view.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        Material m_SharedMaterial;
        [NonSerialized] bool m_OwnMaterial;
        [NonSerialized] readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial { get => m_SharedMaterial; set { m_SharedMaterial = value; m_OwnMaterial = false; } }

        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_SharedMaterial != null) { m_SharedMaterial = new Material(m_SharedMaterial); m_OwnMaterial = true; }
                return m_SharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.m_Values.Clear();
            foreach (var kv in m_Block.m_Values) properties.m_Values[kv.Key] = kv.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.m_Values.Clear();
            if (properties != null) foreach (var kv in properties.m_Values) m_Block.m_Values[kv.Key] = kv.Value;
        }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!m_Enabled || cam == null || !gameObject.activeInHierarchy) return false;
                var filter = GetComponent<MeshFilter>();
                Bounds b = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                Vector3 c = transform.TransformPoint(b.center), s = transform.lossyScale;
                float ex = Math.Abs(b.extents.x * s.x), ey = Math.Abs(b.extents.y * s.y);
                Vector3 lo = cam.ViewportToWorldPoint(Vector3.zero), hi = cam.ViewportToWorldPoint(Vector3.one);
                return c.x + ex >= lo.x && c.x - ex <= hi.x && c.y + ey >= lo.y && c.y - ey <= hi.y;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        /// <summary>
        /// Does nothing, since no trail points are kept; Unity removes the trail drawn so far.
        /// </summary>
        public void Clear() { }
    }

    /// <summary>Draws nothing: keeps whether it plays, what it emitted and its main module.</summary>
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        /// <summary>A handle on the system: what is set through it is set on the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(m_System.m_StartLifetime); set => m_System.m_StartLifetime = value.constant; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
        }

        [SerializeField] float m_Duration = 1f;
        [SerializeField] float m_StartLifetime = 1f;
        [SerializeField] float m_SimulationSpeed = 1f;
        [NonSerialized] float m_PlayedAt = -1f;

        public MainModule main => new MainModule(this);
        public bool loop;
        public int emitted;

        /// <summary>
        /// Worked out from the clock alone: with duration 1, lifetime 1 and speed 2 it stops after
        /// 1 second, while Unity stays playing as long as particles live.
        /// </summary>
        public bool isPlaying => m_PlayedAt >= 0f && (loop || Time.time - m_PlayedAt < (m_Duration + m_StartLifetime) / Mathf.Max(m_SimulationSpeed, 0.01f));

        public void Play() => m_PlayedAt = Time.time;
        public void Stop() => m_PlayedAt = -1f;
        public void Clear() => emitted = 0;
        public void Emit(int count) => emitted += count;
    }

    /// <summary>Legacy animation: keeps the clip it was told to play; moves nothing.</summary>
    public class Animation : Behaviour
    {
        public string playing;
        public bool isPlaying => playing != null;
        /// <summary>
        /// Always answers true, even for a clip that does not exist, where Unity returns false.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
    }

    /// <summary>Assets that the scripts load by path; the host registers them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => s_Assets[path] = asset;
        internal static void Clear() => s_Assets.Clear();

        public static Object Load(string path, Type systemTypeInstance) =>
            s_Assets.TryGetValue(path, out var a) && systemTypeInstance.IsInstanceOfType(a) ? a : null;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>Done on the next frame, as an asynchronous load would be.</summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path, typeof(Object)));
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        readonly int m_Frame = Engine.frameCount;

        internal ResourceRequest(Object asset) { m_Asset = asset; }

        public override bool isDone => Engine.frameCount > m_Frame;
        /// <summary>
        /// Reads null until the next frame, while in Unity reading the asset early finishes the
        /// load at once and returns it.
        /// </summary>
        public Object asset => isDone ? m_Asset : null;
    }
}
