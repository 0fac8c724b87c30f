// Stand-in for the Unity engine: the line renderer (Unity 5 API: SetVertexCount, SetPosition, SetWidth).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the points set on it; nothing is drawn, so the widths are not kept. An index outside the
    /// points is refused with an error in the log.
    /// </summary>
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        /// <summary>
        /// Points kept over a resize keep their values; new ones are zero.
        /// </summary>
        public void SetVertexCount(int count)
        {
            Array.Resize(ref points, Math.Max(0, count));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length)
            {
                Debug.LogError("LineRenderer: there is no point " + index + " among its " + points.Length);
                return;
            }
            points[index] = position;
        }

        public void SetWidth(float start, float end)
        {
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            points = (Vector3[])points.Clone();
        }
    }
}
