// Stand-in for the Unity engine: 2D colliders (box, circle, polygon) with their shapes in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return owner != null ? GetComponentInParent<Rigidbody2D>() : null; }
        }

        /// <summary>The collider's shape in world space, or null when it has none.</summary>
        internal virtual Shape2D WorldShape()
        {
            return null;
        }

        /// <summary>True while the collider takes part in physics: enabled and active.</summary>
        internal bool InWorld
        {
            get { return !destroyed && owner != null && enabled && owner.activeInHierarchy; }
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
            var s = new Shape2D();
            s.loops.Add(new[]
            {
                WorldPoint(new Vector2(-h.x, -h.y)),
                WorldPoint(new Vector2(h.x, -h.y)),
                WorldPoint(new Vector2(h.x, h.y)),
                WorldPoint(new Vector2(-h.x, h.y))
            });
            return s;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            return Shape2D.Circle(WorldPoint(Vector2.zero), radius * WorldRadiusScale);
        }
    }

    /// <summary>Without a sprite to trace, the outline is a regular pentagon of radius 0.5 around the pivot.</summary>
    public class PolygonCollider2D : Collider2D
    {
        static readonly Vector2[] pentagon = Pentagon();

        static Vector2[] Pentagon()
        {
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
            get { return 1; }
        }

        public Vector2[] GetPath(int index)
        {
            return (Vector2[])pentagon.Clone();
        }

        internal override Shape2D WorldShape()
        {
            var s = new Shape2D();
            var w = new Vector2[pentagon.Length];
            for (int i = 0; i < pentagon.Length; i++)
            {
                w[i] = WorldPoint(pentagon[i]);
            }
            s.loops.Add(w);
            return s;
        }
    }
}
