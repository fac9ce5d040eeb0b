// Stand-in for UnityEngine.LineRenderer: its points (world space) and widths, kept.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index >= 0 && index < m_Positions.Length) return m_Positions[index];
            Debug.LogError("LineRenderer.GetPosition index out of bounds!");
            return Vector3.zero;
        }

        internal override bool GetWorldBounds(out Bounds bounds)
        {
            bounds = Around(m_Positions);
            float width = Math.Max(m_StartWidth, m_EndWidth);
            bounds.size += new Vector3(width, width, width);
            return m_Positions.Length > 0;
        }
    }
}
