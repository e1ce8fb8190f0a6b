/*
 * Builds a polar grid of radial lines and concentric circles as child objects, tracked in
 * InstantiatedObjects so Regenerate can destroy and rebuild them all. Regenerate runs at Start and
 * again whenever ForceRegenerate is ticked, which is checked on each physics step and reset at
 * once. With Rotate on, the grid turns about its z axis at the orbital angular rate of its middle
 * radius around AroundPlanet, which must then be set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolarGrid : MonoBehaviour
{
    public LineRenderer LinePrefab;
    public CircleRenderer CirclePrefab;

    public Material material;

    public List<GameObject> InstantiatedObjects;

    public bool ForceRegenerate;

    public int Sectors = 8;
    public float InnerRadius = 1;
    public float OuterRadius = 10;
    public float CircleStep = 2;

    [Header("Follow planet")]
    public bool Rotate;
    public Planet AroundPlanet;

    // Use this for initialization
    void Start()
    {
        Regenerate();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (ForceRegenerate)
        {
            ForceRegenerate = false;
            Regenerate();
        }

        if (Rotate)
        {
            // Middle of the ring, e.g. radii 1 and 10 give R = 5.5.
            float R = (InnerRadius + OuterRadius) / 2;
            // Orbital period T = 2π√(R³/M), with the planet's Mass used directly in place of the
            // gravitational parameter.
            float T = 2 * Mathf.PI * Mathf.Sqrt(Mathf.Pow(R, 3) / AroundPlanet.Mass);

            // One full 360 degree turn per orbital period, giving degrees per second for the
            // per-frame rotation.
            float AngularVelocity = 360 / T;

            transform.Rotate(new Vector3(0, 0, -AngularVelocity) * Time.deltaTime);
        }
    }

    public void Regenerate()
    {
        //Delete all
        foreach (GameObject G in InstantiatedObjects)
            Destroy(G);

        InstantiatedObjects.Clear();

        float AnglePerSector = 360.0f / Sectors;

        for (int i = 0; i < Sectors; i++)
        {
            float angle = i * AnglePerSector;

            Vector3 dir = Utility.RotateVector(Vector2.up, angle);

            LineRenderer L = Instantiate(LinePrefab, transform.position, transform.rotation);
            L.transform.SetParent(transform);

            // Local-space positions keep each line attached to the grid's transform, so the lines
            // turn with it.
            L.useWorldSpace = false;
            L.SetPosition(0, dir * InnerRadius);
            L.SetPosition(1, dir * OuterRadius);

            L.material = material;

            InstantiatedObjects.Add(L.gameObject);
        }

        CreateCircle(OuterRadius);

        // Inner circles start at InnerRadius and step outward; e.g. inner 1, outer 10, step 2
        // gives floor(4.5) = 4 circles at 1, 3, 5 and 7, plus the outer circle at 10 drawn above.
        int CircleCount = Mathf.FloorToInt((OuterRadius - InnerRadius) / CircleStep);

        for(int i = 0; i < CircleCount; i++)
        {
            CreateCircle(InnerRadius + i * CircleStep);
        }
    }

    void CreateCircle(float Radius)
    {
        CircleRenderer CR = Instantiate(CirclePrefab, transform.position, transform.rotation);
        CR.transform.SetParent(transform);

        // Radius is applied as a uniform scale of the circle prefab.
        CR.transform.localScale = Vector3.one * Radius;

        CR.GetComponent<LineRenderer>().material = material;

        InstantiatedObjects.Add(CR.gameObject);
    }
}
