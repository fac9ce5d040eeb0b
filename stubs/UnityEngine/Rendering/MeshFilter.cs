// Stand-in for UnityEngine.MeshFilter: the mesh a MeshRenderer beside it draws.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
