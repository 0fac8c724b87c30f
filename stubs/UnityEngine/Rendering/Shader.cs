// Stand-in for the Unity engine: shaders.

namespace UnityEngine
{
    /// <summary>There is no GPU: a shader only names itself (a material takes one when made).</summary>
    public sealed class Shader : Object
    {
        /// <summary>A blank shader (what Resources.Load would make for a missing one).</summary>
        private Shader()
        {
        }
    }
}
