// Stand-in for the Unity engine: 3D colliders (box, sphere) with ray tests on their world-space shapes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only enabled and an internal ray test are offered here, while Unity's Collider also has
    /// isTrigger, bounds, attachedRigidbody and a public Raycast, none of which this stub has.
    /// </summary>
    public class Collider : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        internal bool InWorld
        {
            get { return !destroyed && owner != null && enabledFlag && owner.activeInHierarchy; }
        }

        /// <summary>
        /// The first point where origin + t·dir (dir of length 1, 0 ≤ t ≤ maxDistance) enters the shape. A ray that
        /// starts inside the shape does not hit it.
        /// </summary>
        internal virtual bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t)
        {
            t = 0f;
            return false;
        }

        internal float MaxScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        /// <summary>Ray against a box in local space; returns the entry parameter.</summary>
        internal static bool LocalBoxCast(Vector3 lo, Vector3 ld, Vector3 min, Vector3 max, float maxT, out float t)
        {
            t = 0f;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = lo[i], d = ld[i], lo_ = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo_ || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo_ - o) / d, t2 = (hi - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    axis = i;
                }
                tExit = Math.Min(tExit, far);
            }
            if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxT)
            {
                return false;
            }
            t = tEnter;
            return true;
        }

        internal static bool SphereCast(Vector3 origin, Vector3 dir, Vector3 center, float radius, float maxT, out float t)
        {
            t = 0f;
            Vector3 m = origin - center;
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(m, dir);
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
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t)
        {
            Vector3 lo = transform.InverseTransformPoint(origin);
            Vector3 ld = transform.InverseTransformPoint(origin + dir) - lo;
            return LocalBoxCast(lo, ld, center - size * 0.5f, center + size * 0.5f, maxDistance, out t);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t)
        {
            return SphereCast(origin, dir, transform.TransformPoint(center), radius * MaxScale, maxDistance, out t);
        }
    }
}
