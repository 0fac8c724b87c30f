// Stand-in for the Unity engine: the sprite renderer (sprite, tint color, bounds from the sprite).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        private static Material s_DefaultMaterial;

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// The sprite's box through the transform; a point at the position when there is no sprite.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return EngineWorldBounds(sprite.bounds);
            }
        }

        /// <summary>
        /// Sprite renderers share one "Sprites-Default" material until a material is set.
        /// </summary>
        internal override Material EngineDefaultMaterial()
        {
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = new Material((Shader)null);
                s_DefaultMaterial.name = "Sprites-Default";
            }
            return s_DefaultMaterial;
        }

        internal static void EngineReset()
        {
            s_DefaultMaterial = null;
        }
    }
}
