// Stand-in for the Unity engine: 2D rectangles (Rect).

namespace UnityEngine
{
    /// <summary>An axis-aligned rectangle given by its minimum corner (x, y), width and height.</summary>
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }

        public float y { get; set; }

        public float width { get; set; }

        public float height { get; set; }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
        }

        public float xMin
        {
            get { return x; }
        }

        public float yMin
        {
            get { return y; }
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMax
        {
            get { return y + height; }
        }

        /// <summary>Whether the point lies inside: min edges included, max edges excluded.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < xMax && point.y >= y && point.y < yMax;
        }

        /// <summary>Whether the point's x and y lie inside; z is ignored.</summary>
        public bool Contains(Vector3 point)
        {
            return Contains((Vector2)point);
        }
    }
}
