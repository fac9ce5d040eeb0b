// Stand-in for UnityEngine.Rigidbody: a body moved each fixed step by its velocity and gravity (no contact response).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [DisallowMultipleComponent]
    public class Rigidbody : Component
    {
        // The engine's default cap on spin, in radians per second.
        const float maxAngularVelocity = 7f;

        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        [NonSerialized] Vector3 force, torque;

        static Rigidbody() { PhysicsWorld.Ensure(); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) this.force += force;
            else if (mode == ForceMode.Acceleration) this.force += force * mass;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }

        // Spin uses the mass in place of an inertia tensor.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) this.torque += torque;
            else if (mode == ForceMode.Acceleration) this.torque += torque * mass;
            else if (mode == ForceMode.Impulse) angularVelocity += torque / mass;
            else angularVelocity += torque;
            angularVelocity = Clamp(angularVelocity);
        }

        /// <summary>A push away from the point (lifted by upwardsModifier), fading to nothing at explosionRadius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = transform.position - explosionPosition;
            float falloff = explosionRadius > 0f ? 1f - away.magnitude / explosionRadius : 1f;
            if (falloff <= 0f) return;
            Vector3 dir = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        static Vector3 Clamp(Vector3 w) { return w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w; }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                force = torque = Vector3.zero;
                return;
            }
            velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
            angularVelocity = Clamp(angularVelocity + torque / mass * dt);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float spin = angularVelocity.magnitude;
            if (spin > 0f) transform.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
