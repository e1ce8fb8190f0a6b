using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places asteroids on a ring round transform.position; with orbital mechanics each one orbits the
/// nearest planet on rails. PrefabID is the index in AsteroidPrefabs, so a saved world loads them again.
/// </summary>
public class AsteroidSpawnerOrbital : MonoBehaviour
{
    public static AsteroidSpawnerOrbital Global;

    public GameObject[] AsteroidPrefabs;
    public int AreaType;
    public bool GenerateSmall;
    public float InnerRadius;
    public float OuterRadius;
    public float ScaleMultiplier = 1;
    public int Amount;

    void Awake()
    {
        Global = this;
    }

    public AsteroidMineral[] Generate()
    {
        AsteroidMineral[] Result = new AsteroidMineral[Amount];
        for (int i = 0; i < Amount; i++)
        {
            float Angle = Random.Range(0, 2 * Mathf.PI);
            float Distance = Random.Range(InnerRadius, OuterRadius);
            Vector3 Pos = transform.position + new Vector3(Mathf.Sin(Angle), 0, Mathf.Cos(Angle)) * Distance;
            Result[i] = Create(Pos, GenerateSmall);
        }
        return Result;
    }

    public AsteroidMineral SpawnAsteroid(Vector3 Pos)
    {
        // Replaces a mined out small asteroid
        AsteroidMineral NewAsteroid = Create(Pos, true);
        GameManager.Global.ReallocateSpecificObject(NewAsteroid.gameObject);
        return NewAsteroid;
    }

    AsteroidMineral Create(Vector3 Pos, bool Small)
    {
        AsteroidMineral NewAsteroid = Place(AsteroidPrefabs, Pos, Small, ScaleMultiplier);
        NewAsteroid.name = "Asteroid";
        NewAsteroid.Static = false;
        NewAsteroid.ResourceAreaType = AreaType;
        NewAsteroid.Generate();
        NetworkUtility.AssignIdArray(NetworkUtility.AllocateIdForObject(NewAsteroid.gameObject), NewAsteroid.gameObject);

        if (GameManager.Global.OrbitalMechanics)
        {
            OrbitOnRails Orbit = NewAsteroid.gameObject.AddComponent<OrbitOnRails>();
            Orbit.CenterPlanet = OrbitTrajectory.GetNearestPlanet(Pos);
            Vector3 Offset = Pos - Orbit.CenterPlanet.transform.position;
            Orbit.Phase = Mathf.Atan2(Offset.x, Offset.z);
            Orbit.SetOrbitRadius(new Vector2(Offset.x, Offset.z).magnitude);
            Orbit.Start();
        }
        return NewAsteroid;
    }

    /// <summary>
    /// A copy of a random prefab of the size class at Pos, turned at random, its radius scaled and varied; not yet generated.
    /// </summary>
    public static AsteroidMineral Place(GameObject[] Prefabs, Vector3 Pos, bool Small, float Scale)
    {
        int PrefabID = PickPrefab(Prefabs, Small);
        AsteroidMineral Prefab = Prefabs[PrefabID].GetComponent<AsteroidMineral>();
        AsteroidMineral NewAsteroid = Instantiate(Prefab, Pos, Quaternion.Euler(0, Random.Range(0, 360f), 0));
        NewAsteroid.PrefabID = PrefabID;
        NewAsteroid.Small = Small;
        NewAsteroid.Radius = Prefab.Radius * Scale * Random.Range(0.7f, 1.3f);
        if (NewAsteroid.MeshAndCollider != null)
            NewAsteroid.MeshAndCollider.eulerAngles = new Vector3(Random.Range(0, 360f), Random.Range(0, 360f), Random.Range(0, 360f));
        return NewAsteroid;
    }

    /// <summary>
    /// A random index among the prefabs whose AsteroidMineral.Small matches, or among all if none does.
    /// </summary>
    public static int PickPrefab(GameObject[] Prefabs, bool Small)
    {
        List<int> Suitable = new List<int>();
        for (int i = 0; i < Prefabs.Length; i++)
            if (Prefabs[i].GetComponent<AsteroidMineral>().Small == Small)
                Suitable.Add(i);
        if (Suitable.Count == 0)
            return Random.Range(0, Prefabs.Length);
        return Suitable[Random.Range(0, Suitable.Count)];
    }
}
