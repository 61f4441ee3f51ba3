// Stand-in for Unity's uGUI Image and RawImage: keep the sprite or texture, colour and fill amount (clamped 0..1 as Unity does).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;
        protected Image() { }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        protected RawImage() { }
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
