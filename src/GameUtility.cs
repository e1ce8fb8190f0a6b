/*
 * Static helpers shared across the game. They walk hierarchies to find modules by ID, docked ships
 * and joint-linked ship parts, and switch colliders, layers, renderers and materials in bulk.
 * Others pick random positions around planets from StarSystem, run sphere queries that return
 * unique roots or modules, convert screen and mouse coordinates, and measure mesh bounds. Only
 * PlaceCube needs an instance, reached through Global, which Awake sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameUtility : MonoBehaviour
{
    public static GameUtility Global;

    public GameUtility()
    {
        
    }

    void Awake()
    {
        Global = this;
    }

    /// <summary>
    /// Scans active ObjectID components under FromRoot, including FromRoot itself, in hierarchy
    /// order. It returns the ModuleCore on the first object whose ID matches. The result is null
    /// when nothing matches, or when the match has no ModuleCore.
    /// </summary>
    public static ModuleCore GetObjParamWithID(Transform FromRoot, int ID)
    {
        ObjectID[] Objects = FromRoot.GetComponentsInChildren<ObjectID>();

        foreach(ObjectID Obj in Objects)
        {
            if(Obj.ID == ID)
            {
                return Obj.GetComponent<ModuleCore>();
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the root of whatever each docking port under To is connected to. Ports with no
    /// connection are skipped, and two ports linked to the same ship yield one entry.
    /// </summary>
    public static Transform[] GetDockedShips(Transform To)
    {
        List<Transform> ResultList = new List<Transform>();
        DockingPort[] Ports = To.GetComponentsInChildren<DockingPort>();
        foreach (DockingPort port in Ports)
        {
            if(port.ConnectedTo != null)
            {
                Transform child = port.ConnectedTo.transform.root;
                if (ResultList.IndexOf(child) == -1)
                {
                    ResultList.Add(child);
                }
            }
        }

        return ResultList.ToArray();
    }


    /// <summary>
    /// Breadth-first walk over PhysJointLink components that starts at From. Each linked ShipCore
    /// is queued unless it is already queued or done. The walk does not follow links marked
    /// GoingToBeDeleted, nor docking-port links when ExcludeDockingPort is true. The result lists
    /// From first, then parts in discovery order.
    /// </summary>
    public static ShipCore[] GetAllPhysParts(ShipCore From, bool ExcludeDockingPort)
    {   
        List<ShipCore> Result = new List<ShipCore>();
        List<ShipCore> ToProcess = new List<ShipCore>();
        ToProcess.Add(From);

        while (ToProcess.Count > 0)
        {
            foreach (PhysJointLink Link in ToProcess[0].GetComponents<PhysJointLink>())
            {
                if (ExcludeDockingPort && Link.CausedByDockingPort)
                    continue;

                if (Link.GoingToBeDeleted)
                    continue;

                if (Link.ConnectedTo != null)
                {
                    ShipCore Parent = Link.ConnectedTo.GetComponent<ShipCore>();
                    // Checking both lists stops a cycle, such as A linked to B and B linked to A,
                    // from queuing a part twice.
                    if ((Result.IndexOf(Parent) == -1) && (ToProcess.IndexOf(Parent) == -1))
                    {
                        ToProcess.Add(Parent);
                    }
                }
            }


            // A part goes into Result only after its links are scanned, and then it is removed
            // from the front of the queue.
            Result.Add(ToProcess[0]);
            ToProcess.RemoveAt(0);
        }

        return Result.ToArray();
    }

    /// <summary>
    /// Affects colliders on OnObject and its active descendants.
    /// </summary>
    public static void SetColliders(GameObject OnObject, bool NewState)
    {
        Collider[] Cls = OnObject.GetComponentsInChildren<Collider>();
        foreach (Collider C in Cls)
        {
            C.enabled = NewState;
        }
    }

    /// <summary>
    /// Sets the layer on OnObject and each active descendant; inactive children keep their old
    /// layer.
    /// </summary>
    public static void SetLayers(Transform OnObject, int NewLayer)
    {
        Transform[] Transs = OnObject.GetComponentsInChildren<Transform>();
        foreach(Transform T in Transs)
        {
            T.gameObject.layer = NewLayer;
        }
    }

    /// <summary>
    /// Set visibility based on state
    /// </summary>
    /// <param name="OnObject"></param>
    /// <param name="NewState"></param>
    public static void SetMeshRenderers(Transform OnObject, bool NewState)
    {
        // Logging depends on DebugCore's LogRadar switch, so DebugCore.Global must already exist
        // when this is called.
        if (DebugCore.Global.LogRadar)
        {
            Debug.Log("SetMeshRenderers " + NewState + " invoked on " + OnObject.name, OnObject.gameObject);
        }

        // Passing true includes renderers on inactive objects, so they already have the new state
        // when reactivated.
        MeshRenderer[] Rns = OnObject.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer R in Rns)
        {
            R.enabled = NewState;
        }
    }

    /// <summary>
    /// Hides all modules of the object unless it is visible on radar
    /// </summary>
    /// <param name="OnObject"></param>
    public static void InitialSetMeshRenderers(Transform OnObject)
    {
        // Hides modules only when OnObject itself has no VisibleOnRadar; a radar-visible object
        // keeps its current visibility.
        if (OnObject.GetComponent<VisibleOnRadar>() == null)
        {
            foreach (ModuleCore Core in OnObject.GetComponentsInChildren<ModuleCore>())
            {
                Core.SetVisibility(false);
            }
        }
    }
    

    public static Vector3 WorldToScreenPoint(Vector3 Position)
    {
        Vector3 CameraForward = Camera.main.transform.forward;
        Vector3 FromPosToCamera = (Position - Camera.main.transform.position).normalized;

        // Points behind the camera would still get screen coordinates, so a negative dot product
        // returns a far-off position instead.
        if (Vector3.Dot(CameraForward, FromPosToCamera) < 0)
        {
            return new Vector3(100000, 100000, 100000);
        }

        Vector3 Result = Camera.main.WorldToScreenPoint(Position);

       // Depth is dropped, leaving a flat point in screen pixels.
       Result.z = 0;
       return Result;
    }

    public static Vector3 GetRandomPosAroundPlanet(int PlanetID)
    {
        Planet CelestialBody = StarSystem.Global.Planets[PlanetID];

        // Keeps the radius inside the middle 80 percent of the band between atmosphere and gravity
        // radius: with atmosphere 100 and gravity 200 the range is 110 to 190.
        float Difference = CelestialBody.GravityRadius - CelestialBody.AtmosphereRadius;
        float RandomDist = UnityEngine.Random.Range(CelestialBody.AtmosphereRadius + Difference*0.1f, CelestialBody.GravityRadius - Difference * 0.1f);
        Vector3 Result = Utility.RandomPointOnCircle(CelestialBody.transform.position, RandomDist);
        return Result;
    }

    public static Vector3 GetRandomPosOnCircleAroundPlanet(int PlanetID, float DistanceFromCenter)
    {
        Planet CelestialBody = StarSystem.Global.Planets[PlanetID];

        Vector3 Result = Utility.RandomPointOnCircle(CelestialBody.transform.position, DistanceFromCenter);
        return Result;
    }
    public static Vector3 GetRandomPosOutsideOfPlanet(int PlanetID, float DistanceFromSOI)
    {
        Planet CelestialBody = StarSystem.Global.Planets[PlanetID];

        // Distance is measured outward from the gravity radius, so gravity 200 and DistanceFromSOI
        // 50 give a radius of 250.
        Vector3 Result = Utility.RandomPointOnCircle(CelestialBody.transform.position, CelestialBody.GravityRadius + DistanceFromSOI);
        return Result;
    }

    public static void SetFaction(Transform OnObject, int NewFaction)
    {
        // Working from the root means passing any child changes the whole object.
        Transform RootObject = OnObject.root;

        foreach (ModuleCore Core in RootObject.GetComponentsInChildren<ModuleCore>())
        {
            Core.SetFaction(NewFaction);
        }

        VisibleOnRadar VisibleObject = RootObject.GetComponent<VisibleOnRadar>();
        if (VisibleObject != null)
        {
            if (VisibleObject.ConnectedIcon != null)
            {
                // After every active module has the new faction, the radar icon, if any, refreshes
                // its color.
                VisibleObject.ConnectedIcon.UpdateColor();
            }
        }
    }

    /// <summary>
    /// Returns each distinct root that owns a collider on the Default or Ship layer inside the
    /// sphere. Several colliders on one ship give one entry.
    /// </summary>
    public static Transform[] GetRootsInRadius(Vector3 Pos, float Radius)
    {
        List<Transform> Result = new List<Transform>();

        LayerMask CombinedMask = LayerMask.GetMask(new string[] { "Default", "Ship" });
        Collider[] Colliders = Physics.OverlapSphere(Pos, Radius, CombinedMask);

        foreach (Collider Col in Colliders)
        {
            Transform RootCol = Col.transform.root;
            if (Result.IndexOf(RootCol) == -1)
            {
                Result.Add(RootCol);
            }
        }

        return Result.ToArray();
    }

    public static ModuleCore[] GetModulesInRadius(Vector3 Pos, float Radius)
    {
        List<ModuleCore> Result = new List<ModuleCore>();

        LayerMask CombinedMask = LayerMask.GetMask(new string[] { "Default", "Ship" });
        Collider[] Colliders = Physics.OverlapSphere(Pos, Radius, CombinedMask);

        foreach (Collider Col in Colliders)
        {
            // Each collider maps to the nearest ModuleCore on itself or a parent; colliders with
            // none, and repeats of a module, are dropped.
            ModuleCore module = Col.GetComponentInParent<ModuleCore>();
            if (module != null && Result.IndexOf(module) == -1)
            {
                Result.Add(module);
            }
        }

        return Result.ToArray();
    }

    public static Vector2 GetMouseViewportPos()
    {
        Vector2 Result = Input.mousePosition;
        // Divides the pixel position by the screen size, giving 0 to 1 inside the window: x 960 on
        // a 1920-wide screen gives 0.5.
        Result.x = Result.x / Screen.width;
        Result.y = Result.y / Screen.height;
        return Result;
    }

    public static Vector2 GetMouseViewportPosCentered()
    {
        Vector2 Result = GetMouseViewportPos();
        // Shifts and doubles the value to -1 to 1, with 0 at the center: 0.75 becomes 0.5.
        Result = (Result - new Vector2(0.5f, 0.5f))*2;
        return Result;
    }

    public static Transform GetRootOf(Transform Target)
    {
        if(Target != null)
        {
            return Target.root;
        }

        return null;
    }

    /// <summary>
    /// Instance method, so call it through Global. Setting .material gives the cube's renderer its
    /// own material instance before tinting.
    /// </summary>
    public Transform PlaceCube(Vector3 Position, Color color, float Size)
    {
        Transform CubeInstance = Instantiate(GameManager.Global.NetworkPosDebugPrefabA);
        CubeInstance.position = Position;
        CubeInstance.localScale = Vector3.one*Size;
        CubeInstance.GetComponent<MeshRenderer>().material.color = color;
        return CubeInstance;
    }

    /// <summary>
    /// Builds bounds in OfObject's local space. The corners of each active mesh's bounds go to
    /// world space through that mesh's transform, then back into OfObject's space, so nested
    /// rotations, scales and offsets are accounted for.
    /// </summary>
    public static Bounds GetBounds(GameObject OfObject)
    {
        MeshFilter[] MSH = OfObject.GetComponentsInChildren<MeshFilter>();

        Bounds Result = new Bounds();

        foreach(MeshFilter Mesh in MSH)
        {
            Vector3[] Corners = GetBoundsCorners(Mesh.sharedMesh.bounds, Mesh.transform.localScale);
            for (int i = 0; i < 8; i++)
            {
                // TransformPoint applies the mesh transform's full scale, rotation and position.
                Vector3 WorldCorner = Mesh.transform.TransformPoint(Corners[i]);
                Vector3 LocalCorner = OfObject.transform.InverseTransformPoint(WorldCorner);

                Result.Encapsulate(LocalCorner);
            }
        }

        return Result;
    }

    /// <summary>
    /// Indices 0 to 3 lie on the +y face and 4 to 7 on the -y face. Each face runs (+x,+z),
    /// (+x,-z), (-x,-z), (-x,+z).
    /// </summary>
    public static Vector3[] GetBoundsCorners(Bounds bounds, Vector3 Scale)
    {
        Vector3[] Result = new Vector3[8];

        Scale = Vector3.one;

        Result[0] = bounds.center + new Vector3(bounds.extents.x * Scale.x, bounds.extents.y * Scale.y, bounds.extents.z * Scale.z);
        Result[1] = bounds.center + new Vector3(bounds.extents.x * Scale.x, bounds.extents.y * Scale.y, -bounds.extents.z * Scale.z);
        Result[2] = bounds.center + new Vector3(-bounds.extents.x * Scale.x, bounds.extents.y * Scale.y, -bounds.extents.z * Scale.z);
        Result[3] = bounds.center + new Vector3(-bounds.extents.x * Scale.x, bounds.extents.y * Scale.y, bounds.extents.z * Scale.z);


        Result[4] = bounds.center + new Vector3(bounds.extents.x * Scale.x, -bounds.extents.y * Scale.y, bounds.extents.z  * Scale.z);
        Result[5] = bounds.center + new Vector3(bounds.extents.x * Scale.x, -bounds.extents.y * Scale.y, -bounds.extents.z * Scale.z);
        Result[6] = bounds.center + new Vector3(-bounds.extents.x * Scale.x, -bounds.extents.y * Scale.y, -bounds.extents.z * Scale.z);
        Result[7] = bounds.center + new Vector3(-bounds.extents.x * Scale.x, -bounds.extents.y * Scale.y, bounds.extents.z * Scale.z);

        return Result;
    }

    /// <summary>
    /// Maps 0 to 5 to Greek letter names; any other index, including a negative one, returns
    /// "Error".
    /// </summary>
    public static string IntToGreekAlphabet(int Index)
    {
        if(Index == 0)
            return "Alpha";
        if(Index == 1)
            return "Beta";
        if(Index == 2)
            return "Gamma";
        if(Index == 3)
            return "Delta";
        if(Index == 4)
            return "Epsilon";
        if(Index == 5)
            return "Zeta";
        return "Error";
    }

    /// <summary>
    /// Returns the active ship only when Target's root has a HingeTarget whose ConnectedHinge's
    /// root is the object that holds ActiveShipCore; otherwise returns null.
    /// </summary>
    public static ShipCore isPhysJointPartOfActiveShip(Transform Target)
    {
        ShipCore Result = null;

        HingeTarget PHT = Target.root.GetComponent<HingeTarget>();
        if (PHT != null)
        {
            if(PHT.ConnectedHinge.transform.root.gameObject == ShipSwitcher.Global.ActiveShipCore.gameObject)
            {
                Result = ShipSwitcher.Global.ActiveShipCore;
            }
        }

        return Result;
    }

    /// <summary>
    /// Fills every material slot on each active MeshRenderer with NewMaterial and keeps the slot
    /// count; renderers on layer 15 are left unchanged.
    /// </summary>
    public static void SetMultiMaterial(GameObject ForObject, Material NewMaterial)
    {
        foreach (MeshRenderer RN in ForObject.GetComponentsInChildren<MeshRenderer>())
        {
            if (RN.gameObject.layer == 15)
                continue;

            // A new array is assigned because editing the copy returned by .materials would not
            // change the renderer.
            Material[] TEMP_Material = new Material[RN.materials.Length];

            for (int i = 0; i < RN.materials.Length; i++)
            {
                TEMP_Material[i] = NewMaterial;
            }

            RN.materials = TEMP_Material;
        }
    }
}
