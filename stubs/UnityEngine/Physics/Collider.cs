// Stand-in for the Unity engine: 3D colliders (box, sphere) with ray tests on their world-space shapes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return owner != null ? GetComponentInParent<Rigidbody>() : null; }
        }

        /// <summary>The world-space box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!LocalBounds(out local))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 min = local.min, max = local.max;
                var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(new Vector3(
                        (i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                }
                return b;
            }
        }

        internal bool InWorld
        {
            get { return !destroyed && owner != null && enabledFlag && owner.activeInHierarchy; }
        }

        internal override void EngineFixedStep(float dt)
        {
            PhysicsContacts.FixedStep();
        }

        internal virtual bool LocalBounds(out Bounds b)
        {
            b = new Bounds();
            return false;
        }

        /// <summary>
        /// The first point where origin + t·dir (dir of length 1, 0 ≤ t ≤ maxDistance) enters the shape. A ray that
        /// starts inside the shape does not hit it.
        /// </summary>
        internal virtual bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>The world normal of a local-space normal (exact under non-uniform scale).</summary>
        internal Vector3 WorldNormal(Vector3 at, Vector3 localNormal)
        {
            Vector3 l0 = transform.InverseTransformPoint(at);
            float f0 = Vector3.Dot(localNormal, l0);
            var n = new Vector3(
                Vector3.Dot(localNormal, transform.InverseTransformPoint(at + Vector3.right)) - f0,
                Vector3.Dot(localNormal, transform.InverseTransformPoint(at + Vector3.up)) - f0,
                Vector3.Dot(localNormal, transform.InverseTransformPoint(at + Vector3.forward)) - f0);
            return n.normalized;
        }

        internal float MaxScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        /// <summary>Ray against a box in local space; returns the entry parameter and the local face normal.</summary>
        internal static bool LocalBoxCast(Vector3 lo, Vector3 ld, Vector3 min, Vector3 max, float maxT, out float t, out Vector3 localNormal)
        {
            t = 0f;
            localNormal = Vector3.zero;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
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
                    sign = d > 0f ? -1f : 1f;
                }
                tExit = Math.Min(tExit, far);
            }
            if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxT)
            {
                return false;
            }
            t = tEnter;
            var n = Vector3.zero;
            n[axis] = sign;
            localNormal = n;
            return true;
        }

        internal static bool SphereCast(Vector3 origin, Vector3 dir, Vector3 center, float radius, float maxT, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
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
            normal = (origin + dir * hit - center).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool LocalBounds(out Bounds b)
        {
            b = new Bounds(center, size);
            return true;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 lo = transform.InverseTransformPoint(origin);
            Vector3 ld = transform.InverseTransformPoint(origin + dir) - lo;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            Vector3 ln;
            if (!LocalBoxCast(lo, ld, min, max, maxDistance, out t, out ln))
            {
                return false;
            }
            normal = WorldNormal(origin + dir * t, ln);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal override bool LocalBounds(out Bounds b)
        {
            b = new Bounds(center, Vector3.one * radius * 2f);
            return true;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            return SphereCast(origin, dir, transform.TransformPoint(center), radius * MaxScale, maxDistance, out t, out normal);
        }
    }
}
