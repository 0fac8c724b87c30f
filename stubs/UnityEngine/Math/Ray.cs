// Stand-in for the Unity engine: rays and planes (Ray, Plane).

namespace UnityEngine
{
    /// <summary>A half-line from origin along a unit direction.</summary>
    public struct Ray
    {
        private Vector3 along;

        /// <summary>The direction is stored normalized.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            along = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return along; }
            set { along = value.normalized; }
        }

        /// <summary>The point distance units along the ray.</summary>
        public Vector3 GetPoint(float distance)
        {
            return origin + along * distance;
        }
    }

    /// <summary>An infinite plane: the points p with Dot(normal, p) + offset == 0.</summary>
    public struct Plane
    {
        private Vector3 normal;
        private float offset;

        /// <summary>The plane with the given normal (normalized) through the given point.</summary>
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            offset = -Vector3.Dot(normal, inPoint);
        }

        /// <summary>
        /// Where the ray meets the plane. True with the distance along the ray when it meets it in
        /// front of the origin; false when it is parallel (enter 0) or meets it behind the origin
        /// (enter negative).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (along == 0f)
            {
                enter = 0f;
                return false;
            }
            enter = (-Vector3.Dot(ray.origin, normal) - offset) / along;
            return enter > 0f;
        }
    }
}
