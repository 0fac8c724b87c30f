// Stand-in for the Unity engine: the contacts the host reports, and the enter/stay/exit trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsContacts
    {
        sealed class Pair<TCollider>
        {
            public TCollider a;
            public TCollider b;
            public bool trigger;
        }

        static readonly List<Pair<Collider2D>> pairs2D = new List<Pair<Collider2D>>();

        internal static void Reset()
        {
            pairs2D.Clear();
        }

        static bool Same<T>(Pair<T> p, T a, T b) where T : class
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

        static void Deliver2D(Pair<Collider2D> p, string stage)
        {
            Send2D(p, p.a, p.b, stage);
            Send2D(p, p.b, p.a, stage);
        }

        static void Send2D(Pair<Collider2D> p, Collider2D self, Collider2D other, string stage)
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
                arg = new Collision2D { other = other };
            }
            foreach (GameObject go in Receivers(self, selfBody))
            {
                if (go != null)
                {
                    go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // ---- the host's reports ---------------------------------------------------------------------

        internal static bool Begin2D(Collider2D a, Collider2D b)
        {
            if (a == null || b == null || ReferenceEquals(a, b) || !a.InWorld || !b.InWorld || IsTouching(a, b))
            {
                return false;
            }
            var p = new Pair<Collider2D> { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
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
            Pair<Collider2D> pair = pairs2D[i];
            pairs2D.RemoveAt(i);
            Deliver2D(pair, "Exit");
            return true;
        }

        /// <summary>
        /// Once per fixed step, before the bodies move: every contact still between two
        /// colliders in the world gets its Stay message; one whose collider was disabled, deactivated or destroyed ends
        /// with Exit (sent to the side still there).
        /// </summary>
        internal static void FixedStep()
        {
            foreach (Pair<Collider2D> p in pairs2D.ToArray())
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
        }
    }
}
