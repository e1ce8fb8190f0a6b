/*
 * Lets the player give waypoint orders to a selected core that they own, through the singleton
 * Global set in Awake. Each frame, while ControlActive is set, a right-click that is not over the
 * GUI and not on the selected unit itself adds a waypoint at the cursor. Without shift, the click
 * replaces the existing waypoints. When RelativeTo is set, the new waypoint also records its
 * position in RelativeTo's local space, and a line is drawn from that body's center of mass to the
 * cursor.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
    public static AIController Global;

    public bool ControlActive = false;
    public CoreAI SelectedCoreAI;

    public Transform RelativeTo = null;

    public LineRenderer WaypointsLineRendeerPrefab;
    public LineRenderer lineRenderer;

    public GameObject WaypointObjectPrefab;

    public AITargetFinder AITargetFinderPrefab;

    void Awake()
    {
        Global = this;
    }

    public void SetControlActive(bool NewState)
    {
        ControlActive = NewState;
    }

    void Update()
    {
        // Both are reset every frame, so the line stays hidden and no core is selected unless the
        // checks below succeed again.
        lineRenderer.enabled = false;
        SelectedCoreAI = null;
        if (ControlActive == false) return;

        if(SelectionManager.SelectedModuleCore != null)
        if (SelectionManager.SelectedModuleCore.isMine == true)
        {
            // Searches the whole root hierarchy of the selected core, not just its own object.
            SelectedCoreAI = SelectionManager.SelectedModuleCore.transform.root.GetComponentInChildren<CoreAI>();
        }

        if (SelectedCoreAI != null)
        if (GuiRaycaster.CursorOnGUI == false)
        if (SelectedCoreAI.transform.root != GameUtility.GetRootOf(SelectionManager.HoverOn))
        {
            if (RelativeTo != null)
            {
                // Taken before the click handling, so the waypoint can later be placed again
                // relative to RelativeTo if it moves.
                Vector3 RelativePos = RelativeTo.InverseTransformPoint(SelectionManager.CursorPos);

                if (UserInputs.Global.RightMouseButtonClick == true)
                {
                    if (UserInputs.GetShifts() == false)
                    {
                        SelectedCoreAI.waypointsSystem.ClearWaypoints();
                    }

                    WaypointObject NewWaypoint = SelectedCoreAI.waypointsSystem.CreateWaypoint(SelectionManager.CursorPos,
                        SelectionManager.CursorPos + SelectedCoreAI.transform.forward);
                    NewWaypoint.RelativeTo = RelativeTo;
                    NewWaypoint.RelativePos = RelativePos;
                }

                lineRenderer.enabled = true;

                // Requires a Rigidbody on RelativeTo.
                lineRenderer.SetPosition(0, RelativeTo.GetComponent<Rigidbody>().worldCenterOfMass);
                lineRenderer.SetPosition(1, SelectionManager.CursorPos);

                // Once the cursor is more than 30 units away, the anchor is dropped and later
                // frames use the plain branch below.
                if (Vector3.Distance(RelativeTo.position, SelectionManager.CursorPos) > 30)
                {
                    RelativeTo = null;
                }
            }
            else
            {
                if (UserInputs.Global.RightMouseButtonClick == true)
                {
                    if (UserInputs.GetShifts() == false)
                    {
                        SelectedCoreAI.waypointsSystem.ClearWaypoints();
                    }

                    SelectedCoreAI.waypointsSystem.CreateWaypoint(SelectionManager.CursorPos, 
                        SelectionManager.CursorPos + SelectedCoreAI.transform.forward);
                }
            }
        }
    }
}
