// Stand-in for UnityEngine.Texture2D: a 2D texture of a given size.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }
    }
}
