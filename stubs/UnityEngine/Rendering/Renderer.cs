// Stand-in for the Unity engine: the renderer base (enabled, sorting, materials, bounds).
namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn: a renderer keeps what is set on it. Reading material (or materials) gives this
    /// renderer its own copy of the material it was given the first time.
    /// </summary>
    public class Renderer : Component
    {
        private bool shown = true;
        private Material shared;
        private bool own;

        /// <summary>
        /// Whether it is drawn (a disabled renderer is not visible).
        /// </summary>
        public bool enabled
        {
            get { return shown; }
            set { shown = value; }
        }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        /// <summary>
        /// The world-space box around what the renderer draws; a plain renderer is a point at its
        /// position.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>
        /// A material this renderer starts with when none was set (the sprite renderer's default).
        /// </summary>
        internal virtual Material EngineDefaultMaterial()
        {
            return null;
        }

        /// <summary>
        /// This renderer's own material: the shared one is copied the first time it is read.
        /// </summary>
        public Material material
        {
            get
            {
                if (shared == null)
                {
                    shared = EngineDefaultMaterial();
                    own = false;
                }
                if (shared == null)
                {
                    shared = new Material((Shader)null);
                    own = true;
                }
                if (!own)
                {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    shared = copy;
                    own = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = false;
            }
        }

        /// <summary>The renderer's own material in an array; empty when it has none and no default.</summary>
        public Material[] materials
        {
            get { return shared == null && EngineDefaultMaterial() == null ? new Material[0] : new[] { material }; }
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            // The clone shares the material it was copied with until it reads its own.
            own = false;
        }

        /// <summary>
        /// The world-space box around a local-space box, through the transform.
        /// </summary>
        internal Bounds EngineWorldBounds(Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Transform t = transform;
            Vector3 first = t.TransformPoint(min);
            var result = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }
    }
}
