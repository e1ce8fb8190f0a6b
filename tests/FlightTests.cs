/*
 * Flight tests. Under held thrust a ship must gain forward speed, cover forward distance and spend
 * fuel and power. After a pause, the time controls must run at the factor their label shows. An
 * angular accelerometer added to a spinning ship must report acceleration with the spin's sign.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class FlightTests : PlayerTest
{
    [Fact]
    public void HeldThrustMovesTheShipForwardAndUsesFuel()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call PlayerRespawner PlayerRespawner.Respawn 0", "frames 5");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        Rigidbody body = ship.GetComponent<Rigidbody>();
        Storage tank = ship.Storages.First(s => s.ContentID == 11);
        // Velocity, position and forward axis are taken before thrust, so the asserts measure only
        // the change over 50 frames.
        Vector3 forward = ship.CommandModules[0].transform.forward, v0 = body.velocity, p0 = body.position;

        Run("hold W", "frames 50", "release W");

        Assert.InRange(Vector3.Dot(body.velocity - v0, forward), 1f, 2f);
        Assert.True(Vector3.Dot(body.position - p0 - v0, forward) > 0.3f);
        // The tank is read against 100, so the fuel used must lie between 0.3 and 1.
        Assert.InRange(100 - tank.ContentVolume, 0.3f, 1f);
        Assert.True(ship.CurrentPowerCapacity < 100);
    }

    [Fact]
    public void AfterAPauseTimeRunsAtTheLabelledFactor()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5",
            "key RightBracket", "key Pause", "key Pause", "frames 1");
        TimeControl time = Object.FindObjectOfType<TimeControl>();
        Assert.Equal(2, time.TimeSlowDownFactor);
        Run("key Pause", "key RightBracket", "frames 1");
        Assert.Equal("x4", time.MultiplierText.text);
        Assert.Equal(4, time.TimeSlowDownFactor);
        Assert.Equal(0.08f, Time.fixedDeltaTime);
    }

    // Held D spins the ship up: the accelerometer on it measures the spin's change with the spin's own sign.
    [Fact]
    public void TheAccelerometerMeasuresASpinUpWithTheSpinsSign()
    {
        AngularAccelerometer meter = NewWorldWith("Shuttle", 5).gameObject.AddComponent<AngularAccelerometer>();
        Run("hold D", "frames 60", "release D");
        Assert.NotEqual(0f, meter.CurrentAngularVelocity.y);
        // Equal signs of velocity and acceleration on the y axis mean the spin is growing, not
        // slowing.
        Assert.Equal(Mathf.Sign(meter.CurrentAngularVelocity.y), Mathf.Sign(meter.AngularAccelerationDeg.y));
    }
}
