// Stand-in for the Unity engine: the trail renderer (its settings are kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// How long a trail point lasts, in seconds.
        /// </summary>
        public float time { get; set; } = 5f;
    }
}
