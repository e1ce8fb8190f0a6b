/*
 * Links a panel to one component of the selected unit and shows its Root only while that link
 * exists. ConnectToSelected finds the component, and UpdateGameObjectActiveState then sets
 * visibility from ConnectedTo.
 */
using UnityEngine;
using System;

public class ControlPanel : MonoBehaviour
{
    public object ConnectedTo;
    public GameObject Root;
    public bool ForAnyFaction = false;
    public bool SelectionIsMine = false;

    /// <summary>
    /// ConnectedTo is set only if the selection has a ModuleCore, that core is built or the request
    /// is for ModuleCore or HitPoints, and the unit is ours or ForAnyFaction is set. With no
    /// selection, both fields are cleared but Root is left as it was.
    /// </summary>
    public void ConnectToSelected(Type RequiredType)
    {
        ConnectedTo = null;
        SelectionIsMine = false;

        if (SelectionManager.Selected != null)
        {
            var ModuleCoreComponent = SelectionManager.Selected.GetComponentInChildren<ModuleCore>();

            if (ModuleCoreComponent != null)
            {
                //check if were not interested in an uninitialized module core, and skip all if that condition is true
                if (RequiredType != typeof(ModuleCore) && RequiredType != typeof(HitPoints) && ModuleCoreComponent.Built == false )
                {
                    UpdateGameObjectActiveState();
                    return;
                }

                //update if were seeing our own unit
                SelectionIsMine = ModuleCoreComponent.Faction == GameManager.Global.MyFactionID;

                if (SelectionIsMine)
                    ConnectedTo = SelectionManager.Selected.GetComponentInChildren(RequiredType);
                else if (ForAnyFaction)
                    ConnectedTo = SelectionManager.Selected.GetComponentInChildren(RequiredType);
            }

            UpdateGameObjectActiveState();
        }
    }
        
    void UpdateGameObjectActiveState()
    {
        if (ConnectedTo == null)
        {
            Root.SetActive(false);
            return;
        }

        Root.SetActive(true);
    }
}
