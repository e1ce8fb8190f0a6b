using System;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ResourcesTests : PlayerTest
{
    readonly ITestOutputHelper o;
    public ResourcesTests(ITestOutputHelper o) { this.o = o; }
    static ShipCore Ship => ShipSwitcher.Global.ActiveShipCore;
    static ModuleCore At(int x, int z) => Ship.ConsistOfModules.First(m => Vector3.Distance(Ship.transform.InverseTransformPoint(m.transform.position), new Vector3(x, 0, z)) < 0.1f);
    static string Mouse(int x, int z) { Vector3 p = Camera.main.WorldToScreenPoint(At(x, z).transform.position); return $"mouse {p.x:F0} {p.y:F0}"; }
    void State(string what)
    {
        ShipCore s = Ship;
        o.WriteLine($"--- {what} f{Time.frameCount} ui={UnityEngine.EventSystems.EventSystem.HostPointerOver?.name} hover={SelectionManager.HoverOn?.name} sel={SelectionManager.Selected?.name} drag={ConnectorCore.Global.DragFromConnector?.name} line={ConnectorCore.Global.pointLineRenderer.gameObject.activeSelf}");
        o.WriteLine($"gen->{At(-1, 1).GetComponent<Connector>().ConnectedTo?.name} out={At(-1,1).GetComponent<PowerSource>().CurrentOutput} U={At(0,1).GetComponent<Storage>().ContentVolume} warn={At(-1,1).WarningText}");
        o.WriteLine($"power cur={s.CurrentPowerCapacity} max={s.MaximumPowerCapacity} in={s.TotalProductionByGenerators} out={s.TotalPowerConsumption} bal={s.PowerBalance} sat={At(-1,-1).GetComponent<PowerConsumer>().Satisfaction}");
        foreach (var r in UnityEngine.Object.FindObjectsOfType<ConnectorRenderer>().Where(r => r.AssignedConnector.name == "Generator")) o.WriteLine($"gen cable line {r.ConnectorLine.enabled}");
    }

    [Fact]
    public void Explore()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Workshop Button.OnSubmit null", "frames 5",
            "call GameGUI GameGUI.SetShowConnectors true", "call CameraController CameraController.SetRotateAsTarget true", "frames 150");
        State("start");
        Run(Mouse(-1, 1), "frames 2"); State("over gen");
        Run("hold Mouse0", "frames 2"); State("pressed");
        Run(Mouse(0, 0), "frames 3"); State("over command");
        Run("release Mouse0", "frames 2"); State("released on command");
        Run(Mouse(-1, 1), "frames 2", "hold Mouse0", "frames 2", Mouse(0, 1), "frames 3"); State("over U");
        Run("release Mouse0", "frames 20"); State("released on U");
        Run(Mouse(-1, 1), "frames 2", "hold Mouse0", "frames 2", "mouse 640 650", "frames 3"); State("over space");
        Run("release Mouse0", "frames 2"); State("released in space");
    }
}
