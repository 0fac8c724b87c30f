// Stand-in for the Unity engine: a sprite (a rectangle of a texture with a pivot and a pixels-per-unit scale).
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_NormalizedPivot;
        private float m_PixelsPerUnit;

        /// <summary>
        /// A blank sprite over the whole of a blank 100 x 100 texture, pivot in the center, 100 pixels per
        /// unit, so one unit square (what Resources.Load makes for a missing sprite).
        /// </summary>
        private Sprite() : this(new Texture2D(), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_NormalizedPivot = pivot;
            m_PixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>
        /// pivot is relative to the rect (0,0 bottom left, 1,1 top right).
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                throw new ArgumentException("Sprite.Create: the rect " + rect + " is outside the "
                    + texture.width + " x " + texture.height + " texture");
            }
            if (!(pixelsPerUnit > 0f))
            {
                throw new ArgumentException("Sprite.Create: pixelsPerUnit must be positive");
            }
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        /// <summary>
        /// The sprite's rectangle in the texture, in pixels.
        /// </summary>
        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>
        /// The pivot in pixels from the rect's bottom left corner.
        /// </summary>
        public Vector2 pivot
        {
            get { return new Vector2(m_NormalizedPivot.x * m_Rect.width, m_NormalizedPivot.y * m_Rect.height); }
        }

        public float pixelsPerUnit
        {
            get { return m_PixelsPerUnit; }
        }

        /// <summary>
        /// The sprite's extent in its own space (units, the pivot at the origin); flat in z.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                float w = m_Rect.width / m_PixelsPerUnit;
                float h = m_Rect.height / m_PixelsPerUnit;
                var center = new Vector3((0.5f - m_NormalizedPivot.x) * w, (0.5f - m_NormalizedPivot.y) * h, 0f);
                return new Bounds(center, new Vector3(w, h, 0f));
            }
        }
    }
}
