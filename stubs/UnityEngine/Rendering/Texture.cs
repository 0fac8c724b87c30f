// Stand-in for the Unity engine: the texture base class and the texture formats.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    /// <summary>
    /// A texture. There is no GPU: a Texture2D keeps its pixels.
    /// </summary>
    public class Texture : Object
    {
        /// <summary>
        /// A blank texture (what Resources.Load makes for a missing Texture).
        /// </summary>
        protected Texture()
        {
        }
    }
}
