// Joints: the rigger among the respawn ships, with a hinge, a piston and a grappling hook round the command module,
// each driven by module hotkeys (the hook's rope by its own U and J); the hook's rope and the piston's one segment.
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupJoints()
        {
            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            ModuleCore Prefab(string name) => modules.First(m => m.name == name);
            ModuleCore hinge = Prefab("Hinge"), piston = Prefab("Piston"), hook = Prefab("Grappling Hook");
            Keys(hinge, ("RotateLeft", KeyCode.O), ("RotateRight", KeyCode.P));
            Keys(piston, ("Extend", KeyCode.I), ("Retract", KeyCode.M));
            Keys(hook, ("Fire", KeyCode.Y));
            // The rotor sits on the hinge and turns round its centre, and the piston's tip starts a quarter ahead of it, as
            // both are placed again on load. The bases join the ship by their back, the rotor and the tip take what is built
            // on them at their front.
            hinge.GetComponent<Hinge>().BaseAxisOffsetZ = hinge.GetComponent<Hinge>().AxisOffsetZ = piston.GetComponent<Piston>().AxisOffsetZ = 0;
            foreach (ModuleCore m in new[] { hinge, piston, Prefab("Hinge Rotor"), Prefab("Piston Tip") })
                foreach (ModuleJointCreator j in m.GetComponentsInChildren<ModuleJointCreator>(true))
                    if (Mathf.Abs(j.transform.localPosition.z - (m == hinge || m == piston ? -0.5f : 0.5f)) > 0.1f) Object.DestroyImmediate(j.gameObject);
            PistonAnimator animator = piston.GetComponent<Piston>().pistonAnimator;
            animator.Segments = new[] { Child<Transform>(animator, "Segment") };
            animator.SegmentLength = piston.GetComponent<Piston>().MaxLenght;
            // The rope: up to 3 units from the launcher at first, the hook free to turn.
            ConfigurableJoint rope = hook.GetComponent<GrapplingHook>().HookPrefab.configurableJoint;
            rope.xMotion = rope.yMotion = rope.zMotion = ConfigurableJointMotion.Limited;
            rope.linearLimit = new SoftJointLimit { limit = 3 };
            rope.autoConfigureConnectedAnchor = false;

            // The rigger: the shuttle's command module, fuel tank, engine and battery, the hook at the side launching
            // backwards, the hinge and the piston at the other side.
            ShipCore ship = ShipRoot("Rigger");
            ship.AttachAllOnStart = true;
            Place(ship, Prefab("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            ModuleCore tank = Place(ship, Prefab("Fuel Tank"), 0, 0);
            tank.GetComponent<Storage>().ContentID = 11;
            tank.GetComponent<Storage>().ContentVolume = 100;
            Place(ship, Prefab("Engine"), 0, -1, 180).GetComponent<Connector>().AutoAttachTo = tank.gameObject;
            Storage battery = Place(ship, Prefab("Battery"), 0, 2).GetComponent<Storage>();
            battery.ContentID = 18;
            battery.ContentVolume = 100;
            Place(ship, hook, -1, 0, 180);
            Place(ship, hinge, 1, 0, 90);
            Place(ship, piston, 1, 1, 90);
            PlayerRespawner respawner = Get<PlayerRespawner>();
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(ship.gameObject).ToArray();
        }

        // Module hotkeys that act while their key is held, or once per press (Fire).
        static void Keys(ModuleCore module, params (string function, KeyCode key)[] actions)
        {
            module.gameObject.AddComponent<HotkeyController>().Actions = actions.Select(a => new HotkeyController.Action
                { Function = a.function, Name = a.function, Hotkey = new KeyCombination { keyCode = a.key }, Repeating = a.function != "Fire" }).ToArray();
        }
    }
}
