// Stand-in for Unity's Ray (UnityEngine): only the members the game's scripts call.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 origin { get; set; }
        // Kept normalized, as in Unity.
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
    }
}
