// Stand-in for UnityEngine.Mesh: vertices, triangles, normals and UVs, kept, and the box around the vertices.
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Vector3[] meshNormals = new Vector3[0];
        Vector2[] meshUV = new Vector2[0];
        int[] meshTriangles = new int[0];
        Bounds meshBounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set
            {
                meshVertices = (Vector3[])value.Clone();
                meshBounds = Renderer.Around(meshVertices);
            }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            set
            {
                if (value.Length % 3 != 0) Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                else if (value.Any(i => i < 0 || i >= meshVertices.Length)) Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                else meshTriangles = (int[])value.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { if (Fits(value.Length, "normals")) meshNormals = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])meshUV.Clone(); }
            set { if (Fits(value.Length, "uv")) meshUV = (Vector2[])value.Clone(); }
        }

        public Bounds bounds { get { return meshBounds; } }

        bool Fits(int length, string what)
        {
            if (length == 0 || length == meshVertices.Length) return true;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }
    }
}
