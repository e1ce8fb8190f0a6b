/*
 * Drives one joint icon each frame. It destroys itself when its joint is gone, refreshes the
 * joint's candidate partner, draws a line to that partner, and switches the icon material to match
 * the joint's state.
 */
using UnityEngine;

public class ModuleJointRenderer : MonoBehaviour
{
    public ModuleJoint ConnectedModuleJoint;
    public Renderer Icon;
    public bool Hovered;
    public LineRenderer lindeRenderer;
    int CurrentMaterial;
    int TargetMaterial;
    void Start()
    {
        // Running Update once here sets the line and material before the first frame.
        Update();
    }
    void Update()
    {
        if (ConnectedModuleJoint == null)
        {
            Destroy(gameObject);
            return;
        }
        if (ConnectedModuleJoint.ConnectedTo == null)
        {
            ConnectedModuleJoint.AbleConnectTo = ConnectedModuleJoint.GetNearestJoint();
        }
        if (ConnectedModuleJoint.AbleConnectTo != null)
        {
            lindeRenderer.enabled = true;
            lindeRenderer.SetPosition(0, transform.position);
            lindeRenderer.SetPosition(1, ConnectedModuleJoint.AbleConnectTo.GetWorldPos());
        }
        else
        {
            lindeRenderer.enabled = false;
        }
        // State codes: 0 is free with no candidate, 1 is connected, 2 is connected and hovered,
        // and 3 has a candidate in range. The material is only reassigned when the code changes.
        if (ConnectedModuleJoint.ConnectedTo != null)
        {
            TargetMaterial = 1;
            if (ConnectedModuleJoint.Hovered)
            {
                TargetMaterial = 2;
            }
        }
        else if (ConnectedModuleJoint.AbleConnectTo != null)
        {
            TargetMaterial = 3;
        }
        else
        {
            TargetMaterial = 0;
        }
        if (CurrentMaterial != TargetMaterial)
        {
            CurrentMaterial = TargetMaterial;
            switch (CurrentMaterial)
            {
                case 0:
                    Icon.material = ModuleJointController.Global.MaterialDefault;
                    break;
                case 1:
                    Icon.material = ModuleJointController.Global.MaterialConnected;
                    break;
                case 2:
                    Icon.material = ModuleJointController.Global.MaterialDisconnect;
                    break;
                case 3:
                    Icon.material = ModuleJointController.Global.MaterialConnect;
                    break;
            }
        }
        // Both fields are cleared at the end of every frame, so other code must set them each
        // frame for them to persist. A connected joint draws no line unless AbleConnectTo is set
        // before this Update runs.
        ConnectedModuleJoint.Hovered = false;
        ConnectedModuleJoint.AbleConnectTo = null;
    }
}
