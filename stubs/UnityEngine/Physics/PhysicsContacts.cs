// Stand-in for the Unity engine: the contacts the host reports, and the enter/stay/exit trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsContacts
    {
        sealed class Pair<TCollider, TVector> where TVector : struct
        {
            public TCollider a;
            public TCollider b;
            public bool trigger;
            public TVector? point;
            public TVector? normal;
        }

        static readonly List<Pair<Collider2D, Vector2>> pairs2D = new List<Pair<Collider2D, Vector2>>();
        static readonly List<Pair<Collider, Vector3>> pairs3D = new List<Pair<Collider, Vector3>>();
        static float lastStep = float.NaN;

        internal static void Reset()
        {
            pairs2D.Clear();
            pairs3D.Clear();
            lastStep = float.NaN;
        }

        static bool Same<T>(Pair<T, Vector2> p, T a, T b) where T : class
        {
            return (ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b)) || (ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a));
        }

        static bool Same<T>(Pair<T, Vector3> p, T a, T b) where T : class
        {
            return (ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b)) || (ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a));
        }

        internal static bool IsTouching(Collider2D a, Collider2D b)
        {
            return pairs2D.Exists(p => Same(p, a, b));
        }

        // ---- delivery -------------------------------------------------------------------------------

        /// <summary>The objects that hear about a collider's contacts: its own, and its body's when that is elsewhere.</summary>
        static IEnumerable<GameObject> Receivers(Component collider, Component body)
        {
            if (collider == null)
            {
                yield break;
            }
            yield return collider.gameObject;
            if (body != null && body.gameObject != collider.gameObject)
            {
                yield return body.gameObject;
            }
        }

        static void Deliver2D(Pair<Collider2D, Vector2> p, string stage)
        {
            Send2D(p, p.a, p.b, stage, false);
            Send2D(p, p.b, p.a, stage, true);
        }

        static void Send2D(Pair<Collider2D, Vector2> p, Collider2D self, Collider2D other, string stage, bool flip)
        {
            if (self == null)
            {
                return;
            }
            Rigidbody2D selfBody = self.attachedRigidbody;
            object arg;
            string message;
            if (p.trigger)
            {
                message = "OnTrigger" + stage + "2D";
                arg = other;
            }
            else
            {
                message = "OnCollision" + stage + "2D";
                arg = Collision2DFor(p, self, other, flip);
            }
            foreach (GameObject go in Receivers(self, selfBody))
            {
                if (go != null)
                {
                    go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static Collision2D Collision2DFor(Pair<Collider2D, Vector2> p, Collider2D self, Collider2D other, bool flip)
        {
            Rigidbody2D selfBody = self.attachedRigidbody;
            Rigidbody2D otherBody = other != null ? other.attachedRigidbody : null;
            Vector2 relative = (otherBody != null ? otherBody.velocity : Vector2.zero) - (selfBody != null ? selfBody.velocity : Vector2.zero);
            Vector2 point, normal;
            Shape2D selfShape = self.WorldShape();
            Shape2D otherShape = other != null ? other.WorldShape() : null;
            Vector2 selfCenter = selfShape != null ? selfShape.Centroid() : (Vector2)self.transform.position;
            Vector2 otherCenter = otherShape != null ? otherShape.Centroid() : (other != null ? (Vector2)other.transform.position : selfCenter);
            if (p.point.HasValue)
            {
                point = p.point.Value;
            }
            else
            {
                point = otherShape != null ? otherShape.ClosestPointOnOutline(selfCenter) : (selfCenter + otherCenter) * 0.5f;
            }
            if (p.normal.HasValue)
            {
                normal = flip ? -p.normal.Value : p.normal.Value;
            }
            else
            {
                normal = selfCenter - point;
                if (normal.sqrMagnitude < 1e-12f)
                {
                    normal = selfCenter - otherCenter;
                }
                normal = normal.sqrMagnitude < 1e-12f ? Vector2.up : normal.normalized;
            }
            var contact = new ContactPoint2D
            {
                point = point,
                normal = normal,
                collider = other,
                otherCollider = self,
                rigidbody = otherBody,
                otherRigidbody = selfBody,
                relativeVelocity = relative,
                separation = 0f,
                enabled = true
            };
            return new Collision2D
            {
                collider = other,
                otherCollider = self,
                rigidbody = otherBody,
                otherRigidbody = selfBody,
                relativeVelocity = relative,
                contacts = new[] { contact }
            };
        }

        static void Deliver3D(Pair<Collider, Vector3> p, string stage)
        {
            Send3D(p, p.a, p.b, stage, false);
            Send3D(p, p.b, p.a, stage, true);
        }

        static void Send3D(Pair<Collider, Vector3> p, Collider self, Collider other, string stage, bool flip)
        {
            if (self == null)
            {
                return;
            }
            Rigidbody selfBody = self.attachedRigidbody;
            object arg;
            string message;
            if (p.trigger)
            {
                message = "OnTrigger" + stage;
                arg = other;
            }
            else
            {
                message = "OnCollision" + stage;
                arg = CollisionFor(p, self, other, flip);
            }
            foreach (GameObject go in Receivers(self, selfBody))
            {
                if (go != null)
                {
                    go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static Collision CollisionFor(Pair<Collider, Vector3> p, Collider self, Collider other, bool flip)
        {
            Rigidbody selfBody = self.attachedRigidbody;
            Rigidbody otherBody = other != null ? other.attachedRigidbody : null;
            Vector3 relative = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero);
            Vector3 selfCenter = self.bounds.center;
            Bounds ob = other != null ? other.bounds : new Bounds(selfCenter, Vector3.zero);
            Vector3 point, normal;
            if (p.point.HasValue)
            {
                point = p.point.Value;
            }
            else
            {
                // The point of the other's box nearest to this collider's centre.
                Vector3 min = ob.min, max = ob.max;
                point = new Vector3(
                    Math.Min(Math.Max(selfCenter.x, min.x), max.x),
                    Math.Min(Math.Max(selfCenter.y, min.y), max.y),
                    Math.Min(Math.Max(selfCenter.z, min.z), max.z));
            }
            if (p.normal.HasValue)
            {
                normal = flip ? -p.normal.Value : p.normal.Value;
            }
            else
            {
                normal = selfCenter - point;
                if (normal.sqrMagnitude < 1e-12f)
                {
                    normal = selfCenter - ob.center;
                }
                normal = normal.sqrMagnitude < 1e-12f ? Vector3.up : normal.normalized;
            }
            return new Collision
            {
                collider = other,
                rigidbody = otherBody,
                relativeVelocity = relative,
                contacts = new[]
                {
                    new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other, separation = 0f }
                },
                impulse = Vector3.zero
            };
        }

        // ---- the host's reports ---------------------------------------------------------------------

        internal static bool Begin2D(Collider2D a, Collider2D b, Vector2? point, Vector2? normal)
        {
            if (a == null || b == null || ReferenceEquals(a, b) || !a.InWorld || !b.InWorld || IsTouching(a, b))
            {
                return false;
            }
            var p = new Pair<Collider2D, Vector2> { a = a, b = b, trigger = a.isTrigger || b.isTrigger, point = point, normal = normal };
            pairs2D.Add(p);
            Deliver2D(p, "Enter");
            return true;
        }

        internal static bool End2D(Collider2D a, Collider2D b)
        {
            int i = pairs2D.FindIndex(p => Same(p, a, b));
            if (i < 0)
            {
                return false;
            }
            Pair<Collider2D, Vector2> pair = pairs2D[i];
            pairs2D.RemoveAt(i);
            Deliver2D(pair, "Exit");
            return true;
        }

        internal static bool Begin3D(Collider a, Collider b, Vector3? point, Vector3? normal)
        {
            if (a == null || b == null || ReferenceEquals(a, b) || !a.InWorld || !b.InWorld || pairs3D.Exists(p => Same(p, a, b)))
            {
                return false;
            }
            var pair = new Pair<Collider, Vector3> { a = a, b = b, trigger = a.isTrigger || b.isTrigger, point = point, normal = normal };
            pairs3D.Add(pair);
            Deliver3D(pair, "Enter");
            return true;
        }

        internal static bool End3D(Collider a, Collider b)
        {
            int i = pairs3D.FindIndex(p => Same(p, a, b));
            if (i < 0)
            {
                return false;
            }
            Pair<Collider, Vector3> pair = pairs3D[i];
            pairs3D.RemoveAt(i);
            Deliver3D(pair, "Exit");
            return true;
        }

        /// <summary>
        /// Once per fixed step (run by the first collider or body that steps): every contact still between two
        /// colliders in the world gets its Stay message; one whose collider was disabled, deactivated or destroyed ends
        /// with Exit (sent to the side still there).
        /// </summary>
        internal static void FixedStep()
        {
            float now = Time.fixedTime;
            if (now == lastStep)
            {
                return;
            }
            lastStep = now;
            foreach (Pair<Collider2D, Vector2> p in pairs2D.ToArray())
            {
                if (!pairs2D.Contains(p))
                {
                    continue;
                }
                if (p.a.InWorld && p.b.InWorld)
                {
                    Deliver2D(p, "Stay");
                }
                else
                {
                    pairs2D.Remove(p);
                    Deliver2D(p, "Exit");
                }
            }
            foreach (Pair<Collider, Vector3> p in pairs3D.ToArray())
            {
                if (!pairs3D.Contains(p))
                {
                    continue;
                }
                if (p.a.InWorld && p.b.InWorld)
                {
                    Deliver3D(p, "Stay");
                }
                else
                {
                    pairs3D.Remove(p);
                    Deliver3D(p, "Exit");
                }
            }
        }
    }
}
