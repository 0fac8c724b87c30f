// Stand-in for the Unity engine: the line renderer (Unity 5 API: SetVertexCount, SetPosition, SetWidth, SetColors).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the points, widths and colors set on it. An index outside the points is refused with an
    /// error in the log.
    /// </summary>
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        /// <summary>
        /// The number of points (set by SetVertexCount).
        /// </summary>
        public int positionCount
        {
            get { return m_Positions.Length; }
        }

        /// <summary>
        /// Points kept over a resize keep their values; new ones are zero.
        /// </summary>
        public void SetVertexCount(int count)
        {
            if (count < 0)
            {
                count = 0;
            }
            Array.Resize(ref m_Positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        /// <summary>
        /// The box around the points (in world space, or through the transform when useWorldSpace is off).
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0)
                {
                    return base.bounds;
                }
                var local = new Bounds(m_Positions[0], Vector3.zero);
                for (int i = 1; i < m_Positions.Length; i++)
                {
                    local.Encapsulate(m_Positions[i]);
                }
                return useWorldSpace ? local : EngineWorldBounds(local);
            }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            m_Positions = (Vector3[])m_Positions.Clone();
        }
    }
}
