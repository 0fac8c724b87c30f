// Stand-in for the Unity engine: meshes (vertex data kept as set; normals and bounds computed).
namespace UnityEngine
{
    /// <summary>
    /// Arrays are copied in and out, as in Unity, so changing a read array does not change the mesh.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        private static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }

        /// <summary>
        /// Setting the vertices recalculates the bounds.
        /// </summary>
        public Vector3[] vertices
        {
            get { return Copy(m_Vertices); }
            set
            {
                m_Vertices = Copy(value);
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return Copy(m_Normals); }
            set { m_Normals = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(m_Uv); }
            set { m_Uv = Copy(value); }
        }

        /// <summary>
        /// A list whose length is not a multiple of 3 or that names a missing vertex is refused with an
        /// error in the log, and the triangles stay as they were.
        /// </summary>
        public int[] triangles
        {
            get { return Copy(m_Triangles); }
            set
            {
                int[] t = Copy(value);
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in t)
                {
                    if (index < 0 || index >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: "
                            + t.Length + ", VertexCount: " + m_Vertices.Length);
                        return;
                    }
                }
                m_Triangles = t;
            }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        /// <summary>
        /// Removes all vertex data and triangles.
        /// </summary>
        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++)
            {
                b.Encapsulate(m_Vertices[i]);
            }
            m_Bounds = b;
        }

        /// <summary>
        /// Each vertex normal is the normalized sum of the (area-weighted) normals of its triangles.
        /// </summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                sums[a] += n;
                sums[b] += n;
                sums[c] += n;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            m_Normals = sums;
        }

        /// <summary>
        /// Reorders data for the GPU in Unity; here there is nothing to reorder.
        /// </summary>
        public void Optimize()
        {
        }

        /// <summary>
        /// Called by the engine on a mesh copied by Instantiate or by MeshFilter.mesh.
        /// </summary>
        internal Mesh EngineCopy()
        {
            var m = new Mesh();
            m.m_Vertices = Copy(m_Vertices);
            m.m_Normals = Copy(m_Normals);
            m.m_Uv = Copy(m_Uv);
            m.m_Triangles = Copy(m_Triangles);
            m.m_Bounds = m_Bounds;
            return m;
        }
    }
}
