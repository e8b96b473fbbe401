// Stand-in for Unity's rendering objects: Camera (main and current), Renderer with its materials,
// Material, Shader, Texture, Texture2D, Mesh and MeshFilter, and Resources. Nothing is drawn; the
// objects keep the values the game sets and the frame sends OnWillRenderObject (see Engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled);
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
        public static Camera current { get; internal set; }
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name, so the lookup never fails here, unlike
        /// Unity, where Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // A blank (black, opaque) PNG of the given size.
        internal static byte[] BlankPng(int width, int height)
        {
            var raw = new List<byte>();
            for (int y = 0; y < height; y++)
            {
                raw.Add(0);
                raw.AddRange(new byte[width * 3]);
            }
            var ms = new System.IO.MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new List<byte>();
            ihdr.AddRange(BigEndian(width));
            ihdr.AddRange(BigEndian(height));
            ihdr.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(ms, "IHDR", ihdr.ToArray());
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
                zs.Write(raw.ToArray());
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(typed);
            uint crc = 0xffffffff;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc));
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; offsets = new Dictionary<string, Vector2>(source.offsets); }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        /// <summary>
        /// The box is centred on the transform's world position and sized by its lossy scale,
        /// ignoring the mesh and the rotation, unlike Unity, where the bounds are the world-space
        /// box around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }

        // As in Unity, reading material gives this renderer its own copy.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { shared = new[] { value }; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        void Instance()
        {
            if (instanced)
                return;
            shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            instanced = true;
        }
        internal override object MemberwiseCloneComponent()
        {
            var copy = (Renderer)base.MemberwiseCloneComponent();
            copy.shared = (Material[])shared.Clone();
            copy.instanced = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts)
                b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Every normal is set to up whatever the triangles, unlike Unity, which derives each
        /// normal from the faces around the vertex; a quad, whose normals face along negative Z in
        /// Unity, also gets up here.
        /// </summary>
        public void RecalculateNormals() { normals = verts.Select(v => Vector3.up).ToArray(); }
        /// <summary>
        /// Only vertices and triangles are emptied; normals, uv and bounds keep their old values,
        /// unlike Unity's Clear, which drops all vertex data.
        /// </summary>
        public void Clear() { verts = new Vector3[0]; triangles = new int[0]; }
        internal override Object CloneAsset()
        {
            var copy = new Mesh { name = name, verts = (Vector3[])verts.Clone(), triangles = (int[])triangles.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone() };
            copy.RecalculateBounds();
            return copy;
        }

        // Plane: a 10 x 10 grid of 11 x 11 vertices in XZ; other primitives: the corners of a unit cube.
        internal static Mesh Primitive(PrimitiveType type)
        {
            var mesh = new Mesh { name = type.ToString() };
            var list = new List<Vector3>();
            var tris = new List<int>();
            if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
            {
                int n = type == PrimitiveType.Plane ? 10 : 1;
                float size = type == PrimitiveType.Plane ? 10f : 1f;
                for (int z = 0; z <= n; z++)
                    for (int x = 0; x <= n; x++)
                        list.Add(type == PrimitiveType.Plane
                            ? new Vector3(x * size / n - size / 2f, 0f, z * size / n - size / 2f)
                            : new Vector3(x * size / n - size / 2f, z * size / n - size / 2f, 0f));
                for (int z = 0; z < n; z++)
                    for (int x = 0; x < n; x++)
                    {
                        int i = z * (n + 1) + x;
                        tris.AddRange(new[] { i, i + n + 1, i + 1, i + 1, i + n + 1, i + n + 2 });
                    }
            }
            else
            {
                // Cubes, spheres, capsules and cylinders alike get these eight corners with no
                // triangles, unlike Unity, which builds a full mesh for each primitive.
                for (int i = 0; i < 8; i++)
                    list.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            }
            mesh.vertices = list.ToArray();
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
        // As in Unity, reading mesh gives this filter its own copy.
        public Mesh mesh
        {
            get
            {
                if (!instanced && shared != null)
                {
                    shared = (Mesh)shared.CloneAsset();
                    shared.name += " Instance";
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        internal override object MemberwiseCloneComponent()
        {
            var copy = (MeshFilter)base.MemberwiseCloneComponent();
            copy.instanced = false;
            return copy;
        }
    }

    public static class Resources
    {
        // The game's resources are not shipped: a blank placeholder of the asked type.
        public static Object Load(string path) { return new Material((Shader)null) { name = path }; }
        /// <summary>
        /// A placeholder is made for any path, so neither overload returns null, unlike Unity,
        /// where Load gives null when nothing is found at the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var o = typeof(T) == typeof(Material) ? (Object)new Material((Shader)null) : (Object)Activator.CreateInstance(typeof(T), true);
            o.name = path;
            return (T)o;
        }
    }
}
