// Stand-in for TextMeshPro's TMPro.TMP_Text: a text Graphic's string (null reads as empty).
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }
}
