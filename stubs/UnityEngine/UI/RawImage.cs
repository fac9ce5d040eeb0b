// Stand-in for UnityEngine.UI.RawImage: a Graphic showing a texture (src only keeps a reference to one).
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
