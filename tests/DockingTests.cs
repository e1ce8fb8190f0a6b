using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DockingTests : PlayerTest
{
    // The builder ship by a station asks it for docking (its icon pressed, Dock pressed), is brought in front of the
    // reserved port as if flown there, docks and stays with the station under thrust, and undocks when auto-connect is off.
    [Fact]
    public void AStationPortReservedOnRequestDocksTheShipUntilAutoConnectGoesOff()
    {
        ShipCore ship = NewWorldWith("Builder");
        CommandModule com = ShipSwitcher.Global.ActiveComModule;
        DockingPort port = ship.GetComponentInChildren<DockingPort>();
        DockingHubAI hub = Object.FindObjectOfType<DockingHubAI>();
        Rigidbody body = ship.GetComponent<Rigidbody>(), stationBody = hub.transform.root.GetComponent<Rigidbody>();
        ship.transform.position = hub.transform.position + new Vector3(0, 0, -4);
        body.velocity = stationBody.velocity;
        hub.GetComponent<ModuleCore>().PartOf.shipIcon.Press();
        Run("frames 1", "call NpcDialogCore NpcDialogCore.OpenPanel", "frames 1");
        Assert.Equal(0, com.DockingState);
        DockingPort target = hub.DockingTasks[com.DockingToPortID].dockingPort;
        Assert.True(target.AutoConnect);
        Assert.EndsWith("00:02:00", GameGUI.Global.DockingLabelText.text);

        ship.transform.rotation = Quaternion.LookRotation(-target.transform.forward);
        ship.transform.position += target.transform.position + target.transform.forward * 0.5f - port.transform.position;
        body.velocity = stationBody.velocity;
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.SwitchAutoDocking", "frames 2");
        Assert.Equal(target, port.ConnectedTo);
        Assert.Equal(1, com.DockingState);
        Vector3 offset = ship.transform.position - stationBody.position;
        Run("hold W", "frames 20", "release W");
        Assert.True((offset - (ship.transform.position - stationBody.position)).magnitude < 0.01f);
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.SwitchAutoDocking", "frames 2");
        Assert.Null(port.ConnectedTo);
        Assert.Equal(-1, com.DockingState);
    }

    static void NewWorld(string ship)
    {
        NewWorldWith(ship);
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.ConnectToDockingPort \"Docking Port\"", "frames 1");
    }

    static string Cursor(Vector3 at)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(at);
        return System.FormattableString.Invariant($"mouse {s.x} {s.y}");
    }

    // Four ships of the player ask a station of two ports: the third and fourth see their place in the queue; when the
    // first one's time runs out the third gets its port and the countdown, the fourth moves up to the first place.
    [Fact]
    public void QueuedShipsSeeTheirPlaceAsTheQueueMovesThenTheCountdown()
    {
        NewWorld("Builder");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        DockingHubAI hub = ship.GetComponentInChildren<DockingPort>().ConnectedTo.transform.root.GetComponentInChildren<DockingHubAI>();
        hub.GetComponent<ModuleCore>().PartOf.shipIcon.Press();
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.SwitchAutoDocking", "frames 1", "call NpcDialogCore NpcDialogCore.OpenShipyard", "frames 1");
        for (int i = 0; i < 3; i++)
        {
            SpawnWindow.Global.GeneratedButtons[0].OnPointerClick();
            Run(Cursor(ship.transform.position + new Vector3(4 * i - 4, 0, -2.5f)), "frames 1", "click 0");
        }
        Run("call SpawnWindow SpawnWindow.Switch", "frames 1");
        var ships = new List<CommandModule>();
        for (int i = 0; i < 4; i++)
        {
            if (i > 0) Run("call ShipSwitcher ShipSwitcher.Next", "frames 1");
            ships.Add(ShipSwitcher.Global.ActiveComModule);
            Run("call NpcDialogCore NpcDialogCore.OpenPanel", "frames 1");
        }
        Assert.Equal(4, ships.Distinct().Count());
        Assert.Equal("Waiting to dock\nPosition in queue: 2", GameGUI.Global.DockingLabelText.text);

        hub.DockingTasks[0].RequestTime -= DockingHubAI.MaxTimeForDocking; // the first ship's two minutes are up
        Run("frames 3");
        Assert.Equal(-1, ships[0].DockingState);
        Assert.Equal(ships[2], hub.DockingTasks[0].ReservedForComModule);
        Assert.Equal("Waiting to dock\nPosition in queue: 1", GameGUI.Global.DockingLabelText.text);
        Run("call ShipSwitcher ShipSwitcher.Previous", "frames 1");
        Assert.StartsWith("Docking in\n00:01:5", GameGUI.Global.DockingLabelText.text);
    }

    // The tug buys a crew module at the station, set out ahead of its grabber; the tractor beam pulls it into the open
    // claws on auto grab, which hold it against the beam's full force until opened; beyond its range the beam lets go.
    [Fact]
    public void TheGrabberHoldsWhatTheTractorBeamPullsInFrontOfItUntilOpened()
    {
        NewWorld("Tug");
        ShipCore tug = ShipSwitcher.Global.ActiveShipCore;
        Grabber grabber = tug.GetComponentInChildren<Grabber>();
        TractorBeam tractor = tug.GetComponentInChildren<TractorBeam>();
        Transform claws = grabber.transform;
        tug.GetComponentInChildren<DockingPort>().ConnectedTo.moduleCore.PartOf.shipIcon.Press();
        Run("frames 1", "call NpcDialogCore NpcDialogCore.OpenShipyard", "frames 1", "call \"Crew Module\" ModuleBuildButton.OnPointerClick",
            Cursor(claws.position + claws.forward * 3), "frames 1", "click 0", "call SpawnWindow SpawnWindow.Switch",
            "call \"Ship of faction 1000/Docking Port\" DockingPort.SwitchAutoDocking", "frames 1");
        Transform box = Object.FindObjectsOfType<CrewModule>().First(c => c.transform.root != tug.transform && c.GetComponent<ModuleCore>().isMine).transform;
        Run(Cursor(claws.position), "frames 1", "click 0", "call \"Auto grab\" FunctionHotkey.CallFunction",
            Cursor(tractor.transform.position), "frames 1", "click 0", "call \"Manual mode\" FunctionHotkey.CallFunction",
            Cursor(box.position), "frames 1", "hold Mouse0", "frames 1", Cursor(claws.position + claws.forward), "frames 20");
        Assert.Equal(box, grabber.ConnectedTo);
        Vector3 held = box.position - claws.position;
        Run(Cursor(claws.position + claws.forward * 4), "frames 10");
        Assert.Equal(tractor.MaxForce, tractor.ForceVector.magnitude, 2);
        Assert.True((held - (box.position - claws.position)).magnitude < 0.01f);

        Run("release Mouse0", Cursor(claws.position), "frames 1", "click 0", "call \"Open claws\" FunctionHotkey.CallFunction",
            Cursor(box.position), "frames 1", "hold Mouse0", "frames 1", Cursor(claws.position + claws.forward * 4), "frames 10");
        Assert.Null(grabber.ConnectedTo);
        Assert.True((box.position - claws.position).magnitude > held.magnitude + 0.5f);
        Assert.NotNull(tractor.GrabbedObject);
        box.root.position = tractor.transform.position + claws.forward * (tractor.MaxDistance + 1); // drifted out of range
        Run("frames 1");
        Assert.Null(tractor.GrabbedObject);
    }
}
