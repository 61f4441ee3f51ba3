// Stand-in for Unity's Canvas: a plain component; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        Canvas() { }
    }
}
