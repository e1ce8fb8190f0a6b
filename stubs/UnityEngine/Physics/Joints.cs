// Stand-in for the Unity engine (UnityEngine): joints, without a solver. A FixedJoint holds its two bodies at the pose
// they had to each other when connected (a kinematic one leads); a ConfigurableJoint sets its own body after each step
// within its motions, limits and velocity drives, relative to the connected body (or the world).
using System;
namespace UnityEngine
{
    public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }
    public enum RotationDriveMode { XYAndZ = 0, Slerp = 1 }

    [Serializable]
    public struct JointDrive { public float positionSpring, positionDamper, maximumForce; }
    [Serializable]
    public struct SoftJointLimit { public float limit, bounciness, contactDistance; }
    [Serializable]
    public struct SoftJointLimitSpring { public float spring, damper; }
    [Serializable]
    public struct JointLimits { public float min, max, bounciness, bounceMinVelocity, contactDistance; }
    [Serializable]
    public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
    [Serializable]
    public struct JointSpring { public float spring, damper, targetPosition; }

    public class Joint : Component
    {
        Rigidbody m_ConnectedBody;
        Vector3 m_Anchor;
        internal Quaternion m_RestRotation = Quaternion.identity;
        internal bool m_Rest;
        // As in Unity: connecting takes the bodies' pose as the joint's rest pose, and the connected anchor follows the
        // anchor while autoConfigureConnectedAnchor is on.
        public Rigidbody connectedBody { get => m_ConnectedBody; set { m_ConnectedBody = value; Configure(true); } }
        public Vector3 anchor { get => m_Anchor; set { m_Anchor = value; Configure(false); } }
        public Vector3 connectedAnchor, axis = Vector3.right;
        internal void Configure(bool rest)
        {
            Transform b = m_ConnectedBody != null ? m_ConnectedBody.transform : null;
            if (rest || !m_Rest) { m_RestRotation = b != null ? Quaternion.Inverse(b.rotation) * transform.rotation : transform.rotation; m_Rest = true; }
            if (!autoConfigureConnectedAnchor) return;
            Vector3 p = transform.TransformPoint(m_Anchor);
            connectedAnchor = b != null ? b.InverseTransformPoint(p) : p;
        }
        public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
        public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity, massScale = 1f, connectedMassScale = 1f;
        public Vector3 currentForce => Vector3.zero;
        public Vector3 currentTorque => Vector3.zero;
    }

    public class FixedJoint : Joint
    {
        Rigidbody held;
        Vector3 relPos;
        Quaternion relRot;

        // After each physics step: the two bodies share one velocity (by mass), the connected one keeps its place.
        internal void Hold()
        {
            Rigidbody a = GetComponent<Rigidbody>(), b = connectedBody;
            if (a == null || b == null || a == b) { held = null; return; }
            Quaternion inv = Quaternion.Inverse(a.rotation);
            if (held != b) { held = b; relPos = inv * (b.position - a.position); relRot = inv * b.rotation; return; }
            if (b.isKinematic)
            {
                a.velocity = b.velocity;
                a.rotation = b.rotation * Quaternion.Inverse(relRot);
                a.position = b.position - a.rotation * relPos;
                return;
            }
            a.velocity = b.velocity = (a.velocity * a.mass + b.velocity * b.mass) / (a.mass + b.mass);
            b.angularVelocity = a.angularVelocity;
            b.rotation = a.rotation * relRot;
            b.position = a.position + a.rotation * relPos;
        }
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis = Vector3.up;
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free,
            angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
        public SoftJointLimitSpring linearLimitSpring, angularXLimitSpring, angularYZLimitSpring;
        public JointDrive xDrive, yDrive, zDrive, angularXDrive, angularYZDrive, slerpDrive;
        public RotationDriveMode rotationDriveMode;
        public Vector3 targetPosition, targetVelocity, targetAngularVelocity;
        public Quaternion targetRotation = Quaternion.identity;
        public bool configuredInWorldSpace, swapBodies;

        Vector3 m_LastAngles, m_LastOffset;
        Rigidbody m_LastBody;
        bool m_Held;

        // After each physics step (default axes: the joint's frame is the body's own at rest). Locked axes keep the rest
        // pose, limited ones stay within their limits (the limited linear axes together as a radius), a drive with a damper
        // moves its axis at the target velocity (linear ones the opposite way, as Unity's do); the rest moves freely.
        internal void Hold(float dt)
        {
            Rigidbody a = GetComponent<Rigidbody>(), b = connectedBody;
            if (a == null || a == b || a.isKinematic) return;
            if (!m_Rest) Configure(true);
            float step = m_Held && m_LastBody == b ? dt : 0f;
            Quaternion f = (b != null ? b.rotation : Quaternion.identity) * m_RestRotation, fi = Quaternion.Inverse(f);
            Vector3 bw = b != null ? b.angularVelocity : Vector3.zero;
            if (angularXMotion != ConfigurableJointMotion.Free || angularYMotion != ConfigurableJointMotion.Free || angularZMotion != ConfigurableJointMotion.Free)
            {
                Vector3 e = (fi * a.rotation).eulerAngles, w = fi * (a.angularVelocity - bw);
                for (int i = 0; i < 3; i++) e[i] = Mathf.DeltaAngle(0f, e[i]);
                float y = angularYLimit.limit, z = angularZLimit.limit;
                float s = step * Mathf.Rad2Deg;
                e.x = Axis(e.x, m_LastAngles.x, s, ref w.x, angularXMotion, lowAngularXLimit.limit, highAngularXLimit.limit, angularXDrive, targetAngularVelocity.x);
                e.y = Axis(e.y, m_LastAngles.y, s, ref w.y, angularYMotion, -y, y, angularYZDrive, targetAngularVelocity.y);
                e.z = Axis(e.z, m_LastAngles.z, s, ref w.z, angularZMotion, -z, z, angularYZDrive, targetAngularVelocity.z);
                m_LastAngles = e;
                a.rotation = f * Quaternion.Euler(e);
                a.angularVelocity = bw + f * w;
            }
            Vector3 pa = transform.TransformPoint(anchor), pb = b != null ? b.transform.TransformPoint(connectedAnchor) : connectedAnchor;
            Vector3 va = a.GetPointVelocity(pa), vb = b != null ? b.GetPointVelocity(pb) : Vector3.zero;
            Vector3 d = fi * (pa - pb), v = fi * (va - vb), lim = Vector3.zero;
            ConfigurableJointMotion[] m = { xMotion, yMotion, zMotion };
            JointDrive[] drive = { xDrive, yDrive, zDrive };
            for (int i = 0; i < 3; i++)
            {
                float vi = v[i];
                d[i] = Axis(d[i], m_LastOffset[i], step, ref vi, m[i], float.MinValue, float.MaxValue, drive[i], -targetVelocity[i]);
                v[i] = vi;
                if (m[i] == ConfigurableJointMotion.Limited) lim[i] = d[i];
            }
            float r = Mathf.Max(0f, linearLimit.limit);
            if (lim.magnitude > r)
            {
                Vector3 n = lim.normalized;
                d -= n * (lim.magnitude - r);
                v -= n * Mathf.Max(0f, Vector3.Dot(v, n));
            }
            a.position += pb + f * d - pa;
            a.velocity += vb + f * v - va;
            m_LastOffset = d;
            m_LastBody = b;
            m_Held = true;
        }

        // A driven axis goes on from where it was (step: the time since, 0 at first), as a stiff drive keeps it.
        static float Axis(float x, float last, float step, ref float v, ConfigurableJointMotion motion, float low, float high, JointDrive drive, float target)
        {
            if (motion == ConfigurableJointMotion.Locked) { v = 0f; return 0f; }
            if (drive.positionDamper > 0f) { v = target; if (step > 0f) x = last + v * step; }
            if (motion != ConfigurableJointMotion.Limited || x > low && x < high) return x;
            if (x <= low && v < 0f || x >= high && v > 0f) v = 0f;
            return Mathf.Clamp(x, low, high);
        }
    }
}
