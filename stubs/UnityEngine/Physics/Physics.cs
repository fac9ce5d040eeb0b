// Stand-in for UnityEngine.Physics (3D): ray tests against the active enabled colliders on the asked layers; gravity for the bodies.
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static Physics() { PhysicsWorld.Ensure(); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            foreach (Collider c in PhysicsWorld.Active<Collider>())
                if (PhysicsWorld.InMask(c, layerMask) && c.Cast(origin, d, out float t, out Vector3 n) && t <= maxDistance
                    && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit(c, origin + d * t, n, t);
            return hitInfo.collider != null;
        }
    }

    public struct Ray
    {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider collider { get; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>A 3D contact; the game names the type (in a UnityEvent) but no 3D contact is ever reported.</summary>
    public class Collision
    {
    }
}
