// Stand-in for the Unity engine: meshes (vertex data kept as set; normals computed).
namespace UnityEngine
{
    /// <summary>
    /// Arrays are copied in and out, as in Unity, so changing a read array does not change the mesh.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] points = new Vector3[0];
        private Vector3[] normals = new Vector3[0];
        private Vector2[] coords = new Vector2[0];
        private int[] corners = new int[0];

        public Mesh()
        {
        }

        private static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }

        public Vector3[] vertices
        {
            get { return Copy(points); }
            set { points = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(coords); }
            set { coords = Copy(value); }
        }

        /// <summary>
        /// A list whose length is not a multiple of 3 or that names a missing vertex is refused with an
        /// error in the log, and the triangles stay as they were.
        /// </summary>
        public int[] triangles
        {
            get { return Copy(corners); }
            set
            {
                int[] t = Copy(value);
                foreach (int index in t)
                {
                    if (t.Length % 3 != 0 || index < 0 || index >= points.Length)
                    {
                        Debug.LogError("Mesh: " + t.Length + " triangle corners do not make whole triangles of its "
                            + points.Length + " vertices");
                        return;
                    }
                }
                corners = t;
            }
        }

        /// <summary>
        /// Removes all vertex data and triangles.
        /// </summary>
        public void Clear()
        {
            points = new Vector3[0];
            normals = new Vector3[0];
            coords = new Vector2[0];
            corners = new int[0];
        }

        /// <summary>
        /// Each vertex normal is the normalized sum of the (area-weighted) normals of its triangles.
        /// </summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[points.Length];
            for (int i = 0; i + 2 < corners.Length; i += 3)
            {
                int a = corners[i], b = corners[i + 1], c = corners[i + 2];
                Vector3 n = Vector3.Cross(points[b] - points[a], points[c] - points[a]);
                sums[a] += n;
                sums[b] += n;
                sums[c] += n;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            normals = sums;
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
            m.points = Copy(points);
            m.normals = Copy(normals);
            m.coords = Copy(coords);
            m.corners = Copy(corners);
            return m;
        }
    }
}
