// Stand-in for UnityEngine.Collider and the 3D shapes the game uses (box, sphere): bounds and ray tests from the transform, no contact solving.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        static Collider() { PhysicsWorld.Ensure(); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// A collider that doesn't override this gets a zero-size box at the transform's position
        /// in this stub, while Unity's bounds enclose the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Distance along a unit ray to the surface; a ray that starts inside does not hit.</summary>
        internal virtual bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                Matrix4x4 m = transform.localToWorldMatrix;
                var corners = from x in new[] { -h.x, h.x } from y in new[] { -h.y, h.y } from z in new[] { -h.z, h.z }
                              select m.MultiplyPoint3x4(center + new Vector3(x, y, z));
                return PhysicsWorld.Enclose(corners, 0f, false, 0f);
            }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Matrix4x4 inv = transform.worldToLocalMatrix;
            Vector3 o = inv.MultiplyPoint3x4(origin) - center, d = inv.MultiplyVector(direction), h = size * 0.5f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-12f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near > far || near < 0f) return false;
            distance = near;
            float s = -Math.Sign(ds[axis]);
            normal = (transform.rotation * (axis == 0 ? new Vector3(s, 0f, 0f) : axis == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s))).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { return radius * PhysicsWorld.MaxScale(transform, false); } }

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); } }

        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), oc = origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, direction), q = oc.sqrMagnitude - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if (q <= 0f || b > 0f || b * b - q < 0f) return false;
            distance = -b - (float)Math.Sqrt(b * b - q);
            normal = (origin + direction * distance - c).normalized;
            return true;
        }
    }
}
