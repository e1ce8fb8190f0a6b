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

    // With mirror mode the placement was checked for room on the mirror's side (here the battery's place).
    // The ship is stopped, so that the previews, placed each frame, stay where they are put relative to it.
    [Fact]
    public void InMirrorModeAModuleIsPlacedWhereItsOwnSideIsFree()
    {
        ShipCore ship = NewBuilder();
        ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Run("call EditorSystem EditorSystem.SetMirrorMode true", "key B", "call Connector ModuleBuildButton.OnPointerClick", CursorOn(ship, -1, 0), "frames 3", "click 0");
        Assert.NotNull(Part(ship, "Connector"));
    }

    // With mirror mode the mirrored module was never built, and its ghost stayed.
    [Fact]
    public void InMirrorModeBothSidesAreBuilt()
    {
        ShipCore ship = NewBuilder();
        ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Run("call EditorSystem EditorSystem.SetMirrorMode true", "key B", "call Connector ModuleBuildButton.OnPointerClick", CursorOn(ship, -1, -1), "frames 3", "click 0");
        Vector3[] built = ship.GetComponentsInChildren<ModuleCore>().Where(m => m.name == "Connector").Select(m => ship.transform.InverseTransformPoint(m.transform.position)).ToArray();
        Assert.Equal(2, built.Length);
        Assert.Contains(built, at => Vector3.Distance(at, new Vector3(1, 0, -1)) < 0.1f);
        Assert.True(EditorSystem.Global.PreviewObject == null && EditorSystem.Global.PreviewObjectMirror == null);
    }

    // The joint under the cursor was picked by its distance in pixels plus its depth, so from afar no joint was.
    [Fact]
    public void FromAfarTheBaysJointIsPickedAndDetached()
    {
        ShipCore ship = NewBuilder();
        ModuleCore bay = Part(ship, "Engineering Bay"), command = Part(ship, "Command Module");
        Run("call GameGUI GameGUI.SetShowJoints true", "call CameraController CameraController.SetZoomImmediately 0.01", "frames 5");
        Run(PointAt(bay, 0, 0.18f), "frames 1", "click 0", "frames 1");
        Assert.NotSame(bay.transform.root, command.transform.root);
    }

    // The server gave a client's build orders to the bays of its own active ship (here none: it threw), and judged a
    // client's open-space build at a shipyard by its own shipyard, closed here, so the module waited for bays.
    [Fact]
    public void AClientsBuildsAreOrderedToItsShipsBaysAndAShipyardsAreBuiltAtOnce()
    {
        ShipCore ship = NewBuilder();
        ModuleCore iron = ship.Storages.First(s => s.ContentID == 5).moduleCore;
        EngineeringBay bay = ship.GetComponentInChildren<EngineeringBay>();
        int shipID = ship.GetComponent<ObjectID>().ID, connector = SpawnWindow.Global.Objects.First(m => m.name == "Connector").PrefabID;
        ShipSwitcher.Global.SwitchTo((CommandModule)null);
        Run("frames 1");
        NetworkView editor = EditorSystem.Global.GetComponent<NetworkView>();
        editor.RPC("RequestBuild", RPCMode.Server, shipID, connector, 0, iron.GetComponent<ObjectID>().ID, iron.Joints.FindIndex(j => j.ConnectedTo == null), false, GameManager.Global.MyFactionID);
        Assert.Equal(new[] { Part(ship, "Connector") }, bay.Tasks);

        ModuleCore[] before = UnityEngine.Object.FindObjectsOfType<ModuleCore>();
        editor.RPC("RequestToBuildModuleInOpenSpace", RPCMode.Server, ship.transform.TransformPoint(new Vector3(-4, 0, 0)), 0f, connector, GameManager.Global.MyFactionID, shipID, true);
        Assert.True(UnityEngine.Object.FindObjectsOfType<ModuleCore>().Except(before).Single().Built);
        Assert.Single(bay.Tasks);
    }

    // A collider of no ship entering the shipyard's area made the area forget the ship in it.
    [Fact]
    public void TheShipyardAreaKeepsItsShipWhenARockComesIn()
    {
        ShipCore ship = NewBuilder();
        ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
        GameObject area = new GameObject("Shipyard Area");
        area.transform.position = ship.transform.position;
        area.AddComponent<SphereCollider>().radius = 3;
        area.GetComponent<SphereCollider>().isTrigger = true;
        ShipyardArea yard = area.AddComponent<ShipyardArea>();
        Run("frames 2");
        Assert.Same(ship, yard.ShipInArea);

        GameObject rock = new GameObject("Rock");
        rock.transform.position = ship.transform.TransformPoint(new Vector3(-2, 0, 0));
        rock.AddComponent<SphereCollider>().radius = 0.5f;
        rock.AddComponent<Rigidbody>();
        Run("frames 2");
        Assert.Same(ship, yard.ShipInArea);
    }

    // The build ray took the parent of any collider it hit; one without a parent (a rock) threw every frame.
    [Fact]
    public void TheBuildRayOverARockThrowsNothing()
    {
        ShipCore ship = NewBuilder();
        GameObject rock = new GameObject("Rock");
        rock.transform.position = ship.transform.TransformPoint(new Vector3(-4, 0, 0));
        rock.AddComponent<SphereCollider>().radius = 2;
        new GameObject("Build Ray").AddComponent<BuildRay>().Active = true;
        int errors = 0;
        Application.LogCallback count = (m, stack, type) => errors += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += count;
        Run(PointAt(rock.transform, 0, 0), "frames 2");
        Application.logMessageReceived -= count;
        Assert.Equal(0, errors);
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
