// Flying: the engines' thrust, the stabilizer toggle wired to the inputs, the power monitor's graphs, the time-scale buttons
// with their multiplier label, the module warning's icon, and the pause label's text.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupFlight()
        {
            GameManager gm = Get<GameManager>();
            // The engine moves the full starter ship (358 T, mostly fuel) faster than its planet pulls it, and empties its tank in 100 s.
            foreach (Engine e in Get<SpawnWindow>().Objects.Select(m => m.GetComponent<Engine>()).Concat(Get<PlayerRespawner>().ShipsPrefabs.SelectMany(p => p.GetComponentsInChildren<Engine>(true))))
                if (e != null) { e.MaxForce = 1000; e.FuelConsumption1 = 1; }
            UserInputs inputs = Get<UserInputs>();
            inputs.StabilizerButton.onValueChanged.AddListener(on => inputs.SwitchStabilizer());
            PowerMonitorCP power = Get<ShipSwitcher>().PowerMonitor;
            power.GraphRendererGUIProduction = Graph("GraphProduction", power.transform);
            power.GraphRendererGUIConsumption = Graph("GraphConsumption", power.transform);
            TimeControl time = UiObject("TimeControl", gm.CanvasGameUI.transform, true).AddComponent<TimeControl>();
            time.gameObject.AddComponent<NetworkView>();
            time.TimeFactors = new[] { 0.5f, 1f, 2f, 4f };
            time.DefaultIndex = time.SelectedIndex = 1;
            Fill(time, time.transform, time.transform, 1);
            time.MultiplierText.text = "x1";
            ModuleWarningGUI warning = Get<GameGUI>().ModuleWarningGUIPrefab;
            warning.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
            warning.gameObject.AddComponent<Image>();
            GameObject pause = Get<PauseController>().PauseLabel;
            pause.SetActive(false);
            UiObject("PauseText", pause.transform, true).AddComponent<Text>().text = "PAUSE";
        }

        // A graph of the latest value only: one point, no line segments.
        static GraphRendererGUI Graph(string name, Transform parent)
        {
            GraphRendererGUI g = UiObject(name, parent, true).AddComponent<GraphRendererGUI>();
            g.LinesCount = 1;
            g.Values = new System.Collections.Generic.List<float> { 0 };
            return g;
        }
    }
}
