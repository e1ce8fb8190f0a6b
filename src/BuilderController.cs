/*
 * Turns a right-click on a damaged or unfinished module into a network task for the selected
 * builder's engineering bay. Each frame it also requests the connection display for the hovered
 * builder and the selected one.
 */
using UnityEngine;

public class BuilderController : MonoBehaviour
{
    public Builder SelectedBuilder;

    // Update is called once per frame
    void Update()
    {
        if (SelectionManager.Selected != null) SelectedBuilder = SelectionManager.Selected.GetComponent<Builder>();
        else SelectedBuilder = null;

        if (SelectedBuilder != null && SelectionManager.HoverOn != null)
        {
            ModuleCore TargetModule = SelectionManager.HoverOn.GetComponent<ModuleCore>();
            if (TargetModule != null)
            {
                int TaksType = -1; // No task

                if (TargetModule.BuildProgress < 1.0f) TaksType = 1; // Build
                // Checked after the build test, so a module that is both unfinished and damaged
                // gets the repair type 0.
                if (TargetModule.GetComponent<HitPoints>().Factor < 1.0f) TaksType = 0; // Repair

                if (TaksType != -1)
                {
                    if (Input.GetMouseButtonDown(1))
                    {
                        int TargetObjectID = TargetModule.GetComponent<ObjectID>().ID;

                        // With shift held the task is appended through AddTask; otherwise
                        // ClearAndAddTask replaces the queue. Both go to every peer via the bay's
                        // NetworkView, which names the module by its ObjectID.
                        if (UserInputs.GetShifts())
                        {
                            SelectedBuilder.ConnectedEngineeringBay.GetComponent<NetworkView>().RPC("AddTask", RPCMode.All, TargetObjectID, TaksType);
                        }
                        else
                        {
                            SelectedBuilder.ConnectedEngineeringBay.GetComponent<NetworkView>().RPC("ClearAndAddTask", RPCMode.All, TargetObjectID, TaksType);
                        }
                    }
                }
            }
        }

        // Builder resets ShowConnection every frame, so these requests have to be repeated each
        // frame.
        if (SelectionManager.HoverOn != null)
        {
            Builder TargetBuilder = SelectionManager.HoverOn.GetComponent<Builder>();
            if (TargetBuilder != null)
            {
                TargetBuilder.ShowConnection = true;
            }
        }

        if (SelectionManager.Selected != null)
        {
            Builder TargetBuilder = SelectionManager.Selected.GetComponent<Builder>();
            if (TargetBuilder != null)
            {
                TargetBuilder.ShowConnection = true;
            }
        }
    }
}
