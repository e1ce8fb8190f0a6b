/*
 * Editor hover and click handling for module joints. Each frame it looks at the module under the
 * cursor and picks its rendered joint closest to the mouse on screen, within 80 pixels. It marks
 * that joint and its partner as hovered and sets a hint text. On left click it detaches a
 * connected joint, or attaches a free joint to its nearest joint. Clicks are ignored while a
 * preview object exists.
 */
using UnityEngine;

public class ModuleJointController : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so with several instances the last one to wake is kept.
	/// </summary>
	public static ModuleJointController Global;

	public bool Show;

	public Transform ChildPrefab;

    public ModuleJoint HoveredModuleJoint;

	[Header("Materials")]
	public Material MaterialConnect;
	public Material MaterialConnected;
	public Material MaterialDefault;
	public Material MaterialDisconnect;

    public LayerMask RaycastLayerMask;

	void Awake ()
	{
		Global = this;
	}

    void Update ()
    {
        // Cleared each frame, so a joint stays hovered only while the cursor remains near it.
        HoveredModuleJoint = null;

        if (SelectionManager.HoverModuleCore != null)
        {
            // Starts far above the 80 pixel cutoff, so any joint within range replaces it.
            float ClosestDist = 1000000f;
            int ClosestIndex = -1;
            for (int i = 0; i < SelectionManager.HoverModuleCore.Joints.Count; i++)
            {
                if (SelectionManager.HoverModuleCore.Joints[i].RenderObject != null)
                {
                    Vector3 JointWorldPoint = SelectionManager.HoverModuleCore.Joints[i].GetWorldPos();
                    // Compares in screen space: the main camera projects the joint, and the
                    // Vector2 conversion drops the depth component.
                    float Dist = Vector2.Distance(Input.mousePosition, Camera.main.WorldToScreenPoint(JointWorldPoint));

                    // For example, with joints at 30 and 60 pixels, both pass and the one at 30 is
                    // kept; a joint at 90 pixels is ignored.
                    if (Dist <= 80)
                    {
                        if (Dist < ClosestDist)
                        {
                            ClosestDist = Dist;
                            ClosestIndex = i;
                        }
                    }
                }
            }
            if (ClosestIndex != -1)
            {
                HoveredModuleJoint = SelectionManager.HoverModuleCore.Joints[ClosestIndex];
            }
        }

        // A joint whose ShowRender is false can be found but is never marked or clicked.
        if (HoveredModuleJoint != null && HoveredModuleJoint.ShowRender == true)
        {
            HoveredModuleJoint.Hovered = true;

            if (HoveredModuleJoint.ConnectedTo != null)
            {
                HoveredModuleJoint.ConnectedTo.Hovered = true;
            }

            // A connected joint gets one hint. A free joint gets another hint only when it has a
            // nearest joint; otherwise no text is set this frame.
            if (HoveredModuleJoint.ConnectedTo != null)
            {
                OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(156));
            }
            else
            {
                ModuleJoint Nearest = HoveredModuleJoint.GetNearestJoint();
                if (Nearest != null)
                {
                    OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(157));
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (EditorSystem.Global.PreviewObject == null)
                {
                    if (HoveredModuleJoint.ConnectedTo != null)
                    {
                        HoveredModuleJoint.Detach();
                    }
                    else
                    {
                        // The nearest joint is stored on AbleConnectTo before either attach call
                        // uses it.
                        HoveredModuleJoint.AbleConnectTo = HoveredModuleJoint.GetNearestJoint();
                        if (HoveredModuleJoint.AbleConnectTo != null)
                        {
                            // Joints under the same root use AttachIfNear; joints on different
                            // roots use Attach(false).
                            if (HoveredModuleJoint.transform.root == HoveredModuleJoint.AbleConnectTo.transform.root) // aligning on same object
                            {
                                HoveredModuleJoint.AttachIfNear();
                            }
                            else
                            {
                                HoveredModuleJoint.Attach(false);
                            }
                        }
                    }
                }
            }
        }
    }
}
