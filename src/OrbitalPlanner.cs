using UnityEngine;

/// <summary>
/// Warp arrival planner: PositionObject is the arrival point; VelocityGizmo is the handle shown
/// GizmoExtendFactor times shorter than the velocity; VelocityObject marks the velocity's real end.
/// </summary>
public class OrbitalPlanner : MonoBehaviour
{
    public Transform PositionObject;
    public Transform VelocityObject;
    public Transform VelocityGizmo;
    public float GizmoExtendFactor = 1;

    void LateUpdate()
    {
        VelocityObject.position = PositionObject.position + (VelocityGizmo.position - PositionObject.position) * GizmoExtendFactor;
    }
}
