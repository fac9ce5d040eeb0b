// Stand-in for UnityEngine.Physics2D: queries against the active enabled colliders' bounds on the asked layers; gravity for the bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static Physics2D() { PhysicsWorld.Ensure(); }

        static IEnumerable<Collider2D> On(int layerMask) { return PhysicsWorld.Active<Collider2D>().Where(c => PhysicsWorld.InMask(c, layerMask)); }

        // Unity orders the results of the area, circle and point queries by increasing z.
        static Collider2D[] ByDepth(IEnumerable<Collider2D> found) { return found.OrderBy(c => c.transform.position.z).ToArray(); }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            return OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            float x0 = Math.Min(pointA.x, pointB.x), x1 = Math.Max(pointA.x, pointB.x);
            float y0 = Math.Min(pointA.y, pointB.y), y1 = Math.Max(pointA.y, pointB.y);
            return ByDepth(On(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                return b.min.x <= x1 && b.max.x >= x0 && b.min.y <= y1 && b.max.y >= y0;
            }));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            return ByDepth(On(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float dx = Math.Max(b.min.x - point.x, Math.Max(0f, point.x - b.max.x));
                float dy = Math.Max(b.min.y - point.y, Math.Max(0f, point.y - b.max.y));
                return dx * dx + dy * dy <= radius * radius;
            }));
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            return ByDepth(On(layerMask).Where(c => c.OverlapPoint(point)));
        }

        /// <summary>The nearest hit along the ray; a ray that starts inside a collider hits it at once, facing back.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            var best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d.sqrMagnitude == 0f || distance < 0f) return best;
            foreach (Collider2D c in On(layerMask))
                if (Cast(c.bounds, origin, d, out float t, out Vector2 normal) && t <= distance && (best.collider == null || t < best.distance))
                    best = new RaycastHit2D(c, origin + d * t, normal, t);
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = PhysicsWorld.DefaultRaycastLayers)
        {
            Vector2 d = end - start;
            return Raycast(start, d, d.magnitude, layerMask);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) throw new NullReferenceException("IgnoreCollision needs two colliders.");
            long key = PhysicsWorld.Key(collider1, collider2);
            if (ignore) PhysicsWorld.ignored.Add(key);
            else PhysicsWorld.ignored.Remove(key);
        }

        static bool Cast(Bounds b, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            Vector3 min = b.min, max = b.max;
            t = 0f;
            normal = -d;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { min.x, min.y }, maxs = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-12f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    normal = i == 0 ? new Vector2(-Math.Sign(ds[i]), 0f) : new Vector2(0f, -Math.Sign(ds[i]));
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f) return false;
            t = near;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public float distance { get; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>What a body is told about a contact: the other collider and its body.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
