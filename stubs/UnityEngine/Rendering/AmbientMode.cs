// Stand-in for UnityEngine.Rendering.AmbientMode: where a scene's ambient light comes from.
namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3 }
}
