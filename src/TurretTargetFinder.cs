/*
 * Collects candidate targets from modules entering the trigger, filtered by the controller's
 * debris, rocket and auto-fire flags, and TurretController reads Targets when picking an auto
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurretTargetFinder : MonoBehaviour
{
    public Collider collider;

    public List<GameObject> Targets;

    public TurretController turretController;

    void Update()
    {
        // Drops entries whose objects were destroyed.
        for (int i = 0; i < Targets.Count; i++)
            if (Targets[i] == null) Targets.RemoveAt(i);
    }

    void OnTriggerEnter(Collider OtherCollider)
    {
        ModuleCore AffectedCore = OtherCollider.GetComponentInParent<ModuleCore>();

        if (AffectedCore != null)
        {
            // Per condition for each target type
            if (turretController.FireDebris && AffectedCore.isDebris)
                Targets.Add(AffectedCore.gameObject);

            // The checks are independent, so a module that matches several of them, such as an
            // enemy rocket with auto fire on, is added more than once.
            if (turretController.TargetRockets && AffectedCore.GetComponent<Rocket>() != null &&
                AffectedCore.Faction != turretController.moduleCore.Faction)
                    Targets.Add(AffectedCore.gameObject);

            // Checking for auto fire
            if (turretController.AutoFire && !AffectedCore.hitPoints.Invulnerable &&
                 FactionManager.Global.GetRelationBetween(turretController.moduleCore.Faction, AffectedCore.Faction) < 0.0f)
                   Targets.Add(AffectedCore.gameObject);
        }
    }

    public void ResetTargets()
    {
        Targets.Clear();
        // Toggling the collider makes physics report objects already inside the trigger again, so
        // they are re-filtered under the current flags.
        collider.enabled = false;
        collider.enabled = true;
    }
}
