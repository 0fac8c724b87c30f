// Stand-in for the Unity engine: 2D effectors; a PointEffector2D pushes or pulls the bodies overlapping its collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EffectorForceMode2D
    {
        Constant = 0,
        InverseLinear = 1,
        InverseSquared = 2
    }

    public enum EffectorSelection2D
    {
        Rigidbody = 0,
        Collider = 1
    }

    public class Effector2D : Behaviour
    {
        public bool useColliderMask { get; set; } = true;

        public int colliderMask { get; set; } = ~0;

        /// <summary>The effector's own enabled colliders marked usedByEffector.</summary>
        internal IEnumerable<Collider2D> Areas()
        {
            foreach (Collider2D c in GetComponents<Collider2D>())
            {
                if (c.usedByEffector && c.InWorld)
                {
                    yield return c;
                }
            }
        }
    }

    public class PointEffector2D : Effector2D
    {
        public float forceMagnitude { get; set; }

        public float forceVariation { get; set; }

        public float distanceScale { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; }

        public EffectorForceMode2D forceMode { get; set; } = EffectorForceMode2D.InverseSquared;

        public EffectorSelection2D forceSource { get; set; } = EffectorSelection2D.Rigidbody;

        public EffectorSelection2D forceTarget { get; set; } = EffectorSelection2D.Rigidbody;

        /// <summary>
        /// Each fixed step: every dynamic body with a collider overlapping one of this effector's areas (and in its
        /// collider mask) gets a force along the line from the source to the target; a positive magnitude pushes away,
        /// a negative one pulls in.
        /// </summary>
        internal override void EngineFixedStep(float dt)
        {
            var areas = new List<Collider2D>(Areas());
            if (areas.Count == 0 || forceMagnitude == 0f)
            {
                return;
            }
            Rigidbody2D self = GetComponentInParent<Rigidbody2D>();
            var pushed = new HashSet<Rigidbody2D>();
            foreach (Collider2D area in areas)
            {
                Shape2D areaShape = area.WorldShape();
                if (areaShape == null)
                {
                    continue;
                }
                foreach (Collider2D other in Physics2D.Candidates(useColliderMask ? colliderMask : ~0, float.NegativeInfinity, float.PositiveInfinity))
                {
                    Rigidbody2D rb = other.attachedRigidbody;
                    if (other == area || rb == null || rb == self || !rb.simulated || rb.bodyType != RigidbodyType2D.Dynamic
                        || pushed.Contains(rb))
                    {
                        continue;
                    }
                    Shape2D s = other.WorldShape();
                    if (s == null || !s.Overlaps(areaShape))
                    {
                        continue;
                    }
                    pushed.Add(rb);
                    Vector2 source = forceSource == EffectorSelection2D.Collider ? areaShape.Centroid() : (Vector2)transform.position;
                    Vector2 target = forceTarget == EffectorSelection2D.Collider ? s.Centroid() : rb.position;
                    Vector2 d = target - source;
                    float dist = d.magnitude * distanceScale;
                    Vector2 dir = d.sqrMagnitude > 1e-12f ? d.normalized : Vector2.zero;
                    float f = forceMagnitude;
                    if (forceMode == EffectorForceMode2D.InverseLinear)
                    {
                        f /= Math.Max(dist, 1e-3f);
                    }
                    else if (forceMode == EffectorForceMode2D.InverseSquared)
                    {
                        f /= Math.Max(dist * dist, 1e-3f);
                    }
                    rb.AddForce(dir * f, ForceMode2D.Force);
                    if (drag > 0f)
                    {
                        rb.velocity *= 1f / (1f + dt * drag);
                    }
                    if (angularDrag > 0f)
                    {
                        rb.angularVelocity *= 1f / (1f + dt * angularDrag);
                    }
                }
            }
        }
    }
}
