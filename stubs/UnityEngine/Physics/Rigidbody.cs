// Stand-in for the Unity engine (UnityEngine): Rigidbody, integrated by Physics.HostStep with explicit Euler steps
// and drag; no contact solver.
using System;
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f, sleepThreshold = 0.005f;
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Step never reads detectCollisions, interpolation, collisionDetectionMode or
        /// solverIterations; they are only stored, whereas Unity's engine uses them for collision,
        /// smoothing and solving.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public int solverIterations = 6;

        Vector3 m_CenterOfMass, m_InertiaTensor, m_Force, m_Accel, m_Torque, m_AngAccel, m_MovePosition;
        Quaternion m_InertiaTensorRotation = Quaternion.identity, m_MoveRotation;
        bool m_ComSet, m_TensorSet, m_HasMovePosition, m_HasMoveRotation, m_Sleeping;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Until set, the centre of mass is the transform origin here, whereas Unity derives it
        /// from the attached colliders.
        /// </summary>
        public Vector3 centerOfMass { get => m_ComSet ? m_CenterOfMass : Vector3.zero; set { m_CenterOfMass = value; m_ComSet = true; } }
        public Vector3 worldCenterOfMass => position + rotation * centerOfMass;
        // Until set, a solid unit cube of this mass.
        public Vector3 inertiaTensor { get => m_TensorSet ? m_InertiaTensor : Vector3.one * (mass / 6f); set { m_InertiaTensor = value; m_TensorSet = true; } }
        public Quaternion inertiaTensorRotation { get => m_InertiaTensorRotation; set => m_InertiaTensorRotation = value; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public void ResetCenterOfMass() { m_ComSet = false; }
        public void ResetInertiaTensor() { m_TensorSet = false; m_InertiaTensorRotation = Quaternion.identity; }
        /// <summary>
        /// A body here never falls asleep by itself below sleepThreshold, unlike Unity; the
        /// sleeping flag changes only through Sleep, WakeUp, AddForce and AddTorque.
        /// </summary>
        public void Sleep() { m_Sleeping = true; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() => m_Sleeping;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(rotation * force, mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: angularVelocity += ApplyInverseInertia(torque); break;
                default: angularVelocity += torque; break;
            }
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(rotation * torque, mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        // Pushes away from the explosion, falling off linearly to zero at explosionRadius (radius 0: no falloff).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = worldCenterOfMass - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = d.magnitude, f = explosionForce;
            if (explosionRadius > 0f) { if (dist > explosionRadius) return; f *= 1f - dist / explosionRadius; }
            AddForce((dist > 0f ? d / dist : Vector3.up) * f, mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) => GetPointVelocity(transform.TransformPoint(relativePoint));
        public void MovePosition(Vector3 position) { m_MovePosition = position; m_HasMovePosition = true; }
        public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; }

        // World-space I^-1 * v; infinite or zero principal moments do not turn.
        Vector3 ApplyInverseInertia(Vector3 v)
        {
            Quaternion r = rotation * m_InertiaTensorRotation;
            Vector3 l = Quaternion.Inverse(r) * v, t = inertiaTensor;
            l = new Vector3(Inv(t.x) * l.x, Inv(t.y) * l.y, Inv(t.z) * l.z);
            return r * l;
        }
        static float Inv(float i) => i > 0f && !float.IsInfinity(i) ? 1f / i : 0f;

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, RigidbodyConstraints fx, RigidbodyConstraints fy, RigidbodyConstraints fz)
            => new Vector3((c & fx) != 0 ? 0f : v.x, (c & fy) != 0 ? 0f : v.y, (c & fz) != 0 ? 0f : v.z);

        internal void Step(float dt)
        {
            if (m_HasMovePosition)
            {
                if (isKinematic && dt > 0f) velocity = (m_MovePosition - position) / dt;
                position = m_MovePosition; m_HasMovePosition = false;
            }
            if (m_HasMoveRotation) { rotation = m_MoveRotation; m_HasMoveRotation = false; }
            if (!isKinematic && !m_Sleeping)
            {
                RigidbodyConstraints c = constraints;
                Vector3 a = m_Force / mass + m_Accel + (useGravity ? Physics.gravity : Vector3.zero);
                velocity = (velocity + a * dt) * Mathf.Clamp01(1f - drag * dt);
                velocity = Freeze(velocity, c, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
                Vector3 w = (angularVelocity + (ApplyInverseInertia(m_Torque) + m_AngAccel) * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
                angularVelocity = w = Freeze(w, c, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
                Vector3 com = worldCenterOfMass, p = position + velocity * dt;
                float ang = w.magnitude * dt * Mathf.Rad2Deg;
                if (ang > 0f)
                {
                    Quaternion dq = Quaternion.AngleAxis(ang, w);
                    p = com + velocity * dt + dq * (position - com);
                    rotation = Quaternion.Normalize(dq * rotation);
                }
                if (velocity.sqrMagnitude > 0f || ang > 0f) position = p;
            }
            m_Force = m_Accel = m_Torque = m_AngAccel = Vector3.zero;
        }
    }
}
