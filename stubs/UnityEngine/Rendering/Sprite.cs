// Stand-in for the Unity engine: a sprite (a rectangle of a texture with a pivot and a pixels-per-unit scale).

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private readonly Texture2D source;
        private readonly Rect area;
        private readonly Vector2 relativePivot;
        private readonly float unitPixels;

        /// <summary>
        /// A blank sprite over the whole of a blank 100 x 100 texture, pivot in the center, 100 pixels per
        /// unit, so one unit square (what Resources.Load makes for a missing sprite).
        /// </summary>
        private Sprite() : this(new Texture2D(), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f))
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            source = texture;
            area = rect;
            relativePivot = pivot;
            unitPixels = 100f;
        }

        /// <summary>
        /// pivot is relative to the rect (0,0 bottom left, 1,1 top right); 100 pixels make a unit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect, pivot);
        }

        public Texture2D texture
        {
            get { return source; }
        }

        /// <summary>
        /// The sprite's rectangle in the texture, in pixels.
        /// </summary>
        public Rect rect
        {
            get { return area; }
        }

        public float pixelsPerUnit
        {
            get { return unitPixels; }
        }

        /// <summary>
        /// The sprite's extent in its own space (units, the pivot at the origin); flat in z.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                float w = area.width / unitPixels;
                float h = area.height / unitPixels;
                var center = new Vector3((0.5f - relativePivot.x) * w, (0.5f - relativePivot.y) * h, 0f);
                return new Bounds(center, new Vector3(w, h, 0f));
            }
        }
    }
}
