// Stand-in for the Unity engine (UnityEngine): joints. They hold their settings and connect nothing (no solver),
// but a FixedJoint holds its two bodies at the pose they had to each other when connected (a kinematic one leads).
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
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor, axis = Vector3.right;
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
    }
}
