// Stand-in for the Unity engine: the texture base class and its sampling settings.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAFloat = 20
    }

    /// <summary>
    /// A texture's size and sampling settings. There is no GPU: the values are kept and reported.
    /// </summary>
    public class Texture : Object
    {
        /// <summary>
        /// A blank 0 x 0 texture (what Resources.Load makes for a missing Texture).
        /// </summary>
        protected Texture()
        {
            filterMode = FilterMode.Bilinear;
            wrapMode = TextureWrapMode.Repeat;
        }

        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }
}
