// Stand-in for Unity's uGUI Slider: value clamped to minValue..maxValue; a change of value fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_MinValue, m_MaxValue = 1f, m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();
        protected Slider() { }

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        void Set(float input)
        {
            // Orders the bounds first; Unity clamps to minValue, then maxValue, unordered.
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}
