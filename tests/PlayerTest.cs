using System;
using System.IO;
using HeadlessPlayer;
using UnityEngine;

// Each test starts the player's scene afresh, in a copy of game/ so that its saves stay its own.
public abstract class PlayerTest : IDisposable
{
    static readonly string Game = Scene.GameFolder();
    readonly string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));

    protected PlayerTest()
    {
        EngineHost.Reset();
        UnityEngine.Random.InitState(1);
        CopyDirectory(Game, dir);
        Directory.SetCurrentDirectory(dir);
        Scene.Build();
        Commands.Frames(1);
    }

    static void CopyDirectory(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) if (Path.GetFileName(d) != "Saves") CopyDirectory(d, Path.Combine(to, Path.GetFileName(d)));
    }

    protected static void Run(params string[] lines) { foreach (string l in lines) Commands.Run(l); }

    // A new single-player world, and the ship that the respawn panel's button of that name gives.
    protected static ShipCore NewWorldWith(string ship, int frames = 2)
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld",
            "frames 5", "call " + ship + " Button.OnSubmit null", "frames " + frames);
        return ShipSwitcher.Global.ActiveShipCore;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }
}
