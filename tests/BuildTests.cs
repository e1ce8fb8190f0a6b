using System;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class BuildTests : PlayerTest
{
    // A new world and the builder ship from the respawn panel: command module, docking port, 15 iron, bay, battery.
    static ShipCore NewBuilder() => NewWorldWith("Builder");

    // The cursor where the game's placement point (SelectionManager.CursorPos) falls on ship-local (x, z).
    static string CursorOn(ShipCore ship, float x, float z)
    {
        Vector3 c = Camera.main.transform.position, w = ship.transform.TransformPoint(new Vector3(x, 0, z));
        return FormattableString.Invariant($"mouse {640 + (w.x - c.x) * 1.2f / c.y * 640} {360 + (w.z - c.z) * 2 / c.y * 360}");
    }

    // The cursor over (x, z) local to a ship or module, as the camera shows it.
    static string PointAt(Component at, float x, float z)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(at.transform.TransformPoint(new Vector3(x, 0, z)));
        return FormattableString.Invariant($"mouse {s.x} {s.y}");
    }

    static ModuleCore Part(ShipCore ship, string name) => ship.GetComponentsInChildren<ModuleCore>().FirstOrDefault(m => m.name == name);

    [Fact]
    public void AModulePlacedOnAFreeJointIsBuiltByTheBayFromTheIronAndDeconstructedBack()
    {
        ShipCore ship = NewBuilder();
        Storage iron = ship.Storages.First(s => s.ContentID == 5);
        Run("key B", "call Connector ModuleBuildButton.OnPointerClick", CursorOn(ship, -1, 0), "frames 1", "click 0");
        ModuleCore placed = Part(ship, "Connector");
        Assert.False(placed.Built);
        Assert.Contains(iron.moduleCore, placed.Neighbors);

        Run("frames 25");
        Assert.True(placed.Built);
        Assert.Equal(5, iron.ContentVolume, 3);

        Run(PointAt(ship, 0, -1), "frames 1", "click 0", PointAt(ship, -1, 0), "frames 1", "hold LeftControl", "click 1", "release LeftControl", "frames 25");
        Assert.True(placed == null);
        Assert.Equal(15, iron.ContentVolume, 3);
    }

    // The shipyard took the price before refusing a second command module on the ship.
    [Fact]
    public void TheShipyardRefusesASecondCommandModuleWithoutTakingCredits()
    {
        ShipCore ship = NewBuilder();
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.ConnectToDockingPort \"Docking Port\"", "frames 1");
        ship.GetComponentInChildren<DockingPort>().ConnectedTo.moduleCore.PartOf.shipIcon.Press();
        Run("frames 1", "call NpcDialogCore NpcDialogCore.OpenShipyard", "frames 1");
        SpawnWindow.Global.GeneratedButtons[0].OnPointerClick();
        Run(CursorOn(ship, 0, -2), "frames 1", "click 0");
        Assert.Equal(500, GameManager.Global.Credits);
        Assert.Single(ship.CommandModules);

        Run("call Connector ModuleBuildButton.OnPointerClick", CursorOn(ship, 0, -2), "frames 1", "click 0");
        Assert.Equal(500 - SpawnWindow.Global.Objects[0].Price, GameManager.Global.Credits);
        Assert.True(Part(ship, "Connector").Built);
    }

    // Joints were read off the joint's own object and joined the joint, not the module, to the ship.
    [Fact]
    public void DetachingTheBaysJointSplitsTheShipAndAttachingJoinsItAgain()
    {
        ShipCore ship = NewBuilder();
        ModuleCore bay = Part(ship, "Engineering Bay"), command = Part(ship, "Command Module");
        Run("call GameGUI GameGUI.SetShowJoints true", PointAt(bay, 0, 0.18f), "frames 1", "click 0", "frames 1");
        Assert.NotSame(bay.transform.root, command.transform.root);
        Assert.Empty(bay.Neighbors);

        Run("frames 50");
        Run(PointAt(bay, 0, 0.18f), "frames 1", "click 0", "frames 1");
        Assert.Same(bay.transform.root, command.transform.root);
        Assert.Contains(bay, command.PartOf.ConsistOfModules);
    }

    // In sandbox mode a module above the reputation is unlocked, built at once and free.
    [Fact]
    public void InSandboxModeALockedModuleIsBuiltAtOnceForNothing()
    {
        Run("call GUIMenu GUIMenu.OpenMenu CreateWorldGUIScreen", "call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call SandboxMode Toggle.OnPointerClick null", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5",
            "call Builder Button.OnSubmit null", "frames 2");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        Run("key B", "call \"Shield Generator\" ModuleBuildButton.OnPointerClick", CursorOn(ship, -1, 0), "frames 1", "click 0", "frames 1");
        Assert.True(Part(ship, "Shield Generator").Built);
        Assert.Equal(500, GameManager.Global.Credits);
    }
}
