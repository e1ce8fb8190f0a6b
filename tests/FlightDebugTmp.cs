using System;
using System.IO;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class FlightDebugTmp : PlayerTest
{
    [Fact]
    public void Debug()
    {
        foreach (string l in File.ReadAllLines("/tmp/full.txt")) { if (l.StartsWith("mouse 640 292")) break; Commands.Run(l); }
        foreach (ModuleWarningGUI w in UnityEngine.Object.FindObjectsOfType<ModuleWarningGUI>()) Console.WriteLine($"W {w.transform.position} {w.ConnectedModuleCore} {w.TextToDisplay} {((RectTransform)w.transform).rect}");
        Commands.Run("mouse 640 292");
        Console.WriteLine("over " + UnityEngine.EventSystems.EventSystem.HostPointerOver);
        Commands.Run("frames 2");
        Console.WriteLine("on " + GuiRaycaster.CursorOn + " label " + OnHoverInfoDisplayer.Global.Label.text + " " + OnHoverInfoDisplayer.Global.Label.enabled);
    }
}
