/*
 * Collects into Targets the cores of command modules that enter this trigger, are not
 * invulnerable, and belong to a faction whose relation to ours is below zero. Update removes
 * destroyed entries, and ResetTargets rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITargetFinder : MonoBehaviour
{
    public Collider collider;
    public List<ModuleCore> Targets;

    [HideInInspector]
    public CommandModule commandModule;

    void Start()
    {
        commandModule = GetComponentInParent<CommandModule>();
    }

    void Update()
    {
        for (int i = 0; i < Targets.Count; i++)
        {
            // Destroyed Unity objects compare equal to null, and the i-- keeps the shifted next
            // element from being skipped.
            if (Targets[i] == null)
            {
                Targets.RemoveAt(i);
                i--;
            }
        }
    }

    void OnTriggerEnter(Collider OtherCollider)
    {
        CommandModule OtherController = OtherCollider.GetComponent<CommandModule>();
        if (OtherController != null)
        {
            if (OtherController.moduleCore.hitPoints.Invulnerable == false)
            {
                if (FactionManager.Global.GetRelationBetween(commandModule.moduleCore.Faction, OtherController.moduleCore.Faction) < 0f)
                {
                    // Prevents duplicates when the same target re-enters.
                    if(Targets.IndexOf(OtherController.moduleCore) == -1)
                    {
                        Targets.Add(OtherController.moduleCore);
                    }
                }
            }
        }
    }

    public void ResetTargets()
    {
        Targets.Clear();

        // Toggling the collider lets colliders already overlapping raise trigger entry again,
        // refilling the cleared list.
        collider.enabled = false;
        collider.enabled = true;
    }
}
