/*
 * Saves a world, loads it back and compares the two through World, a list of text lines. Each line
 * records planets and orbits, asteroids and their resources, ships, modules and player credits.
 * Every list is sorted by object id, so the comparison does not depend on the order
 * FindObjectsOfType returns. Id also asserts that each id resolves back to its own ObjectID, so
 * broken id links fail while the list is built. The second test rewrites a saved file's header
 * before loading it.
 */
using System.Collections.Generic;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class SaveLoadTests : PlayerTest
{
    // The world as the save holds it: star, planets and their orbits, asteroids with their resources, the ships and their
    // modules in place with faction, content and links, the players' credits, and ids that resolve.
    static List<string> World()
    {
        var w = new List<string>();
        foreach (Planet p in StarSystem.Global.Planets)
        {
            OrbitOnRails o = p.GetComponent<OrbitOnRails>();
            // The star has no OrbitOnRails, so its phase and radius print as empty.
            w.Add($"{Id(p)} {p.Name} star={p.isStar} m={p.Mass:F1} r={p.Radius} at {p.transform.position} orbit={o?.Phase:F4}/{o?.OrbitRadius}");
        }
        foreach (AsteroidMineral a in Object.FindObjectsOfType<AsteroidMineral>().OrderBy(a => a.GetComponent<ObjectID>().ID))
            w.Add($"{Id(a)} {a.transform.position} r={a.Radius} {string.Join(",", a.Id)} {string.Join(",", a.Amount)}");
        foreach (ShipCore s in Object.FindObjectsOfType<ShipCore>().OrderBy(s => Id(s)))
            w.Add($"ship {Id(s)} at {s.transform.position} orbit={s.GetComponent<OrbitOnRails>()?.CenterPlanet.Name}");
        foreach (ModuleCore m in Object.FindObjectsOfType<ModuleCore>().Where(m => !m.IsAsteroid).OrderBy(m => m.GetObjectID()))
            w.Add($"{Id(m)} {m.name} {m.PrefabID} in {Id(m.transform.root)} at {m.transform.root.InverseTransformPoint(m.transform.position)} f={m.Faction} " +
                $"{m.GetComponent<Storage>()?.ContentID}:{m.GetComponent<Storage>()?.ContentVolume} c={m.GetComponent<Connector>()?.GetConnectedToID()} " +
                string.Join(",", m.Neighbors.Select(n => n.GetObjectID()).OrderBy(i => i)));
        foreach (PlayerData p in PlayersDatabase.Global.Players) w.Add($"{p.Name} {p.FactionID} {p.Money}");
        return w;
    }

    static int Id(Component c)
    {
        int id = c.GetComponent<ObjectID>().ID;
        // FindObjectWithID must return this very component, which proves the id is registered to
        // this object and no other.
        Assert.Same(c.GetComponent<ObjectID>(), NetworkUtility.FindObjectWithID(id));
        return id;
    }

    [Fact]
    public void AWorldSavedAndLoadedComesBackTheSame()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "type InputFieldStarMass 2",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call PlayerRespawner PlayerRespawner.Respawn 0", "frames 5",
            "key Escape", "call GameGUI GameGUI.OpenSaveMenuFromIngameMenu", "type InputFieldSaveFileName First", "call SelectWorldWindow SelectWorldWindow.Save");
        List<string> saved = World();
        // At least one Engine line must have a connector id other than -1, so the comparison
        // covers a restored connector link.
        Assert.Contains(saved, l => l.Contains(" Engine ") && !l.Contains("c=-1"));
        GameManager before = GameManager.Global;
        Run("frames 1", "call GameGUI GameGUI.OpenLoadMenuFromIngameMenu", "frames 1", "call First SaveFileIcon.Click", "call SelectWorldWindow SelectWorldWindow.Load");
        // A load replaces the global GameManager, so the loop waits, for at most 200 frames, for a
        // different one that has started.
        for (int i = 0; i < 200 && (GameManager.Global == before || !GameManager.Global.GameStarted); i++) Commands.Frames(1);
        Assert.Equal(saved, World());
    }

    // A header shorter than ten entries, as older saves have, threw after the world was cleared.
    [Fact]
    public void ASaveWithAnOlderShortHeaderLoads()
    {
        NewWorldWith("Shuttle", 5);
        Run("key Escape", "call GameGUI GameGUI.OpenSaveMenuFromIngameMenu", "type InputFieldSaveFileName Old", "call SelectWorldWindow SelectWorldWindow.Save");
        List<string> saved = World();
        object[] data = FileBrowser.LoadFile("Saves/Old.world");
        // Only the header's first five entries are kept before the file is written back over the
        // save.
        data[0] = ((object[])data[0]).Take(5).ToArray();
        BinarySaver.Save(data, "Saves/Old.world");
        GameManager before = GameManager.Global;
        Run("frames 1", "call GameGUI GameGUI.OpenLoadMenuFromIngameMenu", "frames 1", "call Old SaveFileIcon.Click", "call SelectWorldWindow SelectWorldWindow.Load");
        for (int i = 0; i < 200 && (GameManager.Global == before || !GameManager.Global.GameStarted); i++) Commands.Frames(1);
        Assert.Equal(saved, World());
    }
}
