// Stand-in for Unity's uGUI Toggle: isOn, and onValueChanged fired when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, changing isOn updates no toggle group or checkmark graphic.
    /// </summary>
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        ToggleEvent m_OnValueChanged = new ToggleEvent();
        protected Toggle() { }

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(m_IsOn); }
        }
        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    }
}
