// Orbits, warp and radar: the polar grid's circle; the warp drive's bubble ring, cooldown, arrival effect,
// function buttons and radius panel; the planner's drag handles for the warp target; the radar's range and
// on/off button; the camera's view angle; and a surveyor ship on the respawn panel: the starter ship's
// command module, fuel tank and engine with a charged battery, a solar panel, a radar and a warp drive.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupOrbits()
        {
            Get<GameGUI>().PolarGridPrefab.CirclePrefab = WorldCircle("PolarCircle").GetComponent<CircleRenderer>();

            WarpDrive warp = Named("Warp Drive").GetComponent<WarpDrive>();
            warp.ChargeTime = 1;
            warp.JumpInterval = 1;
            warp.PowerPerKilometer = 0.02f;
            warp.ArrivalEffectPrefab.AddComponent<Rigidbody>();
            warp.circleRaycaster = Child<CircleRaycaster>(warp, "BubbleRing");
            warp.circleRaycaster.transform.localEulerAngles = new Vector3(90, 0, 0);
            warp.circleRaycaster.Segments = 32;
            warp.circleRaycaster.layerMask = LayerMask.GetMask("Default", "Ship");
            warp.circleRaycaster.gameObject.SetActive(false);
            Hotkeys(warp, Act("BeginSetTarget", "Set target"), Act("BeginCharging", "Jump"), Act("AbortJump", "Abort jump"));
            WarpDriveCP panel = UiObject("WarpDriveCP", Get<GameManager>().CanvasGameUI.transform, true).AddComponent<WarpDriveCP>();
            Fill(panel, panel.transform, panel.transform, 1);
            panel.RadiusSlider.minValue = warp.MinRadius;
            panel.RadiusSlider.maxValue = warp.MaxRadius;
            Radar radar = Named("Radar").GetComponentInChildren<Radar>(true);
            radar.TrackingRadius = 300;
            Hotkeys(radar, Act("SwitchActive", "Radar on/off"));

            // The warp target's planner: drag handles on the UI layer (touching no body) for the arrival point
            // (moving the whole planner) and the arrival velocity; a click on them keeps the warp drive selected.
            OrbitalPlanner planner = Get<WarpDriveController>().Handler;
            planner.transform.SetParent(PrefabHolder.transform, false);
            foreach (Transform handle in new[] { planner.PositionObject, planner.VelocityGizmo })
            {
                handle.gameObject.layer = LayerMask.NameToLayer("UI");
                handle.gameObject.AddComponent<SphereCollider>().radius = 5;
                handle.gameObject.AddComponent<DragableObject>().ConnectedObject = handle == planner.PositionObject ? planner.transform : handle;
            }
            for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("UI"), layer);
            // The view angle that SelectionManager's cursor point assumes (half height 0.5 at depth 1).
            Get<CameraController>().GetComponent<Camera>().fieldOfView = 2 * Mathf.Atan(0.5f) * Mathf.Rad2Deg;

            ShipCore surveyor = ShipRoot("Surveyor");
            surveyor.AttachAllOnStart = true;
            Place(surveyor, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            Storage fuel = Filled(Place(surveyor, Named("Fuel Tank"), 0, 0), 11, 100);
            Place(surveyor, Named("Engine"), 0, -1, 180).GetComponent<Connector>().AutoAttachTo = fuel.gameObject;
            Filled(Place(surveyor, Named("Battery"), 1, 0), 18, 100);
            Place(surveyor, Named("Solar Panel"), -1, 0, 270);
            Place(surveyor, Named("Radar"), 1, 1);
            Place(surveyor, warp.GetComponent<ModuleCore>(), -1, 1);
            OfferOnRespawn(surveyor);
        }
    }
}
