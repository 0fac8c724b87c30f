// Stand-in for the Vectrosity library: VectorLine keeps its points, builds splines and makes its line object.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    /// <summary>How a line's points are joined.</summary>
    public enum LineType
    {
        /// <summary>One line through all the points.</summary>
        Continuous
    }

    /// <summary>
    /// A line of a given width through a list of points. Nothing is drawn (there is no GPU);
    /// <see cref="Draw3D"/> makes the line's GameObject (named after the line, with a MeshRenderer)
    /// in the scene if it is not there yet, as the game then finds and styles it.
    /// </summary>
    public class VectorLine
    {
        readonly string name;
        GameObject vectorObject;

        /// <summary>The texture, width and type only matter for drawing, which does not happen here.</summary>
        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType)
        {
            this.name = name;
            points3 = points ?? new List<Vector3>();
        }

        /// <summary>The line's points (the list given to the constructor).</summary>
        public List<Vector3> points3 { get; private set; }

        /// <summary>
        /// Fills the points with a Catmull-Rom spline through <paramref name="splinePoints"/>:
        /// <paramref name="segments"/> + 1 points from the first control point to the last (or
        /// back round to the first when <paramref name="loop"/>).
        /// </summary>
        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
        {
            points3.Clear();
            int n = splinePoints.Length;
            if (n == 0 || segments < 1)
            {
                return;
            }
            if (n == 1)
            {
                for (int i = 0; i <= segments; i++)
                {
                    points3.Add(splinePoints[0]);
                }
                return;
            }
            int sections = loop ? n : n - 1;
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments * sections;
                int section = System.Math.Min((int)t, sections - 1);
                float u = t - section;
                Vector3 p0 = ControlPoint(splinePoints, section - 1, loop);
                Vector3 p1 = ControlPoint(splinePoints, section, loop);
                Vector3 p2 = ControlPoint(splinePoints, section + 1, loop);
                Vector3 p3 = ControlPoint(splinePoints, section + 2, loop);
                points3.Add(CatmullRom(p0, p1, p2, p3, u));
            }
        }

        static Vector3 ControlPoint(Vector3[] pts, int index, bool loop)
        {
            int n = pts.Length;
            if (loop)
            {
                return pts[((index % n) + n) % n];
            }
            if (index < 0)
            {
                // Mirrors the second point through the first so the curve starts on its way.
                return pts[0] + (pts[0] - pts[1]);
            }
            if (index >= n)
            {
                return pts[n - 1] + (pts[n - 1] - pts[n - 2]);
            }
            return pts[index];
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return new Vector3(
                CatmullRom(p0.x, p1.x, p2.x, p3.x, t, t2, t3),
                CatmullRom(p0.y, p1.y, p2.y, p3.y, t, t2, t3),
                CatmullRom(p0.z, p1.z, p2.z, p3.z, t, t2, t3));
        }

        static float CatmullRom(float p0, float p1, float p2, float p3, float t, float t2, float t3)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>
        /// Draws the line in world space: makes its GameObject (with a MeshRenderer) if there is
        /// none yet (or it was destroyed).
        /// </summary>
        public void Draw3D()
        {
            if (vectorObject == null)
            {
                vectorObject = new GameObject(name);
                vectorObject.AddComponent<MeshRenderer>();
            }
        }
    }
}
