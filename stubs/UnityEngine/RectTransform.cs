// Stand-in for Unity's RectTransform: centred anchors and pivot, sizeDelta, anchoredPosition(3D) (kept in step with
// localPosition), offsetMax and rect, by Unity's formulas. No layout pass: a parent's size change does not move its children.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        RectTransform() { }

        static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        static Vector2 OneMinus(Vector2 a) { return new Vector2(1f - a.x, 1f - a.y); }

        // Where anchoredPosition is measured from, in the parent's local space: the anchor point chosen by the pivot.
        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect r = p.rect;
            Vector2 t = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return new Vector2(r.x + r.width * t.x, r.y + r.height * t.y);
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchoredPosition
        {
            get { Vector3 l = localPosition; return new Vector2(l.x, l.y) - AnchorReference(); }
            set { Vector2 p = AnchorReference() + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { Vector2 p = AnchorReference() + new Vector2(value.x, value.y); localPosition = new Vector3(p.x, p.y, value.z); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(m_SizeDelta, OneMinus(m_Pivot)); }
            set
            {
                Vector2 d = value - offsetMax;
                Vector2 a = anchoredPosition;
                m_SizeDelta += d;
                anchoredPosition = a + Mul(d, m_Pivot);
            }
        }
        // The parent's size times the anchors' spread plus sizeDelta; a root (or a child of a plain Transform) is sizeDelta big.
        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 size = m_SizeDelta;
                if (p != null) { Rect r = p.rect; size += Mul(new Vector2(r.width, r.height), m_AnchorMax - m_AnchorMin); }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
