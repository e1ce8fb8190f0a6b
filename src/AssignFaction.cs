/*
 * On start, passes NewFaction to SetFaction on every ModuleCore on this object or its children.
 */
using UnityEngine;

public class AssignFaction : MonoBehaviour {

    public int NewFaction;

    void Start()
    {
        ModuleCore[] modules = GetComponentsInChildren<ModuleCore>();

        foreach (var module in modules) {
            module.SetFaction(NewFaction);
        }
    }
}
