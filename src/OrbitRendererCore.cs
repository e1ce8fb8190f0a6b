/*
 * Holds scene-wide prefabs for the orbit visuals behind a static Global, which is set in Awake.
 */
using UnityEngine;

public class OrbitRendererCore : MonoBehaviour
{
    public static OrbitRendererCore Global;

    public Transform GravityCirclePrefab;//Unit circles, scaled by radius
    public Transform PlanetOrbitPrefab;
    public OrbitTrajectoryRenderer OrbitTrajectoryRendererPrefab;

    void Awake()
    {
        Global = this;
    }
}
