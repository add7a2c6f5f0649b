// Stand-in for Unity's rendering components (Shader, Material, Renderer, Mesh, Light): they keep their settings; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Shaders come from a registry, made of the names listed below plus those the host registers,
    /// and not from the build, so Shader.Find gives null for any other name. Materials and
    /// renderers only keep their values.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        static Shader()
        {
            foreach (string name in new[] { "Standard", "Diffuse", "Unlit/Texture", "Unlit/Color", "Unlit/Transparent",
                "Legacy Shaders/Diffuse", "Mobile/Diffuse", "Sprites/Default", "UI/Default", "Hidden/Internal-Colored" })
            {
                Register(name, true);
            }
        }

        public bool isSupported { get; private set; }
        /// <summary>
        /// This is fixed at 2000 for every shader here. In Unity it comes from the shader's Queue
        /// tag, so Unlit/Transparent reports 3000 there.
        /// </summary>
        public int renderQueue { get; private set; } = 2000;

        internal static Shader Register(string name, bool supported)
        {
            var shader = new Shader { name = name, isSupported = supported };
            known[name] = shader;
            return shader;
        }

        // A shader that the build does not hold gives null, as in Unity.
        public static Shader Find(string name)
        {
            Shader shader;
            return name != null && known.TryGetValue(name, out shader) ? shader : null;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private int queue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            queue = source.queue;
            name = source.name;
            foreach (var pair in source.properties)
            {
                properties[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        // -1 means "the shader's queue", as in Unity.
        public int renderQueue
        {
            get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; }
            set { queue = value; }
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        private T Get<T>(string property, T fallback)
        {
            object value;
            return properties.TryGetValue(property, out value) ? (T)value : fallback;
        }

        public void SetTexture(string property, Texture value) { properties[property] = value; }
        public Texture GetTexture(string property) { return Get<Texture>(property, null); }
        public void SetColor(string property, Color value) { properties[property] = value; }
        public Color GetColor(string property) { return Get(property, new Color(1, 1, 1, 1)); }
        public void SetFloat(string property, float value) { properties[property] = value; }
        public float GetFloat(string property) { return Get(property, 0f); }
    }

    public class Renderer : Component
    {
        // Which renderers already hold their own material copies; kept aside so that a copied component starts unowned.
        private static readonly ConditionalWeakTable<Renderer, object> owning = new ConditionalWeakTable<Renderer, object>();
        private Material[] shared = new Material[0];
        private bool on = true;

        public bool enabled { get { return on; } set { on = value; } }
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                owning.Remove(this);
            }
        }

        // As in Unity, the first use gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!owning.TryGetValue(this, out _))
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null)
                        {
                            shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                        }
                    }
                    owning.Add(this, this);
                }
                return (Material[])shared.Clone();
            }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                owning.Remove(this);
                owning.Add(this, this);
            }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0)
                {
                    shared = new[] { new Material(Shader.Find("Standard")) };
                }
                return materials[0];
            }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateNormals()
        {
            var sum = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                sum[a] += n;
                sum[b] += n;
                sum[c] += n;
            }
            for (int i = 0; i < sum.Length; i++)
            {
                sum[i] = sum[i].normalized;
            }
            normals = sum;
        }

        /// <summary>
        /// Does nothing here, and the mesh keeps no bounds. Unity recomputes the mesh's bounding
        /// box from its vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, creating an empty one only when none is set. Unity's
        /// MeshFilter.mesh gives the filter its own copy on first use, so here edits reach every
        /// filter sharing that mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}
