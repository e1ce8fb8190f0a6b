// The options screen as the scene wired it: each toggle calls the game's setter, and the values the scene's
// controls held (language, a menu and a game music track played by the music volume's player, arc connectors
// on, auto-save slider at 5 min, no hotkey being rebound). The engine
// carries a module hotkey (switch on/off).
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupSettings()
        {
            GameSettings s = Get<GameSettings>();
            GameSettings.ControlElements c = s.controlElements;
            s.Language = "English";
            MusicManager music = Get<MusicManager>();
            music.MusicTracks = new[] { AudioClip.Create("Menu", 44100, 1, 44100, false), AudioClip.Create("Space", 44100, 1, 44100, false) };
            s.MusicPlayer = music.MusicPlayer;
            c.ArcConnectors.isOn = true;
            c.SliderAutoSaveInterval.value = s.AutoSaveInterval / 60;
            c.InvertMouseXAxis.onValueChanged.AddListener(s.SetInvertMouseXAxis);
            c.InvertMouseYAxis.onValueChanged.AddListener(s.SetInvertMouseYAxis);
            c.SwapMouseButtons.onValueChanged.AddListener(s.SetSwapMouseButtons);
            c.ArcConnectors.onValueChanged.AddListener(s.SetConnectorsArcFactor);
            c.CompensateFPS.onValueChanged.AddListener(s.SetCompensateFPS);
            c.SandboxMode.onValueChanged.AddListener(on => s.SetSandboxMode());
            Get<InputEditor>().ChangingID = -1;
            Get<HotkeyControllerCore>().ChangeKeyFor = null;

            var engines = Get<SpawnWindow>().Objects.Concat(Get<PlayerRespawner>().ShipsPrefabs.SelectMany(p => p.GetComponentsInChildren<ModuleCore>(true)));
            foreach (Engine e in engines.Select(m => m.GetComponent<Engine>()).Where(e => e != null))
                Hotkeys(e, Act("Switch", "Engine on/off"));
        }
    }
}
