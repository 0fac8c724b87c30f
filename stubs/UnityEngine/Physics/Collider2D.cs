// Stand-in for the Unity engine: 2D colliders (box, circle, polygon, edge) with their shapes in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public bool usedByEffector { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return owner != null ? GetComponentInParent<Rigidbody2D>() : null; }
        }

        /// <summary>The world-space bounds of the shape (z from the transform, no depth).</summary>
        public Bounds bounds
        {
            get
            {
                Shape2D s = WorldShape();
                if (s == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector2 min, max;
                s.GetBounds(out min, out max);
                Vector2 c = (min + max) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        /// <summary>The collider's shape in world space, or null when it has none.</summary>
        internal virtual Shape2D WorldShape()
        {
            return null;
        }

        /// <summary>True while the collider takes part in physics: enabled, active, and its body (if any) simulated.</summary>
        internal bool InWorld
        {
            get
            {
                if (destroyed || owner == null || !enabled || !owner.activeInHierarchy)
                {
                    return false;
                }
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        internal override void EngineFixedStep(float dt)
        {
            PhysicsContacts.FixedStep();
        }

        internal Vector2 WorldPoint(Vector2 local)
        {
            Vector3 p = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
            return new Vector2(p.x, p.y);
        }

        internal float WorldRadiusScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Shape2D s = WorldShape();
            return s != null && s.Contains(point);
        }

        /// <summary>True while the host reports this collider touching the other (EngineHost.BeginContact2D).</summary>
        public bool IsTouching(Collider2D collider)
        {
            return PhysicsContacts.IsTouching(this, collider);
        }

        /// <summary>Casts the ray's x/y part against this collider alone; a ray with no x/y direction hits when its origin is inside.</summary>
        public bool Raycast(Ray ray, out RaycastHit2D hitInfo, float distance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit2D();
            Vector2 origin = ray.origin;
            Vector2 dir = ray.direction;
            return Physics2D.CastOne(this, origin, dir, distance, out hitInfo);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Vector2 h = size * 0.5f;
            Vector2 o = offset;
            var s = new Shape2D();
            s.loops.Add(new[]
            {
                WorldPoint(o + new Vector2(-h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, h.y)),
                WorldPoint(o + new Vector2(-h.x, h.y))
            });
            return s;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            return Shape2D.Circle(WorldPoint(offset), radius * WorldRadiusScale);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]> { DefaultPath() };

        static Vector2[] DefaultPath()
        {
            // Without a sprite to trace, a regular pentagon of radius 0.5 around the pivot.
            var p = new Vector2[5];
            for (int i = 0; i < 5; i++)
            {
                float a = (90f + 72f * i) * Mathf.Deg2Rad;
                p[i] = new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * 0.5f;
            }
            return p;
        }

        public int pathCount
        {
            get { return paths.Count; }
            set
            {
                while (paths.Count < value)
                {
                    paths.Add(new Vector2[0]);
                }
                if (paths.Count > value)
                {
                    paths.RemoveRange(value, paths.Count - value);
                }
            }
        }

        public Vector2[] points
        {
            get { return paths.Count > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0]; }
            set
            {
                paths.Clear();
                paths.Add((Vector2[])(value ?? new Vector2[0]).Clone());
            }
        }

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= paths.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return (Vector2[])paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            if (index >= paths.Count)
            {
                pathCount = index + 1;
            }
            paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone();
        }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (Vector2[] p in paths)
            {
                n += p.Length;
            }
            return n;
        }

        internal override Shape2D WorldShape()
        {
            var s = new Shape2D();
            Vector2 o = offset;
            foreach (Vector2[] path in paths)
            {
                if (path.Length < 3)
                {
                    continue;
                }
                var w = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++)
                {
                    w[i] = WorldPoint(path[i] + o);
                }
                s.loops.Add(w);
            }
            return s;
        }

        internal override void EngineCloned()
        {
            var copy = new List<Vector2[]>();
            foreach (Vector2[] p in paths)
            {
                copy.Add((Vector2[])p.Clone());
            }
            paths = copy;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public float edgeRadius { get; set; }

        public Vector2[] points
        {
            get { return (Vector2[])pts.Clone(); }
            set { pts = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        }

        internal override Shape2D WorldShape()
        {
            var s = new Shape2D();
            var w = new Vector2[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                w[i] = WorldPoint(pts[i] + offset);
            }
            s.chains.Add(w);
            s.chainRadius = edgeRadius * WorldRadiusScale;
            return s;
        }

        internal override void EngineCloned()
        {
            pts = (Vector2[])pts.Clone();
        }
    }
}
