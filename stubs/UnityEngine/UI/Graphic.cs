// Stand-in for Unity's uGUI Graphic and MaskableGraphic: the base of the drawn UI components; keeps a colour, draws nothing.
// As in Unity, a Graphic requires a RectTransform, so adding one to a plain object turns its Transform into a RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }
}
