// Stand-in for the Unity engine: the mesh filter and the mesh renderer.
namespace UnityEngine
{
    /// <summary>
    /// Reading mesh gives a new empty mesh the first time; a filter copied by Instantiate gets its own
    /// copy of the mesh when it first reads it.
    /// </summary>
    public sealed class MeshFilter : Component
    {
        private Mesh current;
        private bool owned;

        public Mesh mesh
        {
            get
            {
                if (current == null)
                {
                    current = new Mesh();
                    owned = true;
                }
                else if (!owned)
                {
                    Mesh copy = current.EngineCopy();
                    copy.name = current.name + " Instance";
                    current = copy;
                    owned = true;
                }
                return current;
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            owned = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
