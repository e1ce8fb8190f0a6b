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
}
