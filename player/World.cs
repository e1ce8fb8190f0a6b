// The world's prefabs: the star, planets and asteroids of WorldCreator and the spawners, and what the
// world's generation, orbits and sectors need in the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        /// <summary>
        /// Unlike SceneObject, the part stays active and is parented at once. SetParent with false
        /// keeps its local coordinates.
        /// </summary>
        static GameObject WorldPart(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Star and planet prefabs share this shape, and the child named Ground becomes the body's
        /// GroundTransform.
        /// </summary>
        static Planet WorldBody(string name)
        {
            Planet body = WorldPart(name, PrefabHolder.transform, typeof(Rigidbody), typeof(ObjectID), typeof(NetworkView), typeof(Planet)).GetComponent<Planet>();
            body.GroundTransform = WorldPart("Ground", body.transform).transform;
            return body;
        }

        /// <summary>
        /// Only small asteroids also get HitPoints and ModuleCore. Each asteroid has its own Shards
        /// prefab and a child with a sphere collider as MeshAndCollider.
        /// </summary>
        static GameObject WorldAsteroid(string name, float radius, bool small)
        {
            GameObject go = WorldPart(name, PrefabHolder.transform, typeof(Rigidbody), typeof(Gravity), typeof(ObjectID), typeof(NetworkView));
            if (small) { go.AddComponent<HitPoints>(); go.AddComponent<ModuleCore>(); }
            AsteroidMineral rock = go.AddComponent<AsteroidMineral>();
            rock.Radius = radius;
            rock.Small = small;
            rock.MeshAndCollider = WorldPart("MeshAndCollider", go.transform, typeof(SphereCollider)).transform;
            rock.ShardsPrefab = WorldPart("Shards", PrefabHolder.transform);
            return go;
        }

        /// <summary>
        /// Orbit and gravity circles are a LineRenderer paired with a CircleRenderer.
        /// </summary>
        static Transform WorldCircle(string name) => WorldPart(name, PrefabHolder.transform, typeof(LineRenderer), typeof(CircleRenderer)).transform;

        static WorldCreator.ResourceArea WorldArea(params string[] names) => new WorldCreator.ResourceArea { Resources = names };

        static partial void BuildWorld(List<GameObject> roots)
        {
            WorldCreator world = Get<WorldCreator>();
            world.StarPrefab = WorldBody("Star");
            world.StarPrefab.isStar = true;
            world.PlanetPrefab = WorldBody("Planet");
            // Enumerable.Repeat fills all 29 slots with the same single GameObject, so every
            // planet model entry is one object.
            world.Planets = Enumerable.Repeat(WorldPart("Planet Model", PrefabHolder.transform, typeof(MeshFilter)), 29).ToArray();
            world.Areas = new[] { WorldArea("C", "Fe", "Co", "Cu"), WorldArea("Al", "Si", "Ti"),
                WorldArea("C", "Al", "Si", "Ag", "Ti", "Fe", "Co", "Ni", "Cu", "Nb", "Ice", "U"), WorldArea("U") };
            world.GenerateStations = true;
            // The static spawner is a child of WorldCreator, with radii from 2500 to 5000.
            world.AsteroidSpawnerStatic = WorldPart("AsteroidSpawnerStatic", world.transform, typeof(AsteroidSpawner)).GetComponent<AsteroidSpawner>();
            world.AsteroidSpawnerStatic.MinRadius = 2500;
            world.AsteroidSpawnerStatic.MaxRadius = 5000;
            // One array goes to both spawners, so they share it: index 0 is the large asteroid of
            // radius 10 and index 1 the small one of radius 2.
            world.AsteroidSpawnerStatic.AsteroidsPrefabs = Get<AsteroidSpawnerOrbital>().AsteroidPrefabs =
                new[] { WorldAsteroid("Asteroid", 10, false), WorldAsteroid("Small Asteroid", 2, true) };
            OrbitRendererCore orbits = Get<OrbitRendererCore>();
            orbits.GravityCirclePrefab = WorldCircle("GravityCircle");
            orbits.PlanetOrbitPrefab = WorldCircle("PlanetOrbit");
            // The trajectory prefab holds its LineRenderer and the periapsis and apoapsis markers
            // as children, so every clone brings them along.
            OrbitTrajectoryRenderer line = WorldPart("OrbitTrajectoryRenderer", PrefabHolder.transform, typeof(OrbitTrajectoryRenderer)).GetComponent<OrbitTrajectoryRenderer>();
            line.Line = WorldPart("Line", line.transform, typeof(LineRenderer), typeof(ScreenScaleLine)).GetComponent<LineRenderer>();
            line.PeriapsisMarker = WorldPart("PeriapsisMarker", line.transform).transform;
            line.ApoapsisMarker = WorldPart("ApoapsisMarker", line.transform).transform;
            orbits.OrbitTrajectoryRendererPrefab = line;
            WarpDriveController warp = Get<WarpDriveController>();
            // The warp arrival object and the camera's temporary target are bare rigidbody
            // prefabs.
            warp.ArrivalObject = WorldPart("ArrivalObject", PrefabHolder.transform, typeof(Rigidbody), typeof(OrbitTrajectory)).GetComponent<Rigidbody>();
            warp.TargetHandlerAeroMode = WorldPart("TargetHandlerAeroMode", PrefabHolder.transform).transform;
            Get<CameraController>().TempTargetPrefab = WorldPart("TempTarget", PrefabHolder.transform, typeof(Rigidbody)).GetComponent<Rigidbody>();
        }

        // The scene holds the resource list as generated in the editor (nothing generates it at start),
        // with the English names; WorldCreator.Start resolves the areas' names through it.
        // Its colours (one hue per material) tint the mining label, the asteroid's sector arcs and its panel.
        static partial void SetupWorld()
        {
            // Hues i/17 for i = 0..16 stay below 1, so the first colour (hue 0) and the last (hue
            // 16/17) differ. Colors is filled before Generate runs.
            Get<ResourcesList>().Colors = Enumerable.Range(0, 17).Select(i => Color.HSVToRGB(i / 17f, 0.7f, 1)).ToArray();
            Get<ResourcesList>().Generate();
        }
    }
}
