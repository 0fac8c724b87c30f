// Stand-in for the Unity engine: the mesh filter and the mesh renderer.
namespace UnityEngine
{
    /// <summary>
    /// Reading mesh gives this filter its own copy of the shared mesh the first time (a new empty mesh
    /// when there is none), as Unity does; sharedMesh does not copy.
    /// </summary>
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Owned;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_Owned = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Owned = true;
                }
                else if (!m_Owned)
                {
                    Mesh copy = m_Mesh.EngineCopy();
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = value != null;
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            m_Owned = false;
        }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>
        /// The mesh filter's mesh bounds through the transform; a point at the position without one.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                {
                    return base.bounds;
                }
                return EngineWorldBounds(filter.sharedMesh.bounds);
            }
        }
    }
}
