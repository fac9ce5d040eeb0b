// Stand-in for UnityEngine.Collider2D and the 2D shapes the game uses (box, circle, edge): world bounds from the transform, no contact solving.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        static Collider2D() { PhysicsWorld.Ensure(); }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The world axis-aligned box around the shape, on the plane of the transform.</summary>
        public Bounds bounds { get { return PhysicsWorld.Enclose(LocalPoints().Select(p => transform.TransformPoint(p)), Grow(), true, transform.position.z); } }

        internal virtual Vector3[] LocalPoints() { return new Vector3[] { offset }; }
        internal virtual float Grow() { return 0f; }

        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>True while the last fixed step found the two in contact.</summary>
        public bool IsTouching(Collider2D collider) { return PhysicsWorld.Touching(this, collider); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector3[] LocalPoints()
        {
            Vector2 h = size * 0.5f;
            return new Vector3[]
            {
                new Vector2(offset.x - h.x, offset.y - h.y), new Vector2(offset.x + h.x, offset.y - h.y),
                new Vector2(offset.x - h.x, offset.y + h.y), new Vector2(offset.x + h.x, offset.y + h.y)
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Grow() { return radius * PhysicsWorld.MaxScale(transform, true); }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { if (value != null && value.Length >= 2) m_Points = (Vector2[])value.Clone(); }
        }

        internal override Vector3[] LocalPoints() { return m_Points.Select(p => (Vector3)(p + offset)).ToArray(); }
        internal override float Grow() { return edgeRadius * PhysicsWorld.MaxScale(transform, true); }
    }
}
