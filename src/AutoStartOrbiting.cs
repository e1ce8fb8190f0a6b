using UnityEngine;

/// <summary>
/// Circular-orbit velocities: speed √(M/r) (G is folded into Planet.Mass, as in
/// Utility.GetOrbitalPeriod), in the direction OrbitOnRails bodies move, plus the centre's own velocity.
/// </summary>
public static class AutoStartOrbiting
{
    public static void ApplyForce(Rigidbody Body)
    {
        // Without orbital mechanics there are no orbits: the body keeps its velocity
        if (!GameManager.Global.OrbitalMechanics) return;
        Body.velocity = GetForceAtPoint(Body.transform.position);
    }

    public static Vector3 GetForce(Vector3 Pos, Planet Center)
    {
        Vector3 Offset = Pos - Center.transform.position;
        Offset.y = 0;
        if (Offset.sqrMagnitude < 0.0001f) return Center.VelocityVector;
        return Vector3.Cross(Offset.normalized, Vector3.up) * Mathf.Sqrt(Center.Mass / Offset.magnitude) + Center.VelocityVector;
    }

    public static Vector3 GetForceAtPoint(Vector3 Pos)
    {
        Planet Center = OrbitTrajectory.GetNearestPlanet(Pos);
        if (Center == null) return Vector3.zero;
        return GetForce(Pos, Center);
    }
}
