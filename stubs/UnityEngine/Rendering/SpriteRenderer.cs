// Stand-in for UnityEngine.SpriteRenderer: the sprite it shows and its tint; its box is the sprite's rectangle in world units.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override bool GetWorldBounds(out Bounds bounds)
        {
            bounds = m_Sprite != null ? ToWorld(m_Sprite.localBounds) : default(Bounds);
            return m_Sprite != null;
        }
    }
}
