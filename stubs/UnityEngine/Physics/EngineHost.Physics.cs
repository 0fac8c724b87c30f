// Stand-in for the Unity engine: the host's side of physics (contacts, layer names) and the physics reset hook.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetPhysics()
        {
            PhysicsContacts.Reset();
            Gizmos.ResetState();
        }

        /// <summary>
        /// Names layer 0–31, as the project's tag manager does (the built-in names are there from the start; the names
        /// are project settings, so Start keeps them). LayerMask.NameToLayer/LayerToName read this table.
        /// </summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer >= 0 && layer < LayerMask.names.Length)
            {
                LayerMask.names[layer] = name ?? "";
            }
        }

        /// <summary>
        /// Two 2D colliders start touching: both objects (and each collider's rigidbody object, when elsewhere) get
        /// OnTriggerEnter2D(the other collider) if either is a trigger, else OnCollisionEnter2D(Collision2D with the other
        /// collider's object). Then every fixed step sends ...Stay2D until EndContact2D, or ...Exit2D by itself
        /// once a collider is disabled, deactivated or destroyed. Returns false (nothing sent) when the pair already
        /// touches or a collider is not in the world.
        /// </summary>
        public static bool BeginContact2D(Collider2D a, Collider2D b)
        {
            return PhysicsContacts.Begin2D(a, b);
        }

        /// <summary>Two 2D colliders stop touching: both get OnTriggerExit2D/OnCollisionExit2D. False when they were not touching.</summary>
        public static bool EndContact2D(Collider2D a, Collider2D b)
        {
            return PhysicsContacts.End2D(a, b);
        }
    }
}
