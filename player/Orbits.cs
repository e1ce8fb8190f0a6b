// The orbits job's scene values: the polar grid's circle, the warp drive's bubble ring, cooldown and
// arrival effect and its planner's handles, the radar's own view, and a scout ship on the respawn panel: the starter ship's
// command module, fuel tank and engine with a charged battery, a solar panel, a radar and a warp drive.
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupOrbits()
        {
            PolarGrid grid = Get<GameGUI>().PolarGridPrefab;
            grid.CirclePrefab = WorldCircle("PolarCircle").GetComponent<CircleRenderer>();

            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            ModuleCore Named(string name) => modules.First(m => m.name == name);
            WarpDrive warp = Named("Warp Drive").GetComponent<WarpDrive>();
            warp.ChargeTime = 2;
            warp.JumpInterval = 5;
            warp.PowerPerKilometer = 0.02f;
            warp.ArrivalEffectPrefab.AddComponent<Rigidbody>();
            warp.circleRaycaster = Child<CircleRaycaster>(warp, "BubbleRing");
            warp.circleRaycaster.transform.localEulerAngles = new Vector3(90, 0, 0);
            warp.circleRaycaster.Segments = 16;
            warp.circleRaycaster.layerMask = LayerMask.GetMask("Default", "Ship");
            warp.circleRaycaster.gameObject.SetActive(false);
            Named("Radar").GetComponentInChildren<Radar>(true).gameObject.AddComponent<NetworkView>();

            // The warp target's planner: drag handles for the arrival point (moving the whole planner) and for
            // the arrival velocity, clickable on the UI layer, so a click on them keeps the warp drive selected.
            // The camera's view angle that SelectionManager's cursor point assumes (half height 0.5 at depth 1).
            Get<CameraController>().GetComponent<Camera>().fieldOfView = 2 * Mathf.Atan(0.5f) * Mathf.Rad2Deg;
            OrbitalPlanner planner = Get<WarpDriveController>().Handler;
            planner.transform.SetParent(PrefabHolder.transform, false);
            foreach (Transform handle in new[] { planner.PositionObject, planner.VelocityGizmo })
            {
                handle.gameObject.layer = LayerMask.NameToLayer("UI");
                handle.gameObject.AddComponent<SphereCollider>().radius = 10;
                handle.gameObject.AddComponent<DragableObject>().ConnectedObject = handle == planner.PositionObject ? planner.transform : handle;
            }

            ShipCore scout = ShipRoot("Scout");
            scout.AttachAllOnStart = true;
            Place(scout, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            Storage fuel = Place(scout, Named("Fuel Tank"), 0, 0).GetComponent<Storage>();
            fuel.ContentID = 11;
            fuel.ContentVolume = 100;
            Place(scout, Named("Engine"), 0, -1, 180).GetComponent<Connector>().AutoAttachTo = fuel.gameObject;
            Storage battery = Place(scout, Named("Battery"), 1, 0).GetComponent<Storage>();
            battery.ContentID = 18;
            battery.ContentVolume = 100;
            Place(scout, Named("Solar Panel"), -1, 0, 270);
            Place(scout, Named("Radar"), 1, 1);
            Place(scout, warp.GetComponent<ModuleCore>(), -1, 1);
            PlayerRespawner respawner = Get<PlayerRespawner>();
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(scout.gameObject).ToArray();
        }
    }
}
