/*
 * Checks ship blueprints. A ship saved to a file and then placed again from the saved-ships list
 * must have the same modules, positions, factions and cargo, must land at the cursor and must
 * leave the load phase. A client that places a ship from server data must give every part's
 * ObjectIDs the server's ids in order. Both tests drive the game through Run scripts of calls,
 * typing, key holds, frames and clicks, then read the live scene.
 */
using System.Collections.Generic;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class BlueprintsTests : PlayerTest
{
    // The modules of a ship as its file keeps them: kind, place in the ship, faction, content.
    static List<string> Modules(ShipCore ship) => ship.GetComponentsInChildren<ModuleCore>().Select(m =>
        $"{m.PrefabID} {ship.transform.InverseTransformPoint(m.transform.position)} f={m.Faction} {m.GetComponent<Storage>()?.ContentID}:{m.GetComponent<Storage>()?.ContentVolume:F1}").OrderBy(s => s).ToList();

    [Fact]
    public void ASavedShipPlacedAgainHasTheSameModules()
    {
        // Opens a new singleplayer world, respawns, clicks at 640,360 and saves the selected ship
        // as Courier; the frames steps let each stage settle before the next command.
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld",
            "frames 5", "call PlayerRespawner PlayerRespawner.Respawn 0", "frames 5", "mouse 640 360", "frames 1", "click 0",
            "call ShipSaver ShipSaver.BeginToSaveSelectedShipToFile", "type NewFileNameInputField Courier", "call SaveShipButton Button.OnSubmit null", "frames 2");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        List<string> saved = Modules(ship);
        Run("call SavedShipsButton Button.OnSubmit null", "call Courier SavedShipGUI.Click", "hold Period", "frames 40", "release Period", "frames 60", "mouse 1100 600", "click 0");

        // Single throws unless exactly one other ship's first command module is named Shuttle, so
        // a missing or doubled copy fails here.
        ShipCore placed = Object.FindObjectsOfType<ShipCore>().Single(s => s != ship && s.CommandModules.Length > 0 && s.CommandModules[0].Name == "Shuttle");
        Assert.Equal(saved, Modules(placed));
        // The copy must lie within one unit of the cursor position after the placing click.
        Assert.InRange(Vector3.Distance(placed.transform.position, SelectionManager.CursorPos), 0, 1);
        Assert.False(ShipSaver.Global.LoadPhase);
    }

    // A client gave the server's ids to the first connected part only; the others kept the ids of the file.
    [Fact]
    public void AClientGivesEveryPartOfAPlacedShipTheServersIds()
    {
        ShipCore ship = NewWorldWith("Rigger", 5);
        Assert.Equal(3, ship.ConnectedParts.Length);
        byte[] data = ByteConvertor.ObjectToBytes(ShipSaver.Global.SaveShip(ship.transform));
        // One id for each ObjectID across all connected parts, counting up from 5000: with 12
        // ObjectIDs the ids run from 5000 to 5011.
        int[] ids = Enumerable.Range(5000, ship.ConnectedParts.Sum(p => p.GetComponentsInChildren<ObjectID>().Length)).ToArray();
        ShipSaver.Global.ServerAnswerPlaceSavedShipInPos(data, new Vector3(500, 0, 500), ByteConvertor.IntArrayToBytes(ids), 3, 1);

        // Takes the last three loaded ships, one for each connected part asserted above; their
        // ObjectIDs must carry the sent ids in the same order.
        IEnumerable<GameObject> placed = ShipSaver.Global.LoadedShipCoress.Skip(ShipSaver.Global.LoadedShipCoress.Count - 3);
        Assert.Equal(ids, placed.SelectMany(p => p.GetComponentsInChildren<ObjectID>()).Select(o => o.ID));
    }
}
