// Stand-in for UnityEngine rendering (the engine is not here): Light, Renderer/MeshRenderer/SpriteRenderer, Material
// (a property table), Shader (named, with global properties), RenderSettings, textures, Graphics, Gizmos. Values are
// kept as plain fields; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

    public class Light : Behaviour
    {
        public float intensity = 1f, shadowStrength = 1f;
        public Color color = Color.white;
        public LightRenderMode renderMode;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] m_Materials = new Material[1];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }
        // As in the engine, reading material(s) first gives this renderer its own copies; a material assigned
        // through `material` is used as this renderer's own.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; if (value != null) value.owner = this; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; foreach (Material m in m_Materials) if (m != null) m.owner = this; }
        }
        void Instance()
        {
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null && m_Materials[i].owner != this)
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)", owner = this };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner; // the renderer this is the own copy of
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value;
        }

        T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
        public void SetFloat(string name, float value) => props[name] = value;
        /// <summary>
        /// An unset property reads as 0 whatever the shader is, whereas in Unity it reads as the
        /// default the shader declares for it.
        /// </summary>
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color value) => props[name] = value;
        // The main colour is white until set, as the engine's shaders declare it.
        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        static Shader() { EngineLoop.Resetting += globals.Clear; }

        // No shader assets exist: each name stands for one shader object.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any non-null name gives a shader, cached for later calls, whereas Unity gives null
            // for a name that no shader has.
            if (!shaders.TryGetValue(name, out Shader s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }

        static T Get<T>(string n) => globals.TryGetValue(n, out object v) && v is T t ? t : default(T);
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => Get<float>(name);
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode;
        public static Color fogColor, ambientLight;
        public static float fogDensity, fogStartDistance, fogEndDistance, ambientIntensity;
        public static Material skybox;

        static RenderSettings() { Defaults(); EngineLoop.Resetting += Defaults; }
        static void Defaults()
        {
            fog = false; fogMode = FogMode.ExponentialSquared; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f; fogStartDistance = 0f; fogEndDistance = 300f;
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); ambientIntensity = 1f; skybox = null;
        }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width, height;
    }

    // The parameterless constructors serve Instantiate's copy and the host's blank placeholder textures.
    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Texture3D : Texture
    {
        Texture3D() { }
        public readonly int depth;
        public readonly TextureFormat format;
        /// <summary>
        /// mipChain is ignored here and no texel storage exists; in Unity, true gives the texture a
        /// full mip chain.
        /// </summary>
        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
    }

    public class RenderTexture : Texture { }

    // Drawing does nothing here: there is no GPU.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    // Editor drawing does nothing here: there is no editor.
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
