// Stand-in for the Unity engine: shaders, found by name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// There is no GPU: a shader is its name and render queue. Shader.Find gives one shared shader per
    /// name (any name is found).
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        /// <summary>
        /// A blank shader named "" (what Resources.Load would make for a missing one).
        /// </summary>
        private Shader() : this("")
        {
        }

        private Shader(string shaderName)
        {
            name = shaderName;
            renderQueue = 2000;
        }

        /// <summary>
        /// The render queue materials using this shader get unless they set their own (2000, Geometry).
        /// </summary>
        public int renderQueue { get; internal set; }

        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!s_Found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader(name);
                s_Found[name] = shader;
            }
            return shader;
        }

        internal static void EngineReset()
        {
            s_Found.Clear();
        }
    }
}
