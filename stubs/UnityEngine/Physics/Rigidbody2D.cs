// Stand-in for UnityEngine.Rigidbody2D: a body moved each fixed step by its velocity and gravity, stopped by static solid colliders
// (contacts between bodies are reported, not solved; bodies never sleep).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [DisallowMultipleComponent]
    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        [NonSerialized] Vector2 force;
        [NonSerialized] float? targetRotation;

        static Rigidbody2D() { PhysicsWorld.Ensure(); }

        /// <summary>The body's angle about z in degrees, that of its transform.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        public void MoveRotation(float angle) { targetRotation = angle; }

        /// <summary>
        /// This body is empty because bodies in this stub never sleep. Unity's WakeUp wakes a
        /// sleeping body so the physics step moves it again.
        /// </summary>
        public void WakeUp() { }

        internal void Step(float dt, IEnumerable<Collider2D> own, IEnumerable<Collider2D> statics)
        {
            if (targetRotation.HasValue)
            {
                rotation = targetRotation.Value;
                targetRotation = null;
            }
            if (isKinematic)
            {
                force = Vector2.zero;
                return;
            }
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)PhysicsWorld.Stop(own, statics, velocity * dt, ref velocity);
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }
}
