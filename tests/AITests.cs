using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class AITests : PlayerTest
{
    static bool Notified(string title) => NotificationManager.Global.Shown.Any(n => n.Title == title);

    // A sector world with enemies on: the enemy station's AI finds the fighter, which is too far to capture it
    // at first; parked beside it (where raiders of the sector's level spawn), the capture counts 20 s (at x4) and the station and its sector go to faction 2.
    [Fact]
    public void AnEnemyStationIsCapturedFromCloseByAfterTwentySeconds()
    {
        GameManager.Global.OrbitalMechanics = GameManager.Global.OrbitalMode = false;
        Run("call WorldCreator WorldCreator.SetGenerateEnemies true", "call GUIMenu GUIMenu.OpenMenuForSingleplayer true",
            "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5",
            "call PlayerRespawner PlayerRespawner.Respawn 5", "frames 5");
        CommandModule station = Object.FindObjectsOfType<CoreAI>().First(c => c.isStation && c.GetComponent<ModuleCore>().Faction == 3).commandModule;
        int sector = StarSystem.Global.GetSector(station.transform.position);
        Scene.Get<SelectionManager>().SelectObject(station.transform);
        Run("frames 1", "call NpcDialogCore NpcDialogCore.BeginCapture");
        Assert.True(Notified("Target is too far"));

        Transform ship = ShipSwitcher.Global.ActiveShipCore.transform;
        ship.position = station.transform.position + new Vector3(12, 0, 0);
        Run("frames 2");
        Assert.Contains(ShipSwitcher.Global.ActiveComModule.moduleCore, station.coreAI.aITargetFinder.Targets);
        CoreAI[] raiders = Object.FindObjectsOfType<CoreAI>().Where(c => !c.isStation && c.GetComponent<ModuleCore>().Faction == 3).ToArray();
        Assert.NotEmpty(raiders);
        foreach (CoreAI r in raiders)
        {
            Vector2 q = StarSystem.Global.GetQuadSectorByPos(r.transform.position);
            Assert.True(StarSystem.Global.QuadSectors[(int)q.x, (int)q.y].Active);
            Assert.Equal(0.2f, r.GetComponent<HitPoints>().Quality);
        }
        Assert.Equal(1f, ShipSaver.Global.SpawnedShipLevel);

        Run("key RightBracket", "key RightBracket", "key RightBracket", "call NpcDialogCore NpcDialogCore.BeginCapture", "frames 125");
        Assert.InRange(ShipSwitcher.Global.ActiveComModule.capturingStationGUI.Bar.localScale.x, 0.4f, 0.6f);
        Run("frames 130");
        Assert.True(Notified("Station captured"));
        Assert.Equal(2, station.moduleCore.Faction);
        Assert.Equal(2, StarSystem.Global.Sectors[sector].OwnedByFaction);
    }

    static float Hp(CommandModule c) => c.moduleCore.PartOf.ConsistOfModules.Sum(m => m.hitPoints.CurHP);
    static string Mouse(Vector3 world) { Vector3 p = Camera.main.WorldToScreenPoint(world); return System.FormattableString.Invariant($"mouse {p.x} {p.y}"); }

    // Beside a planet the raider and the gunship turn to the ship and fire at it, the gunship raising its shield; the
    // autopilot switches on, off and on, and the ship flies its right-clicked route, dropping the reached waypoint.
    // Out between the planets the enemies lose it and drop their shields, and the spawner's timer brings a ship of level 0.2.
    [Fact]
    public void EnemiesAttackTheShipWhichFliesItsWaypointsThenATimedSpawnFollowsItIntoDeepSpace()
    {
        Run("call WorldCreator WorldCreator.SetGenerateStations false", "call GUIMenu GUIMenu.OpenMenuForSingleplayer true",
            "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5",
            "call PlayerRespawner PlayerRespawner.Respawn 0", "frames 5", "call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 30");
        CommandModule own = ShipSwitcher.Global.ActiveComModule;
        CoreAI[] enemies = Object.FindObjectsOfType<CoreAI>().Where(c => c.GetComponent<ModuleCore>().Faction == 3).ToArray();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Equal(own.moduleCore, e.FocusTaget));
        Assert.All(enemies, e => Assert.True(Mathf.Abs(e.rotatorAI.AngleToTarget) > 60));
        float hp = Hp(own);
        ShieldGenerator shield = enemies.SelectMany(e => e.GetComponent<ModuleCore>().PartOf.Shields).Single();

        Scene.Get<SelectionManager>().SelectObject(StarSystem.Global.Planets[2].transform);
        Run("call TestAI TestAI.AutoApproachToSelectedObject", "frames 1", "call TestAI TestAI.AutoApproachToSelectedObject", "frames 1");
        Assert.Null(own.GetComponent<CoreAI>());
        Run("call TestAI TestAI.AutoApproachToSelectedObject", "call CameraController CameraController.SetZoomImmediately 0.004", "frames 1");
        Transform ship = own.transform;
        string first = Mouse(ship.position + ship.forward * 5.5f), second = Mouse(ship.position + ship.forward * 12);
        Run(Mouse(ship.position), "frames 1", "click 0", "call AIController AIController.SetControlActive true",
            first, "frames 1", "click 1", "hold LeftShift", second, "frames 1", "click 1", "frames 1", "release LeftShift", "frames 1");
        WaypointsSystem route = own.GetComponent<CoreAI>().waypointsSystem;
        Assert.Equal(2, route.Waypoints.Count);
        Run("frames 150");
        Assert.Single(route.Waypoints);
        Assert.All(enemies, e => Assert.InRange(e.rotatorAI.AngleToTarget, -60, 60));
        Assert.True(shield.ShieldUp);
        Assert.True(Hp(own) < hp);

        Vector3 star = StarSystem.Global.Planets[0].transform.position;
        ShipSwitcher.Global.ActiveShipCore.transform.position = star + (ship.position - star).normalized * 2000;
        Scene.Get<EnemySpawner>().Timer1 = 1;
        Run("key RightBracket", "key RightBracket", "key RightBracket", "frames 50");
        Assert.All(enemies, e => Assert.False(e.CombatMode));
        Assert.False(shield.Charge || shield.ShieldUp);
        CoreAI spawned = Object.FindObjectsOfType<CoreAI>().Single(c => c.GetComponent<ModuleCore>().Faction == 3 && !enemies.Contains(c));
        Assert.InRange(Vector3.Distance(spawned.transform.position, ship.position), 0, 80);
        Assert.Equal(0.2f, spawned.GetComponent<HitPoints>().Quality);
        Assert.Equal(1f, ShipSaver.Global.SpawnedShipLevel);
    }

    // The approach set CoreAI.Target, which nothing read, and the ship stayed. Put 60 m beside a station and moving
    // with it, the ship flies to the selected station and stops at MovementAI's distance from its centre of mass.
    [Fact]
    public void TheApproachFliesTheShipToTheSelectedStationAndStopsThere()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld",
            "frames 5", "call PlayerRespawner PlayerRespawner.Respawn 0", "frames 5");
        CommandModule station = Object.FindObjectsOfType<CoreAI>().First(c => c.isStation).commandModule;
        Rigidbody ship = ShipSwitcher.Global.ActiveShipCore.GetComponent<Rigidbody>(), target = station.transform.root.GetComponent<Rigidbody>();
        ship.transform.position = target.worldCenterOfMass + new Vector3(60, 0, 0);
        ship.velocity = target.velocity;
        Scene.Get<SelectionManager>().SelectObject(station.transform);
        Run("call TestAI TestAI.AutoApproachToSelectedObject", "key RightBracket", "frames 1750");

        Assert.InRange(Vector3.Distance(ship.worldCenterOfMass, target.worldCenterOfMass), 1.5f, 2.5f);
        Assert.InRange((ship.velocity - target.velocity).magnitude, 0, 0.05f);
    }

    // The autopilot set on a ship named by its root, toward a station, is cleared through the same root.
    [Fact]
    public void TheAutopilotSetThroughTheShipsRootIsClearedThroughIt()
    {
        ShipCore ship = NewWorldWith("Shuttle", 5);
        Run("call TestAI TestAI.SetMovementTargetForShip \"Docking Port\" \"Ship of faction 1000\"", "frames 1");
        Assert.NotNull(ship.GetComponentInChildren<CoreAI>());
        Run("call TestAI TestAI.CleatMovementTargetForShip \"Ship of faction 1000\"", "frames 1");
        Assert.Null(ship.GetComponentInChildren<CoreAI>());
    }
}
