// Stand-in for Unity's Bounds (UnityEngine): a box by centre and extents, with Contains.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        // Faces included.
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }
}
