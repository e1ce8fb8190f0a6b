/*
 * Finds groups of ship modules that no longer connect to one another and detaches them.
 * StartCheckFor puts the ship's modules, minus weapons, drones and modules marked for deletion,
 * into shared static lists. StartCheckSequence then flood-fills through Neighbors from the first
 * remaining module. When the reached group is not everything left, it detaches that group and
 * recurses on the rest. Two helpers convert module lists to object ID arrays and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class JointIntegrityChecker : MonoBehaviour
{
    public static bool DebugMode = false;

    /// <summary>
    /// Modules not yet reached by any flood fill. The list shrinks as modules are processed and
    /// persists across recursive passes.
    /// </summary>
    static List<ModuleCore> ObjectParams;
    /// <summary>
    /// The group reached by the current pass.
    /// </summary>
    static List<ModuleCore> PartialObjects;
    /// <summary>
    /// Queue of reached modules whose neighbors are still to be visited; index 0 is the head.
    /// </summary>
    static List<ModuleCore> ListForCheck;
    /// <summary>
    /// Count of modules not yet assigned to a group, reduced after each pass.
    /// </summary>
    static int TotalParts;
    
    public static void StartCheckFor (GameObject Obj)
    {
        ModuleCore[] Modules = Obj.transform.root.GetComponent<ShipCore>().ConsistOfModules;

        ObjectParams = new List<ModuleCore>();
        foreach (ModuleCore item in Modules)
        {
            if (item.IsWeapon == false && item.IsDrone == false && item.GoingToBeDeleted == false)
            {
                ObjectParams.Add(item);
            }
        }
        TotalParts = ObjectParams.Count;

        // A ship with no structural modules has nothing to check.
        if (ObjectParams.Count == 0)
        {
            return;
        }

        StartCheckSequence();
    }
    static void StartCheckSequence ()
    {
        PartialObjects = new List<ModuleCore>();
        ListForCheck = new List<ModuleCore>();
        ListForCheck.Add(ObjectParams[0]);
        
        while (ListForCheck.Count > 0)
        {
            foreach (ModuleCore item in ListForCheck[0].Neighbors)
            {
                // ObjectParams membership skips excluded modules and already processed ones,
                // because processed modules are removed from it below. The ListForCheck test stops
                // a module from being queued twice.
                if (ObjectParams.IndexOf(item) != -1)
                {
                    if (ListForCheck.IndexOf(item) == -1)
                    {
                        ListForCheck.Add(item);
                    }
                }
            }
            PartialObjects.Add(ListForCheck[0]);
            ObjectParams.Remove(ListForCheck[0]);
            ListForCheck.RemoveAt(0);
        }

        if (DebugMode) Debug.Log("Total parts: " + TotalParts);
        if (DebugMode) Debug.Log("Partial parts: " + PartialObjects.Count);

        // For example, 10 modules split 6/4 with the first module among the 6. The first pass
        // reaches 6 and leaves 4, so those 6 are detached and the check recurses. The next pass
        // reaches all 4 and leaves 0, so the last group found stays attached.
        TotalParts = TotalParts - PartialObjects.Count;
        if (TotalParts == 0)
        {
            if (DebugMode) Debug.Log("Nothing changed, don't continue iterations");
            return;
        }
        else
        {
            if (DebugMode) Debug.Log("Part detected, detach and continue iterations");
            EditorSystem.Global.DetachModules(PartialObjects);
            // Each detached group adds one level of recursion.
            StartCheckSequence();
        }
    }

    /// <summary>
    /// IDs come out in the same order as the input modules.
    /// </summary>
    public static int[] ConvertModulesToIdArray (List<ModuleCore> ModulesArray)
    {
        int[] IdArray = new int[ModulesArray.Count];

        for (int i = 0; i < ModulesArray.Count; i++)
        {
            IdArray[i] = ModulesArray[i].GetObjectID();
        }

        return IdArray;
    }
    /// <summary>
    /// Each slot gets the last module whose ID matches, and an unmatched ID leaves null. A null
    /// entry in ConsistOfModules logs one warning per ID searched.
    /// </summary>
    public static ModuleCore[] ConvertIdArrayToModules (int[] IdArray, ShipCore SearchOnShip)
    {
        if (SearchOnShip == null)
        {
            DebugCore.DebugLogErrorCantBeNull();
            return null;
        }

        ModuleCore[] Modules = new ModuleCore[IdArray.Length];

        for (int i = 0; i < IdArray.Length; i++)
        {
            foreach (ModuleCore item in SearchOnShip.ConsistOfModules)
            {
                if (item != null)
                {
                    if (item.GetObjectID() == IdArray[i])
                    {
                        Modules[i] = item;
                    }
                }
                else
                {
                    Debug.LogWarning("There is a null value in ShipCore.ConsistOfModules");
                }
            }
        }

        return Modules;
    }
}
