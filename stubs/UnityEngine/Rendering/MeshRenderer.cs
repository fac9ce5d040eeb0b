// Stand-in for UnityEngine.MeshRenderer: draws the mesh of the MeshFilter beside it.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override bool GetWorldBounds(out Bounds bounds)
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.mesh : null;
            bounds = mesh != null ? ToWorld(mesh.bounds) : default(Bounds);
            return mesh != null;
        }
    }
}
