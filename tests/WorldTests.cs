/*
 * Checks world generation for a new singleplayer world, both with orbital mechanics and without
 * them. It covers the star, the planets on their orbits or placed at fixed distances, asteroids
 * whose resource ids are real, and stations with docking AI, buy orders and quests.
 * AssertRealResources is shared by both generation tests. The last test compares per-area resource
 * lists from WorldCreator.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class WorldTests : PlayerTest
{
    static void CreateWorld() => Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
        "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld");

    static void AssertRealResources(AsteroidMineral[] rocks)
    {
        Assert.NotEmpty(rocks);
        // Every resource id on every asteroid must index into the resource list.
        Assert.All(rocks.SelectMany(a => a.Id), id => Assert.InRange(id, 0, ResourcesList.Global.AllResources.Count - 1));
    }

    [Fact]
    public void NewWorldGeneratesTheStarSystemWithOrbitsAsteroidsAndStations()
    {
        CreateWorld();
        Planet[] bodies = StarSystem.Global.Planets;
        Planet star = bodies[0];
        Assert.True(GameManager.Global.GameStarted);
        Assert.Equal(6, bodies.Length);
        Assert.Equal(Vector3.zero, star.transform.position);
        // The star's mass is the volume of a sphere of radius 200 times 0.05 times the StarMass
        // setting. With StarMass 1, that is 4/3 × π × 8,000,000 × 0.05, about 1,675,516.
        Assert.Equal(Mathf.PI * 200 * 200 * 200 * 4 / 3 * 0.05f * GameSettings.Global.StarMass, star.Mass, 0);
        Assert.All(bodies.Skip(1), p => { Assert.Same(star, p.GetComponent<OrbitOnRails>().CenterPlanet); Assert.NotEmpty(p.Asteroids); });
        // The star's own asteroids draw only from the resources of Areas[2].
        Assert.All(star.Asteroids.SelectMany(a => a.Id), id => Assert.Contains(id, WorldCreator.Global.Areas[2].ResourcesID));
        AssertRealResources(Object.FindObjectsOfType<AsteroidMineral>());

        Vector3 before = bodies[1].transform.position;
        Run("frames 50");
        Assert.NotEqual(before, bodies[1].transform.position);
        Assert.Equal(Vector3.zero, star.transform.position);
        QuestsHolder[] stations = Object.FindObjectsOfType<QuestsHolder>();
        Assert.Equal(8, stations.Length);
        Assert.All(stations, s => { Assert.NotNull(s.GetComponent<DockingHubAI>()); Assert.NotEmpty(s.GetComponent<TradeManager>().BuyOrders); Assert.NotEmpty(s.AvailableQuests); });
    }

    [Fact]
    public void WithoutOrbitalMechanicsTheWorldHasSectorsDisksAndStaticAsteroids()
    {
        // Both flags are cleared before the world is created, so generation takes the path without
        // orbits.
        GameManager.Global.OrbitalMechanics = GameManager.Global.OrbitalMode = false;
        CreateWorld();
        Assert.Equal(32, StarSystem.Global.Sectors.Length);
        Assert.NotNull(StarSystem.Global.QuadSectors);
        // Distances are measured in the horizontal plane. The first four bodies after the star
        // must lie between 1000 and 2500, and the next three between 5000 and 6500.
        float[] radii = StarSystem.Global.Planets.Skip(1).Take(7).Select(p => new Vector2(p.transform.position.x, p.transform.position.z).magnitude).ToArray();
        Assert.All(radii.Take(4), r => Assert.InRange(r, 1000, 2500));
        Assert.All(radii.Skip(4), r => Assert.InRange(r, 5000, 6500));
        AsteroidMineral[] rocks = Object.FindObjectsOfType<AsteroidMineral>();
        Assert.All(rocks, a => Assert.True(a.Static));
        AssertRealResources(rocks);
        Assert.NotEmpty(Object.FindObjectsOfType<QuestsHolder>());
    }

    // The resources asked for an area type hold that area's own: area 0 (inner planets) gives its carbon, iron, cobalt, copper.
    [Fact]
    public void TheResourcesOfAnAreaTypeIncludeThatAreasOwn()
    {
        CreateWorld();
        // For area 0 the returned list equals the area's own list. For area 1, the area's own list
        // only has to be a subset of what is returned.
        Assert.Equal(WorldCreator.Global.Areas[0].ResourcesID, WorldCreator.Global.GetResourcesForAreaType(0));
        Assert.Subset(WorldCreator.Global.GetResourcesForAreaType(1).ToHashSet(), WorldCreator.Global.Areas[1].ResourcesID.ToHashSet());
    }
}
