/*
 * Works out the Keplerian orbit of a body from its position and velocity relative to the planet it
 * orbits. It classifies that orbit as stable, descending or escaping, and samples it into points
 * for an OrbitTrajectoryRenderer. Each LateUpdate recalculates the orbit and then draws it. Render
 * is cleared at the end of that frame, so a selection has to set it again every frame, while
 * DontRemoveOnDeselection keeps the line visible.
 */
using UnityEngine;

/// <summary>
/// Orbit of the body round the planet whose gravity holds it (G folded into Planet.Mass), from its
/// position and velocity relative to that planet; drawn while Render is set (each frame) or pinned.
/// </summary>
public class OrbitTrajectory : MonoBehaviour
{
    public bool Render;
    public bool DontRemoveOnDeselection;
    public OrbitTrajectoryRenderer OrbitRenderer;
    public OrbitParamCP orbitParamCP;

    [Header("Orbit")]
    public Planet CenterPlanet;
    public int OrbitStatus;//0 stable, 1 descending, 2 escaping
    public Vector3 LocalBodyPosition;
    public float Apoapsis;
    public float Periapsis;
    public float Eccentricity;
    public float OrbitalVelocity;
    public float Period;

    public int Segments = 128;

    Vector3 PeriapsisDir, NormalDir;
    float SemiLatusRectum;

    void Awake()
    {
        // A copied body must not share the original's line
        OrbitRenderer = null;
    }

    void Start()
    {
        UpdateRenderState();
    }

    void OnDestroy()
    {
        if (OrbitRenderer != null) Destroy(OrbitRenderer.gameObject);
    }

    public static Planet GetNearestPlanet(Vector3 Pos)
    {
        // The closest planet whose gravity radius holds the point, else the star
        Planet[] Planets = StarSystem.Global.Planets;
        if (Planets == null || Planets.Length == 0) return null;
        Planet Result = Planets[0];
        float MinDistance = float.MaxValue;
        // Index 0 is the default result and is never distance-tested, so any point outside every
        // gravity radius falls back to it.
        for (int i = 1; i < Planets.Length; i++)
        {
            float Distance = Vector3.Distance(Planets[i].transform.position, Pos);
            if (Distance < Planets[i].GravityRadius && Distance < MinDistance)
            {
                MinDistance = Distance;
                Result = Planets[i];
            }
        }
        return Result;
    }

    public void UpdateRenderState()
    {
        // The renderer is created lazily, and only when orbital mechanics are on.
        if (OrbitRenderer == null && GameManager.Global.OrbitalMechanics)
            OrbitRenderer = Instantiate(OrbitRendererCore.Global.OrbitTrajectoryRendererPrefab);
        if (OrbitRenderer != null)
            OrbitRenderer.gameObject.SetActive(Render || DontRemoveOnDeselection);
    }

    void LateUpdate()
    {
        if (!GameManager.Global.OrbitalMechanics) return;

        Calculate();
        UpdateRenderState();
        if (OrbitRenderer != null && (Render || DontRemoveOnDeselection))
        {
            if (CenterPlanet != null) Draw();
            else OrbitRenderer.Hide();
        }
        Render = false;
    }

    void Calculate()
    {
        Gravity gravity = GetComponent<Gravity>();
        // A sphere of influence reported by Gravity takes priority over the nearest-planet search.
        CenterPlanet = gravity != null && gravity.InPlanetSoI != null ? gravity.InPlanetSoI : GetNearestPlanet(transform.position);
        if (CenterPlanet == null || CenterPlanet.Mass <= 0) return;

        float Mu = CenterPlanet.Mass;
        Vector3 R = transform.position - CenterPlanet.transform.position;
        Vector3 V = GetComponent<Rigidbody>().velocity - CenterPlanet.VelocityVector;
        float Distance = R.magnitude;
        if (Distance <= 0) return;

        LocalBodyPosition = R;
        OrbitalVelocity = V.magnitude;

        // H is the specific angular momentum and E the eccentricity vector, (V×H)/Mu − R/|R|,
        // which points toward periapsis.
        Vector3 H = Vector3.Cross(R, V);
        Vector3 E = Vector3.Cross(V, H) / Mu - R / Distance;
        Eccentricity = E.magnitude;
        // SemiLatusRectum is p = |H|²/Mu. For example, with p = 300 and e = 0.5 the periapsis is
        // 200, the apoapsis is 600 and the semi-major axis is 400.
        SemiLatusRectum = H.sqrMagnitude / Mu;
        // In a near-circular orbit E has no usable direction, so the body's current direction is
        // taken as periapsis.
        PeriapsisDir = Eccentricity > 0.0001f ? E / Eccentricity : R / Distance;
        // Radial or zero velocity gives no orbital plane, so Vector3.up stands in for the normal.
        NormalDir = H.sqrMagnitude > 0.0001f ? H.normalized : Vector3.up;

        Periapsis = SemiLatusRectum / (1 + Eccentricity);
        if (Eccentricity < 1)
        {
            Apoapsis = SemiLatusRectum / (1 - Eccentricity);
            float SemiMajorAxis = SemiLatusRectum / (1 - Eccentricity * Eccentricity);
            Period = 2 * Mathf.PI * Mathf.Sqrt(SemiMajorAxis * SemiMajorAxis * SemiMajorAxis / Mu);
        }
        else
        {
            // With e ≥ 1 the path is open, so the apoapsis is infinite and the next check always
            // classes it as escaping unless it is descending.
            Apoapsis = float.PositiveInfinity;
            Period = 0;//Open orbit, no period
        }

        // Periapsis inside the atmosphere counts as descending on a bound orbit, and on an open
        // one only while the body still moves inward (R·V < 0).
        if (Periapsis < CenterPlanet.AtmosphereRadius && (Eccentricity < 1 || Vector3.Dot(R, V) < 0))
            OrbitStatus = 1;
        else if (Apoapsis > GetBorderRadius())
            OrbitStatus = 2;
        else
            OrbitStatus = 0;
    }

    float GetBorderRadius()
    {
        return CenterPlanet.isStar ? WorldCreator.Global.StarSystemRadius : CenterPlanet.GravityRadius;
    }

    void Draw()
    {
        // Orbit from periapsis both ways by true anomaly, cut where it leaves the planet's gravity
        float Border = GetBorderRadius();
        float MaxAnomaly = Mathf.PI;
        if (Apoapsis > Border)
            MaxAnomaly = Mathf.Acos(Mathf.Clamp((SemiLatusRectum / Border - 1) / Mathf.Max(Eccentricity, 0.0001f), -1, 1));

        Vector3 Center = CenterPlanet.transform.position;
        Vector3 SideDir = Vector3.Cross(NormalDir, PeriapsisDir);
        Vector3[] Points = new Vector3[Segments + 1];
        // Segments + 1 points run from −MaxAnomaly to +MaxAnomaly, so on a closed orbit the first
        // and last points meet at apoapsis.
        for (int i = 0; i <= Segments; i++)
        {
            float Anomaly = -MaxAnomaly + 2 * MaxAnomaly * i / Segments;
            float Radius = SemiLatusRectum / (1 + Eccentricity * Mathf.Cos(Anomaly));
            Points[i] = Center + (PeriapsisDir * Mathf.Cos(Anomaly) + SideDir * Mathf.Sin(Anomaly)) * Radius;
        }
        bool Closed = Apoapsis <= Border;
        // The second marker is the apoapsis on a closed orbit and the planet centre on a cut one.
        OrbitRenderer.Draw(Points, Center + PeriapsisDir * Periapsis, Closed ? Center - PeriapsisDir * Apoapsis : Center, Closed);
    }
}
