using UnityEngine;

/// <summary>
/// Fills the belt between MinRadius and MaxRadius round the origin with static asteroids.
/// PrefabID is the index in AsteroidsPrefabs, so a saved world loads them again.
/// </summary>
public class AsteroidSpawner : MonoBehaviour
{
    public GameObject[] AsteroidsPrefabs;
    public float MinRadius;
    public float MaxRadius;
    public int Amount;
    public bool SpawnSmallAsteroids;

    public AsteroidMineral[] Generate()
    {
        AsteroidMineral[] Result = new AsteroidMineral[Amount];
        for (int i = 0; i < Amount; i++)
        {
            float Angle = Random.Range(0, 2 * Mathf.PI);
            float Distance = Random.Range(MinRadius, MaxRadius);
            Vector3 Pos = new Vector3(Mathf.Sin(Angle), 0, Mathf.Cos(Angle)) * Distance;

            AsteroidMineral NewAsteroid = AsteroidSpawnerOrbital.Place(AsteroidsPrefabs, Pos, SpawnSmallAsteroids, 1);
            NewAsteroid.name = "Asteroid (Static)";
            NewAsteroid.Static = true;
            NewAsteroid.Generate();
            NetworkUtility.AssignIdArray(NetworkUtility.AllocateIdForObject(NewAsteroid.gameObject), NewAsteroid.gameObject);
            Result[i] = NewAsteroid;
        }
        return Result;
    }
}
