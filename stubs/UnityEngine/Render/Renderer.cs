// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer, LineRenderer, MeshFilter, Mesh,
// Material and Shader. Nothing is drawn; every value the game writes is kept for later reads.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any non-null name gives a shader here, made on first request and reused afterwards;
            // Unity returns null for a shader it cannot find.
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { id = idNames.Count; ids[name] = id; idNames.Add(name); }
            return id;
        }
        internal static string IDToName(int id) => id >= 0 && id < idNames.Count ? idNames[id] : "#" + id;
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        public string[] shaderKeywords = new string[0];
        internal Dictionary<string, object> props = new Dictionary<string, object>();
        internal Object owner; // the renderer or filter whose own instance this is
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            shaderKeywords = (string[])source.shaderKeywords.Clone();
            props = new Dictionary<string, object>(source.props);
        }
        T Get<T>(string n, T def) => props.TryGetValue(n, out object v) && v is T t ? t : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public void SetColor(string n, Color v) => props[n] = v;
        public void SetColor(int id, Color v) => SetColor(Shader.IDToName(id), v);
        public Color GetColor(string n) => Get(n, n == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f));
        public Color GetColor(int id) => GetColor(Shader.IDToName(id));
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetFloat(int id, float v) => SetFloat(Shader.IDToName(id), v);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IDToName(id));
        public void SetInt(string n, int v) => props[n] = (float)v;
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetVector(int id, Vector4 v) => SetVector(Shader.IDToName(id), v);
        public Vector4 GetVector(string n) => Get(n, new Vector4());
        public Vector4 GetVector(int id) => GetVector(Shader.IDToName(id));
        public void SetTexture(string n, Texture v) => props[n] = v;
        public void SetTexture(int id, Texture v) => SetTexture(Shader.IDToName(id), v);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => GetTexture(Shader.IDToName(id));
        public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST.offset"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST.offset", new Vector2(0f, 0f));
        public void SetTextureScale(string n, Vector2 v) => props[n + "_ST.scale"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", new Vector2(1f, 1f));
        public bool HasProperty(string n) => true; // no shaders here: every property is accepted and kept
        public bool HasProperty(int id) => true;
        public void EnableKeyword(string k) { if (!IsKeywordEnabled(k)) { var l = new List<string>(shaderKeywords) { k }; shaderKeywords = l.ToArray(); } }
        public void DisableKeyword(string k) { shaderKeywords = Array.FindAll(shaderKeywords, s => s != k); }
        public bool IsKeywordEnabled(string k) => Array.IndexOf(shaderKeywords, k) >= 0;
        public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        Material[] mats = new Material[0];

        // Unity's Renderer.material: the first call gives this renderer its own copy of the shared material.
        Material Own(int i)
        {
            Material m = mats[i];
            if (ReferenceEquals(m, null) || ReferenceEquals(m.owner, this)) return m;
            m = new Material(m) { owner = this };
            m.name = m.name + " (Instance)";
            mats = (Material[])mats.Clone();
            mats[i] = m;
            return m;
        }
        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new Material[] { new Material((Shader)null) { owner = this, name = "Default-Material (Instance)" } };
                return Own(0);
            }
            set => sharedMaterial = value;
        }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { mats = mats.Length == 0 ? new Material[1] : (Material[])mats.Clone(); mats[0] = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
        /// <summary>
        /// Unity reports whether any camera sees the renderer; here the value only reflects enabled
        /// and whether the game object is active in the hierarchy.
        /// </summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        // World bounds: the MeshFilter's mesh bounds through the transform, else a unit box at the position.
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.sharedMesh : null;
                Transform t = transform;
                if (m == null) return new Bounds(t.position, Vector3.one);
                Bounds lb = m.bounds;
                Bounds b = new Bounds(t.TransformPoint(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(lb.center + Vector3.Scale(lb.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        public bool useWorldSpace = true, loop;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = new Color(1f, 1f, 1f, 1f), endColor = new Color(1f, 1f, 1f, 1f);
        public int numCapVertices, numCornerVertices;
        public int positionCount
        {
            get => points.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(points, p, Math.Min(points.Length, p.Length)); points = p; }
        }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < points.Length ? points[index] : Vector3.zero;
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, n);
            return n;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh sharedMesh { get => m; set => m = value; }
        // Unity's MeshFilter.mesh: gives this filter its own copy of the shared mesh (a new one if none).
        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(m, null)) m = new Mesh { owner = this };
                else if (!ReferenceEquals(m.owner, this)) { m = m.Copy(); m.owner = this; m.name += " Instance"; }
                return m;
            }
            set => m = value;
        }
    }

    public class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] c = new Color[0];
        int[] tris = new int[0];
        public Bounds bounds;
        public int subMeshCount = 1;
        internal Object owner;
        public Mesh() { name = ""; }
        internal Mesh Copy()
        {
            return new Mesh { name = name, v = Cp(v), n = Cp(n), uv0 = Cp(uv0), uv1 = Cp(uv1), c = Cp(c), tris = Cp(tris),
                bounds = bounds, subMeshCount = subMeshCount };
        }
        static T[] Cp<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        public Vector3[] vertices { get => Cp(v); set { v = Cp(value); RecalculateBounds(); } }
        public Vector3[] normals { get => Cp(n); set => n = Cp(value); }
        public Vector2[] uv { get => Cp(uv0); set => uv0 = Cp(value); }
        public Vector2[] uv2 { get => Cp(uv1); set => uv1 = Cp(value); }
        public Color[] colors { get => Cp(c); set => c = Cp(value); }
        public int[] triangles { get => Cp(tris); set { tris = Cp(value); RecalculateBounds(); } }
        public int vertexCount => v.Length;
        /// <summary>
        /// The submesh index is ignored: every submesh shares one triangle list here, whereas Unity
        /// keeps a separate list for each submesh.
        /// </summary>
        public int[] GetTriangles(int submesh) => triangles;
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void Clear() { v = new Vector3[0]; n = new Vector3[0]; uv0 = new Vector2[0]; uv1 = new Vector2[0]; c = new Color[0]; tris = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (v.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(v[0], Vector3.zero);
            foreach (var p in v) b.Encapsulate(p);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var r = new Vector3[v.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], d = tris[i + 2];
                Vector3 f = Vector3.Cross(v[b] - v[a], v[d] - v[a]);
                r[a] += f; r[b] += f; r[d] += f;
            }
            for (int i = 0; i < r.Length; i++) r[i] = r[i].normalized;
            n = r;
        }
    }
}
