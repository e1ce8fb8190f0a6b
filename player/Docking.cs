// Docking, grabber and tractor beam: their panels' switches, and the tug among the respawn ships: a grabber at the
// nose, a tractor beam and a charged battery at the sides of the command module, a docking port at the stern and a
// radar that shows the station to select.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupDocking()
        {
            Hotkeys(Named("Grabber").GetComponent<Grabber>(), Act("SwitchOpen", "Open claws"), Act("SwitchAutoGrab", "Auto grab"));
            Hotkeys(Named("Tractor Beam").GetComponent<TractorBeam>(), Act("SwitchManualControl", null, nameID: 574));
            GameGUI gui = Get<GameGUI>();
            gui.DockingLabelText.transform.SetParent(gui.DockingLabelRoot.transform, false);

            ShipCore ship = ShipRoot("Tug");
            ship.AttachAllOnStart = true;
            Place(ship, Named("Command Module"), 0, 0).GetComponent<CommandModule>().Active = true;
            Place(ship, Named("Grabber"), 0, 1);
            Place(ship, Named("Tractor Beam"), -1, 0, 270);
            Filled(Place(ship, Named("Battery"), 1, 0, 90), 18, 100);
            Place(ship, Named("Docking Port"), 0, -1, 180);
            Place(ship, Named("Radar"), 1, -1);
            OfferOnRespawn(ship);
        }
    }
}
