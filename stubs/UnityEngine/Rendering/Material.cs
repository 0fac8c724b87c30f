// Stand-in for the Unity engine: materials (a shader and named properties kept in dictionaries).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the values set on it by property name. A property never set reads as the type's default
    /// (0, a clear color, no texture), except _Color which starts white and texture scales which start
    /// at 1,1.
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private int m_RenderQueue = -1;

        /// <summary>
        /// A blank material with the "Standard" shader (what Resources.Load makes for a missing one).
        /// </summary>
        private Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Colors["_Color"] = Color.white;
        }

        /// <summary>
        /// A copy of source: its shader and all its properties.
        /// </summary>
        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>
        /// The queue set on this material, or the shader's when none was set (or -1 was set).
        /// </summary>
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 || shader == null ? m_RenderQueue : shader.renderQueue; }
            set { m_RenderQueue = value; }
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float v;
            return m_Floats.TryGetValue(propertyName, out v) ? v : 0f;
        }

        public void SetInt(string propertyName, int value)
        {
            m_Floats[propertyName] = value;
        }

        public int GetInt(string propertyName)
        {
            return (int)GetFloat(propertyName);
        }

        public void SetColor(string propertyName, Color value)
        {
            m_Colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.clear;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            m_Textures[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_RenderQueue = source.m_RenderQueue;
        }
    }
}
