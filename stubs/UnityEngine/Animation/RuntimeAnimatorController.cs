// Stand-in for the Unity engine: the controller asset an Animator runs (kept as a reference; it holds no states).
namespace UnityEngine
{
    /// <summary>
    /// There are no controller assets: the host sets an Animator's states (see EngineHost).
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController()
        {
        }
    }
}
