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
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Builder Button.OnSubmit null", "frames 2");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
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
}
