// Stand-in for Unity's uGUI Text (and UnityEngine.TextAnchor): keeps the string, size and alignment; renders nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;
        TextAnchor m_Alignment = TextAnchor.UpperLeft;
        protected Text() { }
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public override string ToString() { return name + " (UnityEngine.UI.Text) \"" + m_Text + "\""; }
    }
}
