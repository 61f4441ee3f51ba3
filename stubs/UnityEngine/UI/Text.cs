// Stand-in for Unity's uGUI Text (and UnityEngine.TextAnchor): keeps the string; renders nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperCenter = 1 }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        protected Text() { }
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public override string ToString() { return name + " (UnityEngine.UI.Text) \"" + m_Text + "\""; }
    }
}
