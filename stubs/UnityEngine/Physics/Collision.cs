// Stand-in for the Unity engine: collision data (Collision2D, ContactPoint2D, Collision, ContactPoint) handed to the scripts.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        /// <summary>Points from the other collider toward the receiving one.</summary>
        public Vector2 normal { get; internal set; }

        /// <summary>The other (incoming) collider.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>The receiving collider.</summary>
        public Collider2D otherCollider { get; internal set; }

        public Rigidbody2D rigidbody { get; internal set; }

        public Rigidbody2D otherRigidbody { get; internal set; }

        public Vector2 relativeVelocity { get; internal set; }

        public float separation { get; internal set; }

        public bool enabled { get; internal set; }
    }

    public class Collision2D
    {
        /// <summary>The other (incoming) collider.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>The receiving collider.</summary>
        public Collider2D otherCollider { get; internal set; }

        /// <summary>The other collider's body.</summary>
        public Rigidbody2D rigidbody { get; internal set; }

        /// <summary>The receiving collider's body.</summary>
        public Rigidbody2D otherRigidbody { get; internal set; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        /// <summary>The other body's velocity minus the receiving body's.</summary>
        public Vector2 relativeVelocity { get; internal set; }

        public ContactPoint2D[] contacts { get; internal set; }

        public bool enabled { get; internal set; } = true;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }

        /// <summary>Points from the other collider toward the receiving one.</summary>
        public Vector3 normal { get; internal set; }

        public Collider thisCollider { get; internal set; }

        public Collider otherCollider { get; internal set; }

        public float separation { get; internal set; }
    }

    public class Collision
    {
        /// <summary>The other collider.</summary>
        public Collider collider { get; internal set; }

        /// <summary>The other collider's body.</summary>
        public Rigidbody rigidbody { get; internal set; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        /// <summary>The other body's velocity minus the receiving body's.</summary>
        public Vector3 relativeVelocity { get; internal set; }

        public ContactPoint[] contacts { get; internal set; }

        public Vector3 impulse { get; internal set; }
    }
}
