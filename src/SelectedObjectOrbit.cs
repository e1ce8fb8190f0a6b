/*
 * Returns a root's OrbitTrajectory, adding one if it has none, so no root ever gets a second.
 */
using UnityEngine;

public static class SelectedObjectOrbit
{
    public static OrbitTrajectory GetOrbitTrajectory(GameObject Root)
    {
        OrbitTrajectory Trajectory = Root.GetComponent<OrbitTrajectory>();
        if (Trajectory == null)
            Trajectory = Root.AddComponent<OrbitTrajectory>();
        return Trajectory;
    }
}
