using System;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class BuildTests : PlayerTest
{
    [Fact]
    public void Explore()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Builder Button.OnSubmit null", "frames 5",
            "call \"Ship of faction 1000/Docking Port\" DockingPort.ConnectToDockingPort \"Docking Port\"", "frames 2", "hold Period", "frames 20", "release Period", "frames 100");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        ShipCore station = ship.GetComponentInChildren<DockingPort>().ConnectedTo.moduleCore.PartOf;
        EngineeringBay bay = station.GetComponentInChildren<EngineeringBay>();
        Vector3 s = Camera.main.WorldToScreenPoint(bay.transform.position);
        Console.WriteLine("XX cam " + Camera.main.transform.position + " bay " + bay.transform.position + " screen " + s + " visible " + bay.moduleCore.GetIsVisible());
        Run($"mouse {s.x} {s.y}", "frames 2");
        Console.WriteLine("XX hover " + SelectionManager.HoverOn + " hit " + SelectionManager.HitSomething + " " + (SelectionManager.HitSomething ? SelectionManager.CursorHit.collider.name : ""));
        Run("click 0", "frames 2");
        Console.WriteLine("XX sel " + SelectionManager.Selected + " npc " + NpcDialogCore.Global.SelectedEngineeringBay);
    }
}
