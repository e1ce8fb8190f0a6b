// Stand-in for the Unity engine (UnityEngine): joints. They hold their settings and connect nothing (no solver).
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

    public class FixedJoint : Joint { }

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
