using System.Collections.Generic;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class OrbitsTests : PlayerTest
{
    static ShipCore Surveyor()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Surveyor Button.OnSubmit null", "frames 5");
        return ShipSwitcher.Global.ActiveShipCore;
    }

    static void Click(Transform t)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(t.position);
        Run("mouse " + p.x + " " + p.y, "frames 1", "click 0");
        Assert.Same(t, SelectionManager.Selected);
    }

    static string Notification => NotificationManager.Global.Label.text;

    [Fact]
    public void TheSurveyorKeepsItsOrbitAndWarpsWithTheBodiesInItsBubbleToTheClickedTarget()
    {
        ShipCore ship = Surveyor();
        OrbitTrajectory orbit = ship.GetComponent<OrbitTrajectory>();
        Assert.Equal("STABLE", orbit.orbitParamCP.Trajectory.text);
        Assert.Equal(System.Math.Round(orbit.Periapsis).ToString(), orbit.orbitParamCP.Periapsis.text);

        // The target follows the cursor until the click.
        WarpDrive warp = ship.GetComponentInChildren<WarpDrive>();
        Click(warp.transform);
        Transform target = WarpDriveController.Global.Handler.transform;
        Run("call \"Set target\" FunctionHotkey.CallFunction", "mouse 1000 500", "frames 2");
        Vector3 first = target.position;
        Run("mouse 1100 600", "frames 2", "click 0");
        Vector3 clicked = target.position;
        Assert.True((clicked - first).magnitude > 0.5f);
        Run("mouse 640 360", "frames 2");
        Assert.Same(warp.transform, SelectionManager.Selected);
        Assert.Equal(clicked, target.position);
        Assert.Equal(clicked, warp.ArrivalPos);

        // A body across the bubble's edge stops the charge; after the cooldown, a wider bubble takes it along.
        Rigidbody body = ship.GetComponent<Rigidbody>();
        Vector3 away = warp.transform.position - ship.transform.position;
        away.y = 0;
        GameObject rock = new GameObject("Rock");
        rock.transform.position = warp.transform.position + away.normalized * 5;
        rock.AddComponent<SphereCollider>().radius = 0.5f;
        rock.AddComponent<Rigidbody>().velocity = body.velocity;
        rock.AddComponent<Gravity>();
        Run("call Jump FunctionHotkey.CallFunction", "frames 2");
        Assert.False(warp.Charging);
        Assert.Contains(LocalizationCore.GetTextByID(410) + " Rock", Notification);

        Run("call RadiusSlider Slider.set_value 8", "frames 50");
        Assert.InRange(orbit.Eccentricity, 0, 0.005f);
        Run("call Jump FunctionHotkey.CallFunction", "frames 25");
        Assert.True(warp.Charging);
        Assert.Equal(warp.TotalPower / warp.ChargeTime, warp.powerConsumer.Consumption, 4);
        Assert.True(warp.powerConsumer.Consumption > 0 && ship.TotalPowerConsumption > warp.powerConsumer.Consumption);
        Vector3 shipOffset = ship.transform.position - warp.transform.position, rockOffset = rock.transform.position - warp.transform.position;
        for (int i = 0; i < 50 && warp.Charging; i++) Run("frames 1");
        Assert.Equal(0, Vector3.Distance(warp.ArrivalPos, warp.transform.position), 1);
        Assert.Equal(0, Vector3.Distance(shipOffset, ship.transform.position - warp.transform.position), 1);
        Assert.Equal(0, Vector3.Distance(rockOffset, rock.transform.position - warp.transform.position), 1);
        Assert.Equal(warp.TargetVelocity, rock.GetComponent<Rigidbody>().velocity);

        Run("call Jump FunctionHotkey.CallFunction", "frames 1");
        Assert.False(warp.Charging);
        Assert.Contains("recharging", Notification);
    }

    [Fact]
    public void TheOwnersRadarSwitchHidesWhatItShowed()
    {
        var exceptions = new List<string>();
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
        Application.logMessageReceived += log;
        try
        {
            ShipCore ship = Surveyor();
            Radar radar = ship.GetComponentInChildren<Radar>();
            Assert.Contains(radar.TrackedObjects, v => v.GetComponent<AsteroidMineral>() != null);
            Assert.NotEmpty(Object.FindObjectsOfType<ObjectIcon>());

            Click(radar.moduleCore.transform);
            Run("call \"Radar on/off\" FunctionHotkey.CallFunction", "frames 2");
            Assert.False(radar.Active);
            Assert.Empty(radar.TrackedObjects);
            Assert.Empty(Object.FindObjectsOfType<VisibleOnRadar>());
            Assert.Empty(Object.FindObjectsOfType<ObjectIcon>());
            Assert.DoesNotContain(exceptions, e => e.Contains("VisibleOnRadar"));
        }
        finally { Application.logMessageReceived -= log; }
    }
}
