/*
 * Models a mineable asteroid whose resources sit in eight sectors arranged around its local up
 * axis. Generate derives size and mass from Radius through RecalculateParameters, then fills the
 * Id and Amount arrays. Mining code maps a world point to a sector with GetSector and draws from
 * it with ExtractFromSector, which can call DestroyAsteroid once a small asteroid is empty. Save
 * and Load exchange an object array whose slot order must stay the same in both methods.
 */
using UnityEngine;

public class AsteroidMineral : MonoBehaviour
{
    public int PrefabID;

    public Transform MeshAndCollider;
    public ColliderActivator colliderActivator;
    [Header("Physical Parameters")]
    public float Radius;
    public float Volume;
    public float Area;
    public float Mass;

    [Header("Resources")]
    public int[] Id;
    public float[] Amount;

    public int ResourceAreaType;

    public int LocatedInSector;

    public GameObject ShardsPrefab;

    public float ExplosionForce = 1f;
    public float RandomAngularVelocity = 1f;

    ModuleCore moduleCore;

    public bool Small;

    public bool Static;

    void Start()
    {
        // Without orbital mechanics the asteroid looks up the star-system sector at its spawn
        // position.
        if (!GameManager.Global.OrbitalMechanics)
        {
            StarSystem.Global.GetSector(transform.position);
        }

        // Static asteroids skip the initial mesh-renderer setup.
        if (!Static)
        {
            GameUtility.InitialSetMeshRenderers(transform);
        }
    }

    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
    }

    public void RecalculateParameters()
    {
        // Sphere volume, 4/3·π·r³, with the area taken as the cross-section disc π·r². With Radius
        // 2 this gives Volume ≈ 33.51, Area ≈ 12.57 and Mass ≈ 3351, since the density factor is
        // 100.
        Volume = Mathf.PI * Mathf.Pow(Radius, 3f) * 1.3333334f;
        Area = Mathf.PI * Mathf.Pow(Radius, 2f);
        Mass = Volume * 100f;

        // The object needs a Rigidbody here, because the mass is pushed straight into it.
        GetComponent<Rigidbody>().mass = Mass;

        // This fetches the cached moduleCore again, so Generate can read it for small asteroids
        // right after this call.
        moduleCore = GetComponent<ModuleCore>();

        if (moduleCore != null)
        {
            moduleCore.Mass = Mass;
        }

        // The visual and collision scale tracks Radius directly, so a Radius of 2 doubles the base
        // mesh.
        MeshAndCollider.localScale = new Vector3(Radius, Radius, Radius);
    }

    public int GetSector(Vector3 GlobalPos)
    {
        // The point is turned into local space and flattened onto XZ. Each 45° wedge of the 0–360
        // angle is one sector: an angle of 100° gives ceil(2.22) − 1 = 2.
        Vector3 Pos = transform.InverseTransformPoint(GlobalPos);
        Vector2 XZPos = new Vector2(Pos.x, Pos.z);

        float Angle = Utility.VectorAngle(Vector2.up, XZPos);
        Angle = Utility.Degree180To360(Angle);
        int Sector = Mathf.CeilToInt(Angle / 45f) - 1;

        return Sector;
    }

    public float ExtractFromSector(int Sector, float ExtractedAmount)
    {
        float NewStockAmount = Amount[Sector] - ExtractedAmount;

        if (NewStockAmount >= 0f)
        {
            Amount[Sector] = NewStockAmount;

            return ExtractedAmount;
        }
        else
        {
            Amount[Sector] = 0f;
            // This equals the stock held before the call. With stock 3 and a request of 5,
            // NewStockAmount is −2 and RemainedAmount is 5 − 2 = 3, so the caller receives only
            // what was there.
            float RemainedAmount = ExtractedAmount - NewStockAmount * -1f;

            if (Small)
            {
                bool HasStock = false;
                // Small asteroids are destroyed only once all eight sectors are at 0.
                foreach (float singleAmount in Amount)
                {
                    if (singleAmount > 0f)
                    {
                        HasStock = true;
                        break;
                    }
                }

                if (!HasStock)
                {
                    DestroyAsteroid();
                }
            }
            return RemainedAmount;
        }
    }

    public void Generate()
    {
        RecalculateParameters();

        Id = new int[8];
        Amount = new float[8];

        int Resource = GetRandomResource();
        // A run of neighbouring sectors shares one resource. Each sector has a 20% chance to
        // switch to a freshly drawn one.
        for (int i = 0; i < 8; i++)
        {
            if (Random.value < 0.2f)
            {
                Resource = GetRandomResource();
            }

            // The base stock scales with cross-section area and varies by ±20%. With Radius 1, the
            // amount is ≈ 628 and falls in 503–754 per sector. Small asteroids keep 2% of that,
            // about 10–15.
            float amount = Area * 200f;
            float LowAmount = Random.Range(amount * 0.8f, amount * 1.2f);

            if (Small)
            {
                LowAmount *= 0.02f;
            }

            Id[i] = Resource;
            Amount[i] = LowAmount;
        }

        if (Small)
        {
            // Hit points also follow the radius, so Radius 1.5 gives 150 HP for both current and
            // max.
            float amount = Radius * 100f;
            moduleCore.hitPoints.CurHP = amount;
            moduleCore.hitPoints.MaxHP = amount;
        }

        // Large asteroids in area types 0, 1 and 3 replace the random Ids with fixed sector pairs.
        // Any other area type keeps the random draw.
        if (!Small)
        {
            if (ResourceAreaType == 0)
            {
                Id[0] = 0;
                Id[1] = 0;
                Id[2] = 5;
                Id[3] = 5;
                Id[4] = 6;
                Id[5] = 6;
                Id[6] = 8;
                Id[7] = 8;
            }

            if (ResourceAreaType == 1)
            {
                Id[0] = 1;
                Id[1] = 1;
                Id[2] = 1;
                Id[3] = 1;
                Id[4] = 2;
                Id[5] = 2;
                Id[6] = 4;
                Id[7] = 4;
            }

            if (ResourceAreaType == 3)
            {
                Id[0] = 16;
                Id[1] = 16;
                Id[2] = 16;
                Id[3] = 16;
                Id[4] = 16;
                Id[5] = 16;
                Id[6] = 16;
                Id[7] = 16;
            }
        }
        else
        {
            // Small asteroids under orbital mechanics override only sector 0. The other seven keep
            // their random Ids.
            if (GameManager.Global.OrbitalMechanics)
            {
                if (ResourceAreaType == 0)
                {
                    if (Random.value < 0.6f)
                    {
                        Id[0] = 13;
                    }
                    else
                    {

                        Id[0] = Utility.GetRandomValueFromArray(new int[] { 0, 5, 6, 8 });
                    }
                }

                if (ResourceAreaType == 1)
                {
                    if (Random.value < 0.6f)
                    {
                        Id[0] = 13;
                    }
                    else if (Random.value < 0.9f)
                    {
                        Id[0] = Utility.GetRandomValueFromArray(new int[] { 1, 2, 4 });
                    }
                    else
                    {
                        Id[0] = Utility.GetRandomValueFromArray(new int[] { 0, 5, 6, 8 });
                    }
                }

                if (ResourceAreaType == 3)
                {
                    Id[0] = Utility.GetRandomValueFromArray(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 13, 16 });
                }
            }
        }
    }

    int GetRandomResource()
    {
        int Resource = 0;

        if (GameManager.Global.OrbitalMechanics)
        {
            // Under orbital mechanics the resource is drawn uniformly from the resource list of
            // this area type.
            int[] AreaResourcesList = WorldCreator.Global.Areas[ResourceAreaType].ResourcesID;
            int RandomIndex = Random.Range(0, AreaResourcesList.Length);

            Resource = AreaResourcesList[RandomIndex];
        }
        else
        {
            // Otherwise 13 is chosen outright half the time. Because 13 also appears in the
            // uniform list, its total chance is 0.5 + 0.5/12 ≈ 54%.
            if (Random.value < 0.5f)
            {
                Resource = 13;
            }
            else
            {
                Resource = Utility.GetRandomValueFromArray(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 13, 16 });
            }
        }
        return Resource;
    }

    public void DestroyAsteroid()
    {
        GameObject Shards = Instantiate(ShardsPrefab, transform.position, Quaternion.identity);

        Shards.transform.localScale = transform.localScale;
        // The shards are parented for a moment so their rotation is set relative to the asteroid,
        // then they are unparented at once.
        Shards.transform.parent = transform;
        Shards.transform.localEulerAngles = new Vector3(90f, -45f, -45f);

        Shards.transform.parent = null;

        Rigidbody[] PartRbs = Shards.GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody singlePart in PartRbs)
        {
            // Each piece is detached first, so destroying the Shards root below does not take the
            // pieces with it. Every piece also inherits the asteroid's velocity before the outward
            // push and random spin are added.
            singlePart.transform.parent = null;

            singlePart.velocity = GetComponent<Rigidbody>().velocity;
            singlePart.AddExplosionForce(ExplosionForce, transform.position, 10f);
            singlePart.angularVelocity = Random.insideUnitSphere * RandomAngularVelocity;
        }

        Destroy(Shards);

        // Unity's Destroy is deferred to the end of the frame, so transform.root is still
        // reachable on the lines below.
        Destroy(gameObject);

        if (GameManager.Global.OrbitalMechanics)
        {
            // With orbital mechanics, a replacement asteroid is spawned around the planet whose
            // sphere of influence holds this root.
            transform.root.GetComponent<Gravity>().InPlanetSoI.SpawnAsteroidAround();
        }
    }

    public object Save()
    {
        // Slots hold Radius, Id, Amount, PrefabID, mesh rotation, Small, Static, orbit phase and
        // orbit radius. Slots 4, 7 and 8 stay null when there is no mesh or no OrbitOnRails.
        object[] SaveData = new object[9];

        SaveData[0] = Radius;
        SaveData[1] = Id;
        SaveData[2] = Amount;

        SaveData[3] = PrefabID;

        if (MeshAndCollider != null)
        {
            SaveData[4] = MeshAndCollider.eulerAngles;
        }

        SaveData[5] = Small;
        SaveData[6] = Static;

        OrbitOnRails OOR = transform.root.GetComponent<OrbitOnRails>();
        if (OOR != null)
        {
            SaveData[7] = OOR.Phase;
            SaveData[8] = OOR.OrbitRadius;
        }

        return SaveData;
    }

    public void Load(object[] LoadData)
    {
        Radius = (float)LoadData[0];
        Id = (int[])LoadData[1];
        Amount = (float[])LoadData[2];
        PrefabID = (int)LoadData[3];

        // Radius must be assigned before this call, which rebuilds mass and scale from it. The
        // saved rotation is applied after it, since the call sets only the scale.
        RecalculateParameters();

        if (MeshAndCollider != null)
        {
            if (LoadData.Length > 4)
            {
                if (LoadData[4] != null)
                {
                    MeshAndCollider.eulerAngles = (Vector3)LoadData[4];
                }
            }
        }

        // Slots after index 3 are checked for both length and null, so shorter arrays that stop at
        // index 3 still load with the current field values.
        if (LoadData.Length > 5)
        {
            if (LoadData[5] != null)
            {
                Small = (bool)LoadData[5];
            }
        }
        if (LoadData.Length > 6)
        {
            if (LoadData[6] != null)
            {
                Static = (bool)LoadData[6];
            }
        }

        if (LoadData.Length > 7)
        {
            if (LoadData[7] != null)
            {
                // A non-null orbit phase means an orbit radius is expected in slot 8 as well. The
                // orbit is attached to the root, centred on the nearest planet, and started
                // directly.
                OrbitOnRails OOR = transform.root.gameObject.AddComponent<OrbitOnRails>();
                OOR.CenterPlanet = OrbitTrajectory.GetNearestPlanet(transform.position);
                OOR.Phase = (float)LoadData[7];
                OOR.SetOrbitRadius((float)LoadData[8]);
                OOR.Start();
            }
        }
    }
}
