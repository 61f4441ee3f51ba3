// Stand-in for Unity's Canvas: render mode, sorting order and scale factor kept as values; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        RenderMode mode = RenderMode.ScreenSpaceOverlay;
        int order;
        float scale = 1f;
        Canvas() { }
        public RenderMode renderMode { get { return mode; } set { mode = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        public float scaleFactor { get { return scale; } set { scale = value; } }
    }
}
