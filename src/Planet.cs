/*
 * Holds one body's physical and orbital state, builds its visuals and saves and restores it. Start
 * picks a mesh index from a range that depends on the body's kind, instantiates it, and when
 * orbital mechanics are on adds gravity, orbit and atmosphere circles. UpdateParameters derives
 * volume, mass, atmosphere radius and orbit altitudes from Radius and Density, then runs
 * FixedUpdate once; FixedUpdate spins the rigidbody and switches surface LOD by camera distance.
 * Save and Load share a 17-slot object array whose indices must stay in step. Network
 * serialization and RPCs carry rotation, position and orbital phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class Planet : MonoBehaviour {

    public string Name;
    public bool isStar;
    public int Index;
    /// <summary>
    /// -1 means no mesh chosen yet; otherwise an index into WorldCreator.Global.Planets.
    /// </summary>
    public int PlanetID = -1;
    /// <summary>
    /// -1 means not a satellite; otherwise the index of the parent body in
    /// StarSystem.Global.Planets.
    /// </summary>
    public int SatelliteOf = -1;
    public GameObject PlanetInstance;
    public AsteroidMineral[] Asteroids;
    public bool GasGiant;

    [Header("Orbital Parameters")]
    public Vector3 VelocityVector;
    public float CurrentRotation; // In Degrees
    /// <summary>
    /// Degrees per second of scaled time: FixedUpdate adds deltaTime × TimeScale × RotationVelocity
    /// to CurrentRotation.
    /// </summary>
    public float RotationVelocity;
    public float AsteroidBeltHeight;

    public float TimeScale = 1;

    [Header("Physical Parameters")]
    public float Volume;
    public float Mass;
    public float Density;
    public float Radius;
    public float GravityRadius;
    public float AtmosphereRadius;

    [Header("Surface")]
    public Transform GroundTransform;
    public Transform AtmosphereTransofrm;
    public Transform HillPrefab;
    public MeshFilter MainSurface;
    public MeshFilter Layer1;
    public MeshFilter Layer2;
    public MeshFilter Layer3;
    public MeshFilter BackGroundLayer1;
    public MeshFilter BackGroundLayer2;

    [Header("LOD")]
    public float DistanceThreshold;
    public MeshFilter SurfaceMeshFilter;
    public Mesh SurfaceLOD0;
    public Mesh SurfaceLOD1;

    [Header("Save")]
    public Vector3 PositionPoint;
    public Vector3 VelocityPos;
    public float PositionTime;
    public float[] OrbitsAltitudes;
    public int AsteroidsOrbitIndex;
    /// <summary>
    /// Set by Load when orbital mechanics are off; FixedUpdate then pins the transform to it every
    /// physics step.
    /// </summary>
    public Vector3 LoadedPosition;

    /// <summary>
    /// Created in Start only when orbital mechanics are on. OrbitCircle is parented to WorldCreator
    /// rather than this body, so OnDestroy destroys it explicitly.
    /// </summary>
    Transform GravityCircle;
    Transform OrbitCircle;
    Transform AtmosphereCircle;

    public OrbitOnRails orbitOnRails;
    public List<PolarGrid> PolarGrids;

    /// <summary>
    /// Needs PlanetID to be a valid prefab index. The clone sits under GroundTransform, whose scale
    /// UpdateParameters sets to Radius, so the mesh ends up at twice that scale.
    /// </summary>
    void InstantiatePlanetMesh()
    {
        if (isStar) return;

        PlanetInstance = Instantiate(WorldCreator.Global.Planets[PlanetID]);
        PlanetInstance.transform.parent = GroundTransform;
        PlanetInstance.transform.localPosition = Vector3.zero;
        PlanetInstance.transform.localEulerAngles = Vector3.zero;
        PlanetInstance.transform.localScale = new Vector3(2, 2, 2);
        SurfaceMeshFilter = PlanetInstance.GetComponent<MeshFilter>();
    }

    void Awake()
    {
        // May be null when the object has no OrbitOnRails; Load assigns the component it adds.
        orbitOnRails = GetComponent<OrbitOnRails>();
    }

    void Start()
    {
        if (!isStar)
        {
            // Only bodies without a mesh pick one, so a body already given a mesh, for example by
            // Load, keeps its PlanetID.
            if (PlanetInstance == null)
            {
                if (GasGiant)
                {
                    // The integer Random.Range excludes its upper bound, so gas giants get 0 to 3.
                    PlanetID = Random.Range(0, 4);
                }
                else if(SatelliteOf != -1)
                {
                    Planet myPlanet = StarSystem.Global.Planets[SatelliteOf];
                    if (myPlanet.GasGiant)
                    {
                        // Satellites of gas giants draw from the same range as ordinary planets.
                        PlanetID = Random.Range(4, WorldCreator.Global.Planets.Length);;
                    }
                    else
                    {
                        // Satellites of other planets get 11 to 17.
                        PlanetID = Random.Range(11, 18);
                    }
                }
                else if (Index == WorldCreator.Global.StartingPlanet)
                {
                    PlanetID = 28;
                }
                else
                {
                    PlanetID = Random.Range(4, WorldCreator.Global.Planets.Length);
                }
                InstantiatePlanetMesh();
            }
        }

        GameUtility.SetLayers(transform, 17);

        if (GameManager.Global.OrbitalMechanics)
        {
            if(!isStar)
            { 
                GravityCircle = Instantiate(OrbitRendererCore.Global.GravityCirclePrefab);
                GravityCircle.parent = transform;
                GravityCircle.localPosition = Vector3.zero;
                // GravityRadius must be set before Start, because it sizes this circle.
                GravityCircle.localScale = Vector3.one * GravityRadius;

                OrbitCircle = Instantiate(OrbitRendererCore.Global.PlanetOrbitPrefab);
                // Centred on the world origin and parented to WorldCreator, so the ring stays put
                // while the planet moves along it.
                OrbitCircle.position = Vector3.zero;
                OrbitCircle.parent = WorldCreator.Global.transform;
                OrbitCircle.localScale = Vector3.one * GetComponent<OrbitOnRails>().OrbitRadius;
            }

            // Stars get this circle too. Its scale is set before parenting, and assigning a parent
            // keeps world scale, so its world size is AtmosphereRadius whatever the body's own
            // scale.
            AtmosphereCircle = Instantiate(OrbitRendererCore.Global.GravityCirclePrefab);
            AtmosphereCircle.localScale = Vector3.one * AtmosphereRadius;
            AtmosphereCircle.parent = transform;
            AtmosphereCircle.localPosition = Vector3.zero;
        }
    }

    void OnDestroy()
    {
        if (OrbitCircle != null) Destroy(OrbitCircle.gameObject);
    }

    /// <summary>
    /// The parameter shadows the isStar field, so callers choose star handling here. Example:
    /// Radius 10 gives Volume ≈ 4188.8 and AtmosphereRadius 15.
    /// </summary>
    public void UpdateParameters(bool isStar = false)
    {
        if (!GameManager.Global.OrbitalMechanics)
        {
            Vector3 pos = transform.position;
            // Without orbital mechanics, the body is lowered so that its top lies 20 units below y
            // = 0.
            pos.y = -Radius - 20;
            transform.position = pos;
        }

        GroundTransform.localScale = Vector3.one * Radius;
        Volume = Mathf.PI * Mathf.Pow(Radius, 3) * 1.3333334f;
        AtmosphereRadius = Radius * 1.5f;

        if (isStar)
        {
            // Stars use the StarMass multiplier and return before any orbit altitudes are made.
            Mass = Volume * Density * GameSettings.Global.StarMass;
            return;
        }
        else
        {
            Mass = Volume * Density * GameSettings.Global.PlanetMass;
        }

        if (!GameManager.Global.OrbitalMechanics)
        {
            return;
        }

        // Orbit slots sit just above the atmosphere, at the midpoint, and just inside the gravity
        // radius. Example: AtmosphereRadius 150 and GravityRadius 1000 give 200, 575 and 950.
        OrbitsAltitudes = new float[3];
        OrbitsAltitudes[0] = AtmosphereRadius + 50;
        OrbitsAltitudes[1] = (AtmosphereRadius + GravityRadius) / 2;
        OrbitsAltitudes[2] = GravityRadius - 50;

        // Applies rotation and LOD at once instead of waiting for the next physics step.
        FixedUpdate();
    }

    public void FixedUpdate()
    {
        if (isStar) return;

        if (!GameManager.Global.OrbitalMechanics)
        {
            transform.position = LoadedPosition;
            return;
        }

        // The stored angle is applied before it is advanced, so the rigidbody trails
        // CurrentRotation by one step.
        GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, CurrentRotation, 0));
        CurrentRotation += Time.deltaTime * TimeScale * RotationVelocity;

        // Recomputed every step relative to StarSystem.Global.Planets[0].
        VelocityVector = AutoStartOrbiting.GetForce(transform.position, StarSystem.Global.Planets[0]);

        if (SurfaceMeshFilter != null)
        {
            float Distance;
            Distance = Vector3.Distance(transform.position, Camera.main.transform.position);
            // Closer than DistanceThreshold uses LOD0; at or beyond it uses LOD1. Needs a
            // Camera.main.
            if (Distance < DistanceThreshold)
            {
                SurfaceMeshFilter.mesh = SurfaceLOD0;
            }
            else
            {
                SurfaceMeshFilter.mesh = SurfaceLOD1;
            }
        }
    }

    void Generate()
    {
    }

    /// <summary>
    /// One code path serves both directions, so the four values must be serialized in this same
    /// order on every peer. Pos and OrbitalRot are sent as zero and ignored on read.
    /// </summary>
    void OnSerializeNetworkView(BitStream Stream, NetworkMessageInfo Info)
    {
        if (isStar) return;

        Vector3 Pos = Vector3.zero;
        float Rot = 0;
        float OrbitalRot = 0;
        float Phase = 0;
        if (Stream.isWriting)
        {
            Rot = CurrentRotation;
            OrbitalRot = 0;
            
            // Phase is sent only when orbital mechanics are on; otherwise 0 goes out.
            if(GameManager.Global.OrbitalMechanics)
                Phase = orbitOnRails.Phase;
        }

        Stream.Serialize(ref Pos);
        Stream.Serialize(ref Rot);
        Stream.Serialize(ref OrbitalRot);
        Stream.Serialize(ref Phase);


        if (Stream.isReading)
        {
            CurrentRotation = Rot;
            GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, Rot, 0));
            if (GameManager.Global.OrbitalMechanics)
                orbitOnRails.Phase = Phase;
        }
    }

    /// <summary>
    /// Degrees per time unit are 360 / period. Example: a period of 100 with AtTime 25 gives 90
    /// degrees. The rotated up vector is laid on the XZ plane, scaled by OrbitHeight and offset
    /// from this body.
    /// </summary>
    public Vector3 GetOrbitPosByPhase(float OrbitHeight, float AtTime)
    {
        float OrbitalPeriod = Utility.GetOrbitalPeriod(OrbitHeight, Mass);

        float DegreeOverTime = 360 / OrbitalPeriod;

        float DegreeLookingFor = DegreeOverTime * AtTime;
        Vector2 NewRotation2D = Utility.RotateVector(Vector2.up, DegreeLookingFor);
        Vector3 NewPoint = transform.position + new Vector3(NewRotation2D.x, 0, NewRotation2D.y) * OrbitHeight;
        return NewPoint;
    }

    public void SpawnAsteroidAround()
    {
        if (!isStar)
        {
            // OrbitsAltitudes exists only after UpdateParameters has run for a non-star with
            // orbital mechanics on.
            Vector3 Near = GameUtility.GetRandomPosOnCircleAroundPlanet(Index, OrbitsAltitudes[1]);
            AsteroidSpawnerOrbital.Global.SpawnAsteroid(Near);
        }
    }

    /// <summary>
    /// Acts as a toggle: existing grids are destroyed, otherwise a new set of rings is built.
    /// </summary>
    public void DisplayPolarGrid()
    {

        if (PolarGrids != null && PolarGrids.Count > 0)
        {
            foreach (var polar in PolarGrids)
            {
                Destroy(polar.gameObject);
                PolarGrids = new List<PolarGrid>();
            }
        }
        else
        {
            PolarGrids = new List<PolarGrid>();

            float totalRadius = GravityRadius - AtmosphereRadius;
            float height = 50;
            float spaceBetween = 10;
            int count = Utility.CountsIn(height + spaceBetween, totalRadius);

            for (int i = 0; i < count; i++)
            {
                PolarGrid polar = Instantiate(GameGUI.Global.PolarGridPrefab, transform.position, Quaternion.Euler(-90, 0, 0), transform);
                polar.AroundPlanet = this;
                polar.Rotate = true;
                // Rings are 50 thick with a 10 gap, starting 10 above the atmosphere. Example:
                // AtmosphereRadius 150 gives 160–210 for i = 0 and 220–270 for i = 1.
                polar.InnerRadius = spaceBetween + AtmosphereRadius + (height + spaceBetween) * i;
                polar.OuterRadius = polar.InnerRadius + height;
                PolarGrids.Add(polar);
            }
        }


    }

    [RPC]
    public void ApplyPosition(Vector3 newPosition)
    {
        GetComponent<Rigidbody>().MovePosition(newPosition);
    }

    [RPC]
    public void ApplyRotation(float newRotation)
    {
        // Storing the angle lets FixedUpdate keep spinning from it.
        CurrentRotation = newRotation;
        GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, newRotation, 0));
    }

    public object Save()
    {
        // Slots 12 to 14 stay null. Values are boxed, so Load must cast each slot to the same type
        // it was saved as.
        object[] data = new object[17];

        data[0] = PlanetID;
        data[1] = AsteroidBeltHeight;
        data[2] = CurrentRotation;
        data[3] = RotationVelocity;
        data[4] = Radius;
        data[5] = Density;
        data[6] = GravityRadius;
        data[7] = AtmosphereRadius;

        data[8] = Name;
        data[9] = GetComponent<ObjectID>().ID;
        OrbitOnRails Orbit = GetComponent<OrbitOnRails>();

        // Without an orbit, slots 10 and 11 stay null, and Load uses that to decide whether to
        // rebuild one.
        if (Orbit != null)
        {
            data[10] = Orbit.Phase;
            data[11] = Orbit.OrbitRadius;
        }

        data[15] = transform.position;
        data[16] = transform.eulerAngles;

        return data;
    }

    /// <summary>
    /// The isStar parameter feeds UpdateParameters, while InstantiatePlanetMesh still checks the
    /// isStar field.
    /// </summary>
    public void Load(object[] LoadData,bool isStar = false)
    {
        PlanetID = (int)LoadData[0];
        AsteroidBeltHeight = (float)LoadData[1];
        CurrentRotation = (float)LoadData[2];
        RotationVelocity = (float)LoadData[3];
        Radius = (float)LoadData[4];
        Density = (float)LoadData[5];
        GravityRadius = (float)LoadData[6];
        AtmosphereRadius = (float)LoadData[7];
        Name = (string)LoadData[8];
        GetComponent<ObjectID>().ID = (int)LoadData[9];

        if (LoadData[10] != null)
        {
            // Phase and radius are set before Start is called by hand, so the orbit begins from
            // the saved state around Planets[0].
            OrbitOnRails NewOrbit = orbitOnRails = gameObject.AddComponent<OrbitOnRails>();
            NewOrbit.CenterPlanet = StarSystem.Global.Planets[0];
            NewOrbit.Phase = (float)LoadData[10];
            NewOrbit.SetOrbitRadius((float)LoadData[11]);
            NewOrbit.Start();
        }

        if (!GameManager.Global.OrbitalMechanics)
        {
            // The length checks let shorter arrays load without the position and rotation slots.
            if (LoadData.Length > 15)
            {
                transform.position = (Vector3)LoadData[15];
            }

            if (LoadData.Length > 16)
            {
                transform.eulerAngles = (Vector3)LoadData[16];
            }
            LoadedPosition = transform.position;
        }

        // Must follow the restore of Radius and Density. It also recomputes AtmosphereRadius as
        // 1.5 × Radius, replacing the value read from slot 7.
        UpdateParameters(isStar);

        InstantiatePlanetMesh();
    }
}
