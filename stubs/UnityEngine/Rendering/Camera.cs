// Stand-in for UnityEngine.Camera: its projection (orthographic or perspective, on the stand-in Screen), rays from screen points, and Camera.main.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        const float near = 0.3f, far = 1000f;
        static readonly List<Camera> all = new List<Camera>();

        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] DepthTextureMode m_DepthTextureMode;

        static Camera() { Host.onReset += all.Clear; }

        public Camera() { all.Add(this); }

        /// <summary>The first active, enabled camera tagged "MainCamera".</summary>
        public static Camera main { get { return Active().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public DepthTextureMode depthTextureMode { get { return m_DepthTextureMode; } set { m_DepthTextureMode = value; } }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform t = transform;
            float x = pos.x / Screen.width * 2f - 1f, y = pos.y / Screen.height * 2f - 1f;
            Vector3 across = t.right * (x * HalfHeight(1f) * aspect) + t.up * (y * HalfHeight(1f));
            if (m_Orthographic) return new Ray(t.position + across + t.forward * near, t.forward);
            Vector3 direction = (across + t.forward).normalized;
            return new Ray(t.position + (across + t.forward) * near, direction);
        }

        // Half the view's height at a distance in front of the camera.
        float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        internal static Camera[] Active()
        {
            all.RemoveAll(c => c.destroyed);
            return all.Where(c => c.owner != null && !c.owner.isAsset && c.isActiveAndEnabled).ToArray();
        }

        /// <summary>Whether the box lies (partly) inside the view between the near and far planes.</summary>
        internal bool Sees(Bounds box)
        {
            Transform t = transform;
            Vector3 origin = t.position, right = t.right, up = t.up, forward = t.forward;
            Vector3[] corners = Renderer.Corners(box);
            float[] depths = corners.Select(c => Vector3.Dot(c - origin, forward)).ToArray();
            if (depths.Max() < near || depths.Min() > far) return false;
            if (!m_Orthographic && depths.Min() < near) return true;
            float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
            for (int i = 0; i < corners.Length; i++)
            {
                float half = HalfHeight(depths[i]);
                float x = Vector3.Dot(corners[i] - origin, right) / (half * aspect), y = Vector3.Dot(corners[i] - origin, up) / half;
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
            return maxX >= -1f && minX <= 1f && maxY >= -1f && minY <= 1f;
        }
    }
}
