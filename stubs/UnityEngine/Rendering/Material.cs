// Stand-in for the Unity engine: materials (the main texture's offset and the render queue).

namespace UnityEngine
{
    /// <summary>There is no GPU: a material keeps what is set on it.</summary>
    public class Material : Object
    {
        private int ownQueue = -1;

        /// <summary>A blank material (what Resources.Load makes for a missing one).</summary>
        private Material()
        {
        }

        public Material(Shader shader)
        {
        }

        /// <summary>A copy of source with all its settings.</summary>
        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            ownQueue = source.ownQueue;
        }

        public Vector2 mainTextureOffset { get; set; }

        /// <summary>The queue set on this material; 2000 (the geometry queue) when none was set, or -1 was.</summary>
        public int renderQueue
        {
            get { return ownQueue >= 0 ? ownQueue : 2000; }
            set { ownQueue = value; }
        }
    }
}
