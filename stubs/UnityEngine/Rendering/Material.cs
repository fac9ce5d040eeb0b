// Stand-in for UnityEngine.Material: its colour, main texture and texture offsets, kept; Renderer.material copies it per renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Color mainColor = Color.white;
        Texture texture;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        /// <summary>Host: a material of this name.</summary>
        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            mainColor = source.mainColor;
            texture = source.texture;
            offsets = source.offsets;
        }

        public Color color { get { return mainColor; } set { mainColor = value; } }
        public Texture mainTexture { get { return texture; } set { texture = value; } }

        // The table is replaced, never changed, so a copy never sees its source's later offsets.
        public void SetTextureOffset(string name, Vector2 value) { offsets = new Dictionary<string, Vector2>(offsets) { [name] = value }; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }
}
