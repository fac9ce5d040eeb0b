// Stand-in for UnityEngine.UI.AspectRatioFitter: the width-to-height ratio it is given (with no fit mode it resizes nothing).
namespace UnityEngine.UI
{
    public class AspectRatioFitter : MonoBehaviour
    {
        [SerializeField] float m_AspectRatio = 1f;
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }
}
