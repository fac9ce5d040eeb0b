// Stand-in for UnityEngine.Sprite: a rectangle of a texture, its pivot and its pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Rect spriteRect;
        Vector2 pivotPixels;
        float unitPixels;

        Sprite() { }

        public Rect rect { get { return spriteRect; } }
        public float pixelsPerUnit { get { return unitPixels; } }

        /// <summary>pivot is given from 0 to 1 across the rectangle, as Unity's; also the host's way to make a sprite.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                spriteRect = rect,
                pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                unitPixels = pixelsPerUnit
            };
        }

        internal Bounds localBounds
        {
            get
            {
                Vector3 size = new Vector3(spriteRect.width / unitPixels, spriteRect.height / unitPixels, 0f);
                return new Bounds(size * 0.5f - (Vector3)(pivotPixels / unitPixels), size);
            }
        }
    }
}
