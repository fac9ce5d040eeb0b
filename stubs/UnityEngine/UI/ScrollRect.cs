// Stand-in for UnityEngine.UI.ScrollRect: the scrolled content and its horizontal place within the view (this object's rect), clamped as the Clamped movement type keeps it.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Vertical = true;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        // 0 shows the content's left edge, 1 its right edge.
        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden, viewMin, contentMin;
                if (!Measure(out hidden, out viewMin, out contentMin)) return 0f;
                if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
                return (viewMin - contentMin) / hidden;
            }
            set
            {
                float hidden, viewMin, contentMin;
                if (!Measure(out hidden, out viewMin, out contentMin)) return;
                float shift = viewMin - Mathf.Clamp01(value) * Mathf.Max(hidden, 0f) - contentMin;
                m_Content.position += new Vector3(shift * ScaleX(transform), 0f, 0f);
            }
        }

        // Widths and left edges in this object's local space.
        bool Measure(out float hidden, out float viewMin, out float contentMin)
        {
            hidden = viewMin = contentMin = 0f;
            var view = transform as RectTransform;
            if (m_Content == null || view == null) return false;
            float width = m_Content.sizeDelta.x * Mathf.Abs(m_Content.lossyScale.x) / ScaleX(view);
            viewMin = -view.sizeDelta.x / 2f;
            contentMin = view.InverseTransformPoint(m_Content.position).x - width / 2f;
            hidden = width - view.sizeDelta.x;
            return true;
        }

        static float ScaleX(Transform t)
        {
            float s = t == null ? 1f : Mathf.Abs(t.lossyScale.x);
            return s == 0f ? 1f : s;
        }
    }
}
