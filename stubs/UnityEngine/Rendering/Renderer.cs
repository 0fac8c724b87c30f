// Stand-in for the Unity engine: the renderer base (enabled, sorting, materials, bounds, visibility).
namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn: a renderer keeps what is set on it. Reading material (or materials) gives this
    /// renderer its own copy of the shared material the first time, as Unity does; sharedMaterial does
    /// not copy.
    /// </summary>
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private bool[] m_OwnMaterial = new bool[0];
        internal bool engineVisible = true;

        /// <summary>
        /// Whether it is drawn (a disabled renderer is not visible).
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Whether a camera sees it: true while it is enabled on an active object, unless the host said
        /// otherwise (EngineHost.SetRendererVisible).
        /// </summary>
        public bool isVisible
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy && engineVisible; }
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

        private void EnsureDefault()
        {
            if (m_Materials.Length == 0)
            {
                Material m = EngineDefaultMaterial();
                if (m != null)
                {
                    m_Materials = new[] { m };
                    m_OwnMaterial = new[] { false };
                }
            }
        }

        public Material sharedMaterial
        {
            get
            {
                EnsureDefault();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set { SetMaterial(value, false); }
        }

        public Material[] sharedMaterials
        {
            get
            {
                EnsureDefault();
                return (Material[])m_Materials.Clone();
            }
            set { SetMaterials(value); }
        }

        /// <summary>
        /// This renderer's own material: the shared one is copied the first time it is read.
        /// </summary>
        public Material material
        {
            get
            {
                EnsureDefault();
                if (m_Materials.Length == 0)
                {
                    SetMaterial(new Material(Shader.Find("Standard")), true);
                }
                return OwnedAt(0);
            }
            set { SetMaterial(value, false); }
        }

        public Material[] materials
        {
            get
            {
                EnsureDefault();
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = OwnedAt(i);
                }
                return result;
            }
            set { SetMaterials(value); }
        }

        private Material OwnedAt(int i)
        {
            if (!m_OwnMaterial[i] && m_Materials[i] != null)
            {
                Material copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
                m_OwnMaterial[i] = true;
            }
            return m_Materials[i];
        }

        private void SetMaterial(Material value, bool owned)
        {
            if (m_Materials.Length <= 1)
            {
                m_Materials = new[] { value };
                m_OwnMaterial = new[] { owned };
            }
            else
            {
                m_Materials = (Material[])m_Materials.Clone();
                m_OwnMaterial = (bool[])m_OwnMaterial.Clone();
                m_Materials[0] = value;
                m_OwnMaterial[0] = owned;
            }
        }

        private void SetMaterials(Material[] value)
        {
            m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            m_OwnMaterial = new bool[m_Materials.Length];
        }

        internal override void EngineCloned()
        {
            base.EngineCloned();
            m_Materials = (Material[])m_Materials.Clone();
            // The clone shares the materials it was copied with until it reads its own.
            m_OwnMaterial = new bool[m_Materials.Length];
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
