// Stand-in for Unity's Rect (UnityEngine): position, size, edges and Contains.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float left, float top, float width, float height)
        {
            x = left; y = top; this.width = width; this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        /// <summary>
        /// Unlike Unity's Rect, these edges cannot be set.
        /// </summary>
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        // Minimum edges included, maximum edges excluded.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
