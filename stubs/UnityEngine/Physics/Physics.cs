// Stand-in for the Unity engine: 3D physics raycasts against the colliders' world shapes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public float distance { get; set; }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Gravity is fixed here and has no setter, unlike Unity, where Physics.gravity can be set;
        /// the value is Unity's default.
        /// </summary>
        public static Vector3 gravity
        {
            get { return new Vector3(0f, -9.81f, 0f); }
        }

        /// <summary>The nearest hit along the ray, triggers included.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var c = (Collider)o;
                float t;
                if (c.InWorld && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(ray.origin, ray.direction, maxDistance, out t))
                {
                    hits.Add(new RaycastHit { collider = c, distance = t });
                }
            }
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }
    }
}
