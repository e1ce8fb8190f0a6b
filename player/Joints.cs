// Joints: the rigger among the respawn ships, with a hinge, a piston and a grappling hook round the command module,
// each driven by module hotkeys (the hook's rope by its own U and J); the hook's rope and the piston's one segment.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupJoints()
        {
            ModuleCore hinge = Named("Hinge"), piston = Named("Piston"), hook = Named("Grappling Hook");
            // Hinge and piston act while their key is held, the hook once a press.
            Hotkeys(hinge, Act("RotateLeft", "RotateLeft", KeyCode.O, repeating: true), Act("RotateRight", "RotateRight", KeyCode.P, repeating: true));
            Hotkeys(piston, Act("Extend", "Extend", KeyCode.I, repeating: true), Act("Retract", "Retract", KeyCode.M, repeating: true));
            Hotkeys(hook, Act("Fire", "Fire", KeyCode.Y));
            // The rotor sits on the hinge and turns round its centre, and the piston's tip starts a quarter ahead of it, as
            // both are placed again on load. The bases join the ship by their back, the rotor and the tip take what is built
            // on them at their front.
            hinge.GetComponent<Hinge>().BaseAxisOffsetZ = hinge.GetComponent<Hinge>().AxisOffsetZ = piston.GetComponent<Piston>().AxisOffsetZ = 0;
            foreach (ModuleCore m in new[] { hinge, piston, Named("Hinge Rotor"), Named("Piston Tip") })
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
            Place(ship, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            ModuleCore tank = Place(ship, Named("Fuel Tank"), 0, 0);
            Filled(tank, 11, 100);
            Place(ship, Named("Engine"), 0, -1, 180).GetComponent<Connector>().AutoAttachTo = tank.gameObject;
            Filled(Place(ship, Named("Battery"), 0, 2), 18, 100);
            Place(ship, hook, -1, 0, 180);
            Place(ship, hinge, 1, 0, 90);
            Place(ship, piston, 1, 1, 90);
            OfferOnRespawn(ship);
        }
    }
}
