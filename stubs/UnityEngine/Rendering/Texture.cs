// Stand-in for UnityEngine.Texture: an image's size; it holds no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        int textureWidth, textureHeight;

        internal Texture(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public virtual int width { get { return textureWidth; } }
        public virtual int height { get { return textureHeight; } }
    }
}
