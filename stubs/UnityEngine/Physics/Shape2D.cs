// Stand-in for the Unity engine: the world-space geometry of a 2D collider (a circle, or closed polygons).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;

        // Closed polygons (the even-odd rule decides the inside).
        public readonly List<Vector2[]> loops = new List<Vector2[]>();

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { isCircle = true, center = center, radius = radius };
        }

        public bool Contains(Vector2 p)
        {
            if (isCircle)
            {
                return (p - center).sqrMagnitude <= radius * radius;
            }
            bool inside = false;
            foreach (Vector2[] loop in loops)
            {
                for (int i = 0, j = loop.Length - 1; i < loop.Length; j = i++)
                {
                    Vector2 a = loop[i], b = loop[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// The first point where the ray origin + t·dir (dir of length 1, 0 ≤ t ≤ maxT) meets the shape. A ray that starts
        /// inside meets it at t = 0.
        /// </summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxT, out float t)
        {
            t = 0f;
            if (Contains(origin))
            {
                return true;
            }
            if (isCircle)
            {
                return Collider.SphereCast(origin, dir, center, radius, maxT, out t);
            }
            float best = float.PositiveInfinity;
            foreach (Vector2[] loop in loops)
            {
                for (int i = 0; i < loop.Length; i++)
                {
                    Vector2 a = loop[i];
                    Vector2 e = loop[(i + 1) % loop.Length] - a;
                    float denom = Cross(dir, e);
                    if (Math.Abs(denom) < 1e-12f)
                    {
                        continue;
                    }
                    Vector2 ao = a - origin;
                    float hitT = Cross(ao, e) / denom;
                    float u = Cross(ao, dir) / denom;
                    if (hitT >= 0f && hitT <= maxT && u >= 0f && u <= 1f)
                    {
                        best = Math.Min(best, hitT);
                    }
                }
            }
            if (float.IsPositiveInfinity(best))
            {
                return false;
            }
            t = best;
            return true;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }
}
