// Stand-in for the OpenVR (SteamVR) bindings (namespace Valve.VR): two types used as field types only.
namespace Valve.VR
{
    public enum EVRTrackedCameraFrameType { Distorted = 0, Undistorted = 1, MaximumUndistorted = 2, MAX_CAMERA_FRAME_TYPES = 3 }

    public struct TrackedDevicePose_t { }
}
