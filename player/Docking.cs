// Docking, grabber and tractor beam: their panels' switches, and the tug among the respawn ships: a grabber at the
// nose, a tractor beam and a charged battery at the sides of the command module, a docking port at the stern and a
// radar that shows the station to select.
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupDocking()
        {
            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            ModuleCore Prefab(string name) => modules.First(m => m.name == name);
            Hotkeys(Prefab("Grabber").GetComponent<Grabber>(), ("SwitchOpen", -1, "Open claws"), ("SwitchAutoGrab", -1, "Auto grab"));
            Hotkeys(Prefab("Tractor Beam").GetComponent<TractorBeam>(), ("SwitchManualControl", 574, null));
            GameGUI gui = Get<GameGUI>();
            gui.DockingLabelText.transform.SetParent(gui.DockingLabelRoot.transform, false);

            ShipCore ship = ShipRoot("Tug");
            ship.AttachAllOnStart = true;
            Place(ship, Prefab("Command Module"), 0, 0).GetComponent<CommandModule>().Active = true;
            Place(ship, Prefab("Grabber"), 0, 1);
            Place(ship, Prefab("Tractor Beam"), -1, 0, 270);
            Storage battery = Place(ship, Prefab("Battery"), 1, 0, 90).GetComponent<Storage>();
            battery.ContentID = 18;
            battery.ContentVolume = 100;
            Place(ship, Prefab("Docking Port"), 0, -1, 180);
            Place(ship, Prefab("Radar"), 1, -1);
            PlayerRespawner respawner = Get<PlayerRespawner>();
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(ship.gameObject).ToArray();
        }
    }
}
