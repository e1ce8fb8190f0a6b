/*
 * Checks the respawn flow of a new singleplayer world. The first ship offered must spawn in orbit
 * of the starting planet with two crew. When the space is blocked, no ship spawns and the panel
 * stays up, so a later try can still succeed. Both tests press the respawn panel's first button
 * through ChooseFirstShip after NewWorld.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RespawnTests : PlayerTest
{
    static void NewWorld() => Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
        "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5");

    // The respawn panel's first button, as PlayerRespawnPanel.Regenerate wires it.
    static void ChooseFirstShip()
    {
        // The button's onClick is invoked directly rather than clicked, and five frames are given
        // for the spawn.
        Scene.Get<PlayerRespawner>().RespawnLabel.ButtonsHolder.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Commands.Frames(5);
    }

    [Fact]
    public void TheChosenShipSpawnsInOrbitOfTheStartingPlanetWithTwoCrew()
    {
        NewWorld();
        Assert.True(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        ChooseFirstShip();

        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        Assert.NotNull(ship);
        Assert.Equal(GameManager.Global.MyFactionID, ship.CommandModules[0].moduleCore.Faction);
        Assert.Equal(2, ship.CrewOnBoard.Length);
        Assert.Same(ship.CommandModules[0].transform, CameraController.Global.Target);
        Planet start = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet];
        // The ship must be between the atmosphere and the edge of the planet's gravity.
        Assert.InRange(Vector3.Distance(ship.transform.position, start.transform.position), start.AtmosphereRadius, start.GravityRadius);
        // A non-zero velocity relative to the planet shows the ship was given orbital motion and
        // is not at rest beside it.
        Assert.True((ship.GetComponent<Rigidbody>().velocity - start.VelocityVector).magnitude > 0);
        Assert.False(Scene.Get<PlayerRespawner>().WaitingForNewShip);
    }

    [Fact]
    public void NoShipSpawnsWhereThereIsNoFreeSpace()
    {
        NewWorld();
        Planet start = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet];
        GameObject rock = new GameObject("Rock");
        // A collider of radius 50 placed 100 beyond the atmosphere on the x axis blocks the place
        // a ship would be spawned.
        rock.transform.position = start.transform.position + new Vector3(start.AtmosphereRadius + 100, 0, 0);
        rock.AddComponent<SphereCollider>().radius = 50;
        ChooseFirstShip();

        Assert.Null(ShipSwitcher.Global.ActiveShipCore);
        Assert.Empty(Object.FindObjectsOfType<CommandModule>().Where(c => c.moduleCore.Faction == GameManager.Global.MyFactionID));

        // The request ended without an answer, so the player kept waiting with no ship and no panel.
        Assert.True(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        // Destroy takes effect at the end of the frame, so one frame runs before the retry.
        Object.Destroy(rock);
        Commands.Frames(1);
        ChooseFirstShip();
        Assert.NotNull(ShipSwitcher.Global.ActiveShipCore);
    }
}
