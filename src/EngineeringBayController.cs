/*
 * Each frame, finds the EngineeringBay on the selected object and, if the local player owns it,
 * keeps its radius circle visible. Right-clicks on a hovered module become job RPCs sent to every
 * peer: AddTask when Shift is held, ClearAndAddTask otherwise. Targets must not be asteroids,
 * debris or rockets, must be owned or neutral, and must lie within the bay's Radius from its arm
 * base.
 */
using UnityEngine;

public class EngineeringBayController : MonoBehaviour
{

    public EngineeringBay engineeringBay;

    void Update()
    {
        // Cleared first, so a deselected bay is not acted on.
        engineeringBay = null;
        if (SelectionManager.Selected)
        {
            engineeringBay = SelectionManager.Selected.GetComponentInChildren<EngineeringBay>();
        }
        if (engineeringBay != null)
        {
            if (engineeringBay.moduleCore.isMine)
            {
                // Must be set every frame, because the bay clears this flag after each Update.
                engineeringBay.ShowRadiusCircle = true;

                #region Repair & Deconstruct functions
                // Later checks override earlier ones: a damaged, unfinished module becomes 1, and
                // holding Ctrl turns any valid target into -1.
                int State = -2; //-2:none, 0:repair, 1:construct, -1:deconstruct
                if (SelectionManager.HoverModuleCore != null)
                {
                    if (!SelectionManager.HoverModuleCore.IsAsteroid && !SelectionManager.HoverModuleCore.isDebris && !SelectionManager.HoverModuleCore.isRocket)
                    {
                        if (SelectionManager.HoverModuleCore.isMine || SelectionManager.HoverModuleCore.Faction == ModuleCore.ModuleFaction.Neutral)
                        {
                            //Check Range
                            float Range = Vector3.Distance(engineeringBay.ArmBase.position, SelectionManager.HoverModuleCore.transform.position);
                            // Uses the same ArmBase-to-module distance that EngineeringBay.Update
                            // uses to drop jobs.
                            if (Range <= engineeringBay.Radius)
                            {
                                if (SelectionManager.HoverModuleCore.hitPoints.Factor < 1)
                                {
                                    State = 0;
                                    OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(560) 
                                                                       + " - " + LocalizationCore.GetTextByID(515));
                                }
                                if (SelectionManager.HoverModuleCore.BuildProgress < 1f)
                                {
                                    State = 1;
                                    OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(560) 
                                                                       + " - " + LocalizationCore.GetTextByID(596));
                                }
                                // The Ctrl hint text is set for every valid hovered target, after
                                // any repair or construct text.
                                OnHoverInfoDisplayer.Global.SetText("Ctrl+" + LocalizationCore.GetTextByID(560) 
                                                                   + " - " + LocalizationCore.GetTextByID(595));
                                if (Input.GetKey(KeyCode.LeftControl))
                                {
                                    // Ctrl is the only way a finished, undamaged module gets a
                                    // state other than -2.
                                    State = -1;
                                }

                                // Fires only on the frame the right button goes down.
                                if (State != -2 && Input.GetMouseButtonDown(1))
                                {
                                    int ObjectID = SelectionManager.HoverModuleCore.GetComponent<ObjectID>().ID;
                                    if (UserInputs.GetShifts())
                                    {
                                        engineeringBay.GetComponent<NetworkView>().RPC("AddTask", RPCMode.All, ObjectID, State);
                                    }
                                    else
                                    {
                                        engineeringBay.GetComponent<NetworkView>().RPC("ClearAndAddTask", RPCMode.All, ObjectID, State);
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion
            }
        }
    }

}
