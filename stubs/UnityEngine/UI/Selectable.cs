// Stand-in for Unity's uGUI Selectable and Button: interactable state, target graphic, and the onClick event, which the
// host's `click` invokes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        protected Selectable() { }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // A Selectable added in the editor gets its own object's Graphic as target; the stand-in falls back to it likewise.
        public Graphic targetGraphic { get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        protected Button() { }
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }
}
