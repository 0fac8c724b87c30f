// Stand-in for the Unity engine: 3D colliders (box, sphere, capsule, mesh) with ray tests on their world-space shapes.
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
        /// The first point where origin + t·dir (dir of length 1, 0 ≤ t ≤ maxDistance) enters the shape. As in Unity, a
        /// ray that starts inside the shape does not hit it.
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

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!InWorld)
            {
                return false;
            }
            return Physics.CastOne(this, ray.origin, ray.direction, maxDistance, out hitInfo);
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

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get; set; } = 1;

        internal override bool LocalBounds(out Bounds b)
        {
            Vector3 size = Vector3.one * radius * 2f;
            size[direction] = Math.Max(height, radius * 2f);
            b = new Bounds(center, size);
            return true;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            float axisScale = Math.Abs(s[direction]);
            float r = radius * Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
            Vector3 axisLocal = Vector3.zero;
            axisLocal[direction] = 1f;
            Vector3 c = transform.TransformPoint(center);
            Vector3 axis = transform.TransformDirection(axisLocal).normalized;
            float half = Math.Max(0f, height * axisScale * 0.5f - r);
            Vector3 a = c - axis * half, b = c + axis * half;

            // Inside: no hit, as for every collider.
            Vector3 ao = origin - a;
            float along = Mathf.Clamp(Vector3.Dot(ao, axis), 0f, 2f * half);
            if ((origin - (a + axis * along)).sqrMagnitude <= r * r)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            Vector3 bestN = Vector3.zero;
            float ht;
            Vector3 hn;
            if (SphereCast(origin, dir, a, r, maxDistance, out ht, out hn) && ht < best)
            {
                best = ht;
                bestN = hn;
            }
            if (SphereCast(origin, dir, b, r, maxDistance, out ht, out hn) && ht < best)
            {
                best = ht;
                bestN = hn;
            }
            // The side: the infinite cylinder, kept where the hit lies between the caps.
            Vector3 dp = dir - axis * Vector3.Dot(dir, axis);
            Vector3 op = ao - axis * Vector3.Dot(ao, axis);
            float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - r * r;
            float disc = qb * qb - qa * qc;
            if (qa > 1e-12f && disc >= 0f)
            {
                float tc = (-qb - (float)Math.Sqrt(disc)) / qa;
                if (tc >= 0f && tc <= maxDistance && tc < best)
                {
                    Vector3 p = origin + dir * tc;
                    float k = Vector3.Dot(p - a, axis);
                    if (k >= 0f && k <= 2f * half)
                    {
                        best = tc;
                        bestN = (p - (a + axis * k)).normalized;
                    }
                }
            }
            if (float.IsPositiveInfinity(best))
            {
                return false;
            }
            t = best;
            normal = bestN;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public bool convex { get; set; }

        internal override bool LocalBounds(out Bounds b)
        {
            b = new Bounds();
            Vector3[] v = sharedMesh != null ? sharedMesh.vertices : null;
            if (v == null || v.Length == 0)
            {
                return false;
            }
            b = new Bounds(v[0], Vector3.zero);
            foreach (Vector3 p in v)
            {
                b.Encapsulate(p);
            }
            return true;
        }

        /// <summary>The ray against the mesh's triangles in world space (both faces).</summary>
        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (sharedMesh == null)
            {
                return false;
            }
            Vector3[] v = sharedMesh.vertices;
            int[] tris = sharedMesh.triangles;
            if (v == null || tris == null)
            {
                return false;
            }
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                w[i] = transform.TransformPoint(v[i]);
            }
            float best = float.PositiveInfinity;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 p0 = w[tris[i]], p1 = w[tris[i + 1]], p2 = w[tris[i + 2]];
                Vector3 e1 = p1 - p0, e2 = p2 - p0;
                Vector3 pv = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, pv);
                if (Math.Abs(det) < 1e-12f)
                {
                    continue;
                }
                float inv = 1f / det;
                Vector3 tv = origin - p0;
                float u = Vector3.Dot(tv, pv) * inv;
                if (u < 0f || u > 1f)
                {
                    continue;
                }
                Vector3 qv = Vector3.Cross(tv, e1);
                float vv = Vector3.Dot(dir, qv) * inv;
                if (vv < 0f || u + vv > 1f)
                {
                    continue;
                }
                float hit = Vector3.Dot(e2, qv) * inv;
                if (hit >= 0f && hit <= maxDistance && hit < best)
                {
                    best = hit;
                    Vector3 n = Vector3.Cross(e1, e2).normalized;
                    normal = Vector3.Dot(n, dir) > 0f ? -n : n;
                }
            }
            if (float.IsPositiveInfinity(best))
            {
                return false;
            }
            t = best;
            return true;
        }
    }
}
