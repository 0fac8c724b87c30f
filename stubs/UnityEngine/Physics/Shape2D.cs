// Stand-in for the Unity engine: the world-space geometry of a 2D collider (circle, closed polygons, open edge chains).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;

        // Closed polygons (box, polygon paths; the even-odd rule decides the inside) and open chains (edge colliders,
        // thickened by chainRadius).
        public readonly List<Vector2[]> loops = new List<Vector2[]>();
        public readonly List<Vector2[]> chains = new List<Vector2[]>();
        public float chainRadius;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { isCircle = true, center = center, radius = radius };
        }

        IEnumerable<(Vector2 a, Vector2 b, bool chain)> Segments()
        {
            foreach (Vector2[] loop in loops)
            {
                for (int i = 0; i < loop.Length; i++)
                {
                    yield return (loop[i], loop[(i + 1) % loop.Length], false);
                }
            }
            foreach (Vector2[] chain in chains)
            {
                for (int i = 0; i + 1 < chain.Length; i++)
                {
                    yield return (chain[i], chain[i + 1], true);
                }
            }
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
            if (inside)
            {
                return true;
            }
            if (chainRadius > 0f)
            {
                foreach (var s in Segments())
                {
                    if (s.chain && (ClosestOnSegment(p, s.a, s.b) - p).magnitude <= chainRadius)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Distance from p to the shape (0 inside).</summary>
        public float Distance(Vector2 p)
        {
            if (isCircle)
            {
                return Math.Max(0f, (p - center).magnitude - radius);
            }
            if (Contains(p))
            {
                return 0f;
            }
            float best = float.PositiveInfinity;
            foreach (var s in Segments())
            {
                float d = (ClosestOnSegment(p, s.a, s.b) - p).magnitude - (s.chain ? chainRadius : 0f);
                best = Math.Min(best, Math.Max(0f, d));
            }
            return best;
        }

        /// <summary>The point of the shape's outline nearest to p.</summary>
        public Vector2 ClosestPointOnOutline(Vector2 p)
        {
            if (isCircle)
            {
                Vector2 d = p - center;
                return d.sqrMagnitude > 0f ? center + d.normalized * radius : center + Vector2.up * radius;
            }
            Vector2 best = Centroid();
            float bestD = float.PositiveInfinity;
            foreach (var s in Segments())
            {
                Vector2 c = ClosestOnSegment(p, s.a, s.b);
                float d = (c - p).sqrMagnitude;
                if (d < bestD)
                {
                    bestD = d;
                    best = c;
                }
            }
            return best;
        }

        public Vector2 Centroid()
        {
            if (isCircle)
            {
                return center;
            }
            Vector2 min, max;
            GetBounds(out min, out max);
            return (min + max) * 0.5f;
        }

        public void GetBounds(out Vector2 min, out Vector2 max)
        {
            if (isCircle)
            {
                min = center - new Vector2(radius, radius);
                max = center + new Vector2(radius, radius);
                return;
            }
            min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            bool any = false;
            foreach (Vector2[] loop in loops)
            {
                foreach (Vector2 v in loop)
                {
                    min = Vector2.Min(min, v);
                    max = Vector2.Max(max, v);
                    any = true;
                }
            }
            foreach (Vector2[] chain in chains)
            {
                foreach (Vector2 v in chain)
                {
                    min = Vector2.Min(min, v - new Vector2(chainRadius, chainRadius));
                    max = Vector2.Max(max, v + new Vector2(chainRadius, chainRadius));
                    any = true;
                }
            }
            if (!any)
            {
                min = max = Vector2.zero;
            }
        }

        /// <summary>
        /// The first point where the ray origin + t·dir (dir of length 1, 0 ≤ t ≤ maxT) meets the shape. A ray that starts
        /// inside meets it at t = 0 with the normal against the ray (only when startInside is allowed).
        /// </summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxT, bool startInside, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -dir;
            if (Contains(origin))
            {
                return startInside;
            }
            if (isCircle)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, dir);
                float c = m.sqrMagnitude - radius * radius;
                float disc = b * b - c;
                if (disc < 0f)
                {
                    return false;
                }
                float hit = -b - (float)Math.Sqrt(disc);
                if (hit < 0f || hit > maxT)
                {
                    return false;
                }
                t = hit;
                normal = (origin + dir * hit - center).normalized;
                return true;
            }
            float best = float.PositiveInfinity;
            foreach (var s in Segments())
            {
                Vector2 e = s.b - s.a;
                float denom = Cross(dir, e);
                if (Math.Abs(denom) < 1e-12f)
                {
                    continue;
                }
                Vector2 ao = s.a - origin;
                float hitT = Cross(ao, e) / denom;
                float u = Cross(ao, dir) / denom;
                if (hitT >= 0f && hitT <= maxT && u >= 0f && u <= 1f && hitT < best)
                {
                    best = hitT;
                    Vector2 n = new Vector2(-e.y, e.x).normalized;
                    normal = Vector2.Dot(n, dir) > 0f ? -n : n;
                }
            }
            if (float.IsPositiveInfinity(best))
            {
                return false;
            }
            t = best;
            return true;
        }

        public bool Overlaps(Shape2D other)
        {
            if (isCircle && other.isCircle)
            {
                float r = radius + other.radius;
                return (center - other.center).sqrMagnitude <= r * r;
            }
            if (isCircle)
            {
                return other.Distance(center) <= radius;
            }
            if (other.isCircle)
            {
                return Distance(other.center) <= other.radius;
            }
            foreach (var s in Segments())
            {
                foreach (var o in other.Segments())
                {
                    float allowed = (s.chain ? chainRadius : 0f) + (o.chain ? other.chainRadius : 0f);
                    if (SegmentDistance(s.a, s.b, o.a, o.b) <= allowed)
                    {
                        return true;
                    }
                }
            }
            return AnyVertexInside(other) || other.AnyVertexInside(this);
        }

        bool AnyVertexInside(Shape2D other)
        {
            foreach (Vector2[] list in other.loops)
            {
                if (list.Length > 0 && Contains(list[0]))
                {
                    return true;
                }
            }
            foreach (Vector2[] list in other.chains)
            {
                if (list.Length > 0 && Contains(list[0]))
                {
                    return true;
                }
            }
            return false;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        internal static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len2 = e.sqrMagnitude;
            if (len2 <= 0f)
            {
                return a;
            }
            float s = Mathf.Clamp01(Vector2.Dot(p - a, e) / len2);
            return a + e * s;
        }

        static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 r = b - a, s = d - c;
            float denom = Cross(r, s);
            if (Math.Abs(denom) > 1e-12f)
            {
                float t = Cross(c - a, s) / denom;
                float u = Cross(c - a, r) / denom;
                if (t >= 0f && t <= 1f && u >= 0f && u <= 1f)
                {
                    return 0f;
                }
            }
            float best = (ClosestOnSegment(a, c, d) - a).magnitude;
            best = Math.Min(best, (ClosestOnSegment(b, c, d) - b).magnitude);
            best = Math.Min(best, (ClosestOnSegment(c, a, b) - c).magnitude);
            best = Math.Min(best, (ClosestOnSegment(d, a, b) - d).magnitude);
            return best;
        }
    }
}
