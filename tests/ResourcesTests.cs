/*
 * Exercises the Workshop ship's resource chain through scripted input. It covers cable dragging
 * between connectors and storages, generator output and battery charge, the electrolysis rates, a
 * solar array across a save and load, and the Shift-drop transfer panel. Ship always resolves the
 * currently active ship. At finds a module by its GameObject name and returns the first component
 * of the requested type under it, so the helpers still work after a load replaces the ship.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class ResourcesTests : PlayerTest
{
    static ShipCore Ship => ShipSwitcher.Global.ActiveShipCore;
    /// <summary>
    /// First throws when no module has the given name, so a misspelled module fails the test right
    /// there.
    /// </summary>
    static T At<T>(string module) where T : Component => Ship.ConsistOfModules.First(m => m.name == module).GetComponentInChildren<T>();

    static string Mouse(string module)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(At<ModuleCore>(module).transform.position);
        // The casts drop the fractions, because the mouse command is given whole pixel positions.
        return $"mouse {(int)p.x} {(int)p.y}";
    }

    // A drag with the left button from one module's connector to another module (or to the screen's empty corner).
    static void Drag(string from, string to) =>
        Run(Mouse(from), "frames 2", "hold Mouse0", "frames 2", to == null ? "mouse 1260 20" : Mouse(to), "frames 2", "release Mouse0", "frames 2");

    static void Workshop() => NewWorldWith("Workshop", 5);

    [Fact]
    public void ACableDraggedToTheUraniumRunsTheGeneratorWhoseSurplusChargesTheBattery()
    {
        Workshop();
        Run("call GameGUI GameGUI.SetShowConnectors true", "frames 2");
        Connector cable = At<Connector>("Generator");
        Drag("Generator", "Command Module");
        // A drop on the command module must leave the cable unconnected.
        Assert.Null(cable.ConnectedTo);

        Drag("Generator", "Uranium");
        Assert.Same(At<Storage>("Uranium"), cable.ConnectedTo);
        Assert.True(cable.ConnectorRendererInstance.ConnectorLine.enabled);
        // Volume and charge are recorded before the 25 frames, so the asserts below measure only
        // what those frames did.
        float uranium = At<Storage>("Uranium").ContentVolume, charge = Ship.CurrentPowerCapacity;
        Run("frames 25");
        Assert.Equal(10, At<PowerSource>("Generator").CurrentOutput);
        // Over 25 frames the uranium must fall by between 0.004 and 0.01.
        Assert.InRange(At<Storage>("Uranium").ContentVolume, uranium - 0.01f, uranium - 0.004f);
        Assert.True(Ship.CurrentPowerCapacity > charge + 3);
        Assert.Equal("100", ShipSwitcher.Global.PowerMonitor.Max.text);
        Assert.True(float.Parse(ShipSwitcher.Global.PowerMonitor.Income.text) >= 10);

        // A drop on nothing detaches the cable at once. One more frame is needed before the
        // generator's output drops to 0.
        Drag("Generator", null);
        Assert.Null(cable.ConnectedTo);
        Run("frames 1");
        Assert.Equal(0, At<PowerSource>("Generator").CurrentOutput);
    }

    [Fact]
    public void TheElectrolyzerTurnsIceIntoHydrogenAndOxygenOncePerStep()
    {
        Workshop();
        float ice = At<Storage>("Ice").ContentVolume, hydrogen = At<Storage>("Hydrogen").ContentVolume, oxygen = At<Storage>("Oxygen").ContentVolume;
        Run("frames 10");
        // Ten frames take 0.2 of ice and add 0.1333 of hydrogen and 0.0667 of oxygen, to three
        // decimals. The two products split 2 to 1 and add up to the 0.2 consumed.
        Assert.Equal(0.2f, ice - At<Storage>("Ice").ContentVolume, 3);
        Assert.Equal(0.1333f, At<Storage>("Hydrogen").ContentVolume - hydrogen, 3);
        Assert.Equal(0.0667f, At<Storage>("Oxygen").ContentVolume - oxygen, 3);
    }

    [Fact]
    public void TheSolarArrayKeepsItsDirectionThroughASaveAndLoad()
    {
        Workshop();
        // Switches the array's direction, then opens the in-game menu with Escape and saves under
        // the name Plant.
        Run("call \"Solar Array\" SolarPanel.SwitchDirection", "frames 1", "key Escape", "call GameGUI GameGUI.OpenSaveMenuFromIngameMenu",
            "type InputFieldSaveFileName Plant", "call SelectWorldWindow SelectWorldWindow.Save");
        GameManager before = GameManager.Global;
        Run("frames 1", "call GameGUI GameGUI.OpenLoadMenuFromIngameMenu", "frames 1", "call Plant SaveFileIcon.Click", "call SelectWorldWindow SelectWorldWindow.Load");
        // Loading replaces the global GameManager, so the loop waits, for at most 200 frames,
        // until a different one exists and has started.
        for (int i = 0; i < 200 && (GameManager.Global == before || !GameManager.Global.GameStarted); i++) Commands.Frames(1);
        Run("frames 2");

        SolarPanel array = At<SolarPanel>("Solar Array");
        Assert.True(array.Direction);
        Assert.Equal(35, array.TargetAngle);
        // The direction must survive the load both as the flag and as the vector matching the
        // array's facing.
        Assert.Equal(array.transform.forward, array.DirectionVector);
    }

    // A drop with Shift held opens the transfer panel; its texts were overwritten with 0 and the slider's maximum.
    [Fact]
    public void AShiftDropShowsWhatStaysAndWhatTheTargetWillHold()
    {
        Workshop();
        Run("call GameGUI GameGUI.SetShowStorages true", "frames 2");
        Storage from = At<Storage>("Uranium"), to = At<Storage>("Ammo");
        // Shift is held after the cursor is over Ammo and before the release. The slider is set to
        // 10 after Shift is let go.
        Run(Mouse("Uranium"), "frames 1", "hold Mouse0", "frames 1", Mouse("Ammo"), "frames 1", "hold LeftShift", "frames 1",
            "release Mouse0", "frames 1", "release LeftShift", "call AmountSlider Slider.set_value 10", "frames 1");
        ResourceTransferPanel panel = Scene.Get<ResourceTransferPanel>();
        Assert.Same(from, panel.From);
        Assert.Equal("40", panel.AmountA.text);
        Assert.Equal("10", panel.AmountB.text);
    }

    // A cable dragged on to another storage left the first one pointing at it; its curve had no point at its start.
    [Fact]
    public void ACableMovedToAnotherStorageLetsGoOfTheFirstAndItsCurveStartsAtTheConnector()
    {
        Workshop();
        Run("call GameGUI GameGUI.SetShowConnectors true", "frames 2");
        Connector cable = At<Connector>("Generator");
        Drag("Generator", "Uranium");
        Drag("Generator", "Food");

        Assert.Same(At<Storage>("Food"), cable.ConnectedTo);
        // Both ends of the link must agree, and the first storage must no longer point back at the
        // cable.
        Assert.Same(cable, At<Storage>("Food").ConnectedToMe);
        Assert.Null(At<Storage>("Uranium").ConnectedToMe);
        BezierQubic curve = cable.ConnectorRendererInstance.bezierQubic;
        // The curve's first control point must be where the curve evaluates at 0.
        Assert.Equal(curve.Points[0], curve.GetPoint(0));
    }
}
