/*
 * Drives a headless player through scripted input batches (mouse moves, frames, clicks, hotkey
 * calls) to check a Surveyor ship's orbit readout, warp targeting and charging, the polar grid's
 * turning, and how the radar shows and hides foreign ships. Each test starts a fresh world through
 * NewWorldWith. It then alternates Run batches with assertions on live scene objects, so the
 * number of frames run before each check is part of what is tested. Click is the shared way to
 * select an object, and it fails the test at once if the selection lands elsewhere.
 */
using System.Collections.Generic;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class OrbitsTests : PlayerTest
{
    static ShipCore Surveyor()
    {
        return NewWorldWith("Surveyor", 5);
    }

    static void Click(Transform t)
    {
        // The world position is projected through the main camera so that the mouse command lands
        // on the object. One frame lets the hover register before the click.
        Vector3 p = Camera.main.WorldToScreenPoint(t.position);
        Run("mouse " + p.x + " " + p.y, "frames 1", "click 0");
        Assert.Same(t, SelectionManager.Selected);
    }

    /// <summary>
    /// The label can hold more than one message, so the tests check it with Contains rather than
    /// equality.
    /// </summary>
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
        // The handler is read before the hotkey runs, but it is the same transform the set-target
        // mode moves. Two frames let it follow the cursor to 1000,500.
        Run("call \"Set target\" FunctionHotkey.CallFunction", "mouse 1000 500", "frames 2");
        Vector3 first = target.position;
        Run("mouse 1100 600", "frames 2", "click 0");
        Vector3 clicked = target.position;
        // The cursor moved from 1000,500 to 1100,600, so a shift of more than half a unit shows
        // the target tracked it until the click.
        Assert.True((clicked - first).magnitude > 0.5f);
        // After the click the cursor moves again. The target and ArrivalPos must stay at the
        // clicked point, and the warp drive must stay selected.
        Run("mouse 640 360", "frames 2");
        Assert.Same(warp.transform, SelectionManager.Selected);
        Assert.Equal(clicked, target.position);
        Assert.Equal(clicked, warp.ArrivalPos);

        // A body across the bubble's edge stops the charge; after the cooldown, a wider bubble takes it along.
        Rigidbody body = ship.GetComponent<Rigidbody>();
        // The offset from the ship to the drive, flattened onto the horizontal plane, points
        // outward past the drive. The rock sits 5 units along it, beyond the drive.
        Vector3 away = warp.transform.position - ship.transform.position;
        away.y = 0;
        GameObject rock = new GameObject("Rock");
        rock.transform.position = warp.transform.position + away.normalized * 5;
        rock.AddComponent<SphereCollider>().radius = 0.5f;
        // Matching the ship's velocity keeps the rock in the same place relative to the ship over
        // the following frames.
        rock.AddComponent<Rigidbody>().velocity = body.velocity;
        rock.AddComponent<Gravity>();
        Run("call Jump FunctionHotkey.CallFunction", "frames 2");
        Assert.False(warp.Charging);
        // The refusal message is the localized text followed by the body's GameObject name.
        Assert.Contains(LocalizationCore.GetTextByID(410) + " Rock", Notification);

        // The planets move; the polar grid turns at the orbital rate of its middle radius.
        Planet planet = orbit.CenterPlanet;
        Vector3 planetAt = planet.transform.position;
        // The grid's rotation is sampled right after the switch, so the 50 frames below measure
        // only its turning.
        Run("call GameGUI GameGUI.SwitchRadialGridForNearestPlanet", "frames 1");
        PolarGrid grid = planet.PolarGrids[0];
        Quaternion turned = grid.transform.rotation;
        Run("call RadiusSlider Slider.set_value 8", "frames 50");
        // The expected angle is 360 divided by the orbital period at the radius halfway between
        // InnerRadius and OuterRadius, around the planet's mass. It is compared with the angle
        // turned to one decimal place.
        Assert.Equal(360 / Utility.GetOrbitalPeriod((grid.InnerRadius + grid.OuterRadius) / 2, planet.Mass), Quaternion.Angle(turned, grid.transform.rotation), 1);
        Assert.True(Vector3.Distance(planetAt, planet.transform.position) > 10);
        // An eccentricity below 0.005 shows the ship's orbit stayed close to circular while the
        // planet moved more than 10 units.
        Assert.InRange(orbit.Eccentricity, 0, 0.005f);
        Run("call Jump FunctionHotkey.CallFunction", "frames 25");
        Assert.True(warp.Charging);
        // While charging, the consumer draws TotalPower spread evenly over ChargeTime, to four
        // decimals. The ship's total must also include other consumers.
        Assert.Equal(warp.TotalPower / warp.ChargeTime, warp.powerConsumer.Consumption, 4);
        Assert.True(warp.powerConsumer.Consumption > 0 && ship.TotalPowerConsumption > warp.powerConsumer.Consumption);
        // Both offsets are taken relative to the drive before arrival. They must be kept within a
        // unit afterwards, which shows the ship and the rock travelled with the drive.
        Vector3 shipOffset = ship.transform.position - warp.transform.position, rockOffset = rock.transform.position - warp.transform.position;
        // Single frames run until the charge ends, capped at 50, so a charge that never ends fails
        // the following asserts instead of looping forever.
        for (int i = 0; i < 50 && warp.Charging; i++) Run("frames 1");
        Assert.Equal(0, Vector3.Distance(warp.ArrivalPos, warp.transform.position), 1);
        Assert.Equal(0, Vector3.Distance(shipOffset, ship.transform.position - warp.transform.position), 1);
        Assert.Equal(0, Vector3.Distance(rockOffset, rock.transform.position - warp.transform.position), 1);
        // The rock inside the bubble leaves with exactly the drive's TargetVelocity.
        Assert.Equal(warp.TargetVelocity, rock.GetComponent<Rigidbody>().velocity);

        // A jump requested one frame after arrival falls within the cooldown, so it must be
        // refused.
        Run("call Jump FunctionHotkey.CallFunction", "frames 1");
        Assert.False(warp.Charging);
        Assert.Contains("recharging", Notification);
    }

    // The owner's radar switch reached only other peers (Radar.cs:240).
    [Fact]
    public void TheOwnersRadarSwitchHidesTheForeignShipsItShowed()
    {
        var exceptions = new List<string>();
        // Exceptions raised inside the game's frames would not fail the test by themselves, so
        // they are collected here. The handler is removed in finally so that later tests do not
        // add to this list.
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
        Application.logMessageReceived += log;
        try
        {
            ShipCore ship = Surveyor();
            Run("call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 60");
            Radar radar = ship.GetComponentInChildren<Radar>();
            // Enemies are picked by the faction of their first module, and the test spawn must
            // yield exactly two.
            ShipCore[] enemies = Object.FindObjectsOfType<ShipCore>().Where(s => s.ConsistOfModules[0].Faction == 3).ToArray();
            Assert.Equal(2, enemies.Length);
            // Before the switch, both enemies and every one of their modules are visible, and each
            // has an ObjectIcon connected to it.
            Assert.All(enemies, e => Assert.True(e.isVisible && e.ConsistOfModules.All(m => m.GetIsVisible())));
            Assert.All(enemies, e => Assert.Contains(Object.FindObjectsOfType<ObjectIcon>(), i => i.ConnectedTo.gameObject == e.gameObject));

            Click(radar.moduleCore.transform);
            Run("call \"Radar on/off\" FunctionHotkey.CallFunction", "frames 2");
            Assert.False(radar.Active);
            Assert.Empty(radar.TrackedObjects);
            // Switching off must hide every module of both enemies and destroy all icons, not only
            // empty the tracked list.
            Assert.All(enemies, e => Assert.False(e.ConsistOfModules.Any(m => m.GetIsVisible())));
            Assert.Empty(Object.FindObjectsOfType<ObjectIcon>());
            Assert.DoesNotContain(exceptions, e => e.Contains("VisibleOnRadar"));
        }
        finally { Application.logMessageReceived -= log; }
    }

    // A ship that left the radar's range while low power had shrunk it stayed shown: the exit was measured against the
    // full radius.
    [Fact]
    public void AShipLeavingTheRadarsShrunkenRangeIsHidden()
    {
        ShipCore ship = Surveyor();
        Run("call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 60");
        Radar radar = ship.GetComponentInChildren<Radar>();
        ShipCore enemy = Object.FindObjectsOfType<ShipCore>().First(s => s.ConsistOfModules[0].Faction == 3);
        // Places the enemy on the x axis at the given distance from the radar, then gives tracking
        // three frames to update.
        void Put(float distance)
        {
            enemy.transform.position = radar.transform.position + new Vector3(distance, 0, 0);
            Run("frames 3");
        }
        // Twice the full radius starts the enemy outside any range.
        Put(2 * radar.TrackingRadius);
        while (radar.TimeToNextPowerCheck < 1.5f) Run("frames 1");
        radar.SetCurrentTrackingRadius(radar.TrackingRadius / 2); // as the power check does at half supply
        // A quarter of the full radius lies inside the halved radius, so the enemy must be shown.
        Put(radar.TrackingRadius / 4);
        Assert.True(enemy.isVisible);

        // Three quarters lies inside the full radius but outside the halved one. With a full
        // radius of 100, the shrunken range is 50 and the enemy sits at 75, so it must be hidden.
        Put(radar.TrackingRadius * 3 / 4);
        Assert.False(enemy.isVisible);
    }
}
