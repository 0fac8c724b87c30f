// Stand-in for the Unity engine: the host's side of rendering and animation (visibility, the reset hook).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Says whether a camera sees the renderer (Renderer.isVisible; true until the host says otherwise).</summary>
        public static void SetRendererVisible(Renderer renderer, bool visible)
        {
            renderer.engineVisible = visible;
        }

        static partial void ResetRendering()
        {
            SpriteRenderer.EngineReset();
            DefaultAnimatorStateLength = 1f;
        }
    }
}
