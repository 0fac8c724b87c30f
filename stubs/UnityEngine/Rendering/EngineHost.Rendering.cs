// Stand-in for the Unity engine: the reset hook of rendering and animation.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetRendering()
        {
            SpriteRenderer.EngineReset();
            DefaultAnimatorStateLength = 1f;
        }
    }
}
