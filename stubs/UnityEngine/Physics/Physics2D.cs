// Stand-in for the Unity engine: 2D physics queries (raycasts) against the colliders' world shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only the collider, point and distance are carried here, while Unity's RaycastHit2D also
    /// gives normal, fraction, centroid and rigidbody.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public Vector2 point { get; set; }

        public float distance { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Gravity is fixed here and has no setter, unlike Unity, where Physics2D.gravity can be
        /// set; the value is Unity's default.
        /// </summary>
        public static Vector2 gravity
        {
            get { return new Vector2(0f, -9.81f); }
        }

        /// <summary>Every collider taking part in physics, in scene order, filtered by layer mask and depth.</summary>
        internal static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                var c = (Collider2D)o;
                if (!c.InWorld || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth)
                {
                    continue;
                }
                yield return c;
            }
        }

        /// <summary>Casts one collider: a 2D ray (a zero direction tests whether the origin is inside).</summary>
        internal static bool CastOne(Collider2D c, Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D();
            Shape2D shape = c.WorldShape();
            if (shape == null)
            {
                return false;
            }
            if (float.IsNaN(distance) || distance < 0f)
            {
                distance = 0f;
            }
            float t;
            if (direction.sqrMagnitude < 1e-12f)
            {
                if (!shape.Contains(origin))
                {
                    return false;
                }
                t = 0f;
            }
            else
            {
                Vector2 dir = direction.normalized;
                if (!shape.Raycast(origin, dir, distance, out t))
                {
                    return false;
                }
                origin += dir * t;
            }
            hit = new RaycastHit2D
            {
                collider = c,
                point = origin,
                distance = t
            };
            return true;
        }

        static RaycastHit2D[] CastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                RaycastHit2D hit;
                if (CastOne(c, origin, direction, distance, out hit))
                {
                    hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            RaycastHit2D[] hits = CastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return CastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
        }

        /// <summary>A 3D ray against the 2D colliders, each in the plane z = its transform's z; nearest first.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] hits = GetRayIntersectionAll(ray, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            Vector3 o = ray.origin, d = ray.direction;
            foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                Shape2D s = c.WorldShape();
                if (s == null)
                {
                    continue;
                }
                float z = c.transform.position.z;
                float t;
                if (Math.Abs(d.z) < 1e-9f)
                {
                    RaycastHit2D flat;
                    if (Math.Abs(o.z - z) < 1e-6f && CastOne(c, o, d, distance, out flat))
                    {
                        hits.Add(flat);
                    }
                    continue;
                }
                t = (z - o.z) / d.z;
                if (t < 0f || t > distance)
                {
                    continue;
                }
                Vector3 p = o + d * t;
                if (s.Contains(p))
                {
                    hits.Add(new RaycastHit2D
                    {
                        collider = c,
                        point = p,
                        distance = t
                    });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
