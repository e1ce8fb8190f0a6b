/*
 * Drives an AI-controlled ship or station each frame. It takes a focus target from its child
 * target finder and steers by moving the first waypoint close to that target. It raises shields
 * when combat starts and lowers them when it ends. On the server it turns the movement and
 * rotation helpers' outputs into an engine movement vector, which it sends on network ticks. Awake
 * attaches those helpers, and Update reads them every frame. Save and Load keep flags and
 * rail-orbit data in a positional object array, and CompleteLoadRails later turns the rail values
 * into an orbit component.
 */
using UnityEngine;

public class CoreAI : MonoBehaviour, ISaveLoad
{
    public Rigidbody Target;
    public Vector3 NewMovementVector;
    [Header("Links")]
    public MovementAI movementAI;
    public RotatorAI rotatorAI;
    public EngineController engineController;
    public MovementAnalyzer movementAnalyzer;
    public WaypointsSystem waypointsSystem;
    public AITargetFinder aITargetFinder;
    public CommandModule commandModule;
    [Header("Behaviour")]
    public bool InfResources;
    private NetworkView networkView;
    private ShipCore shipCore;
    private ModuleCore moduleCore;
    public bool ControlledByAI;
    public bool CombatMode;
    public bool isStation;
    public ModuleCore FocusTaget;
    public bool ShouldBeDespawnedOnIdle;
    public float NoTargetTimer;
    public bool AttackPlayer;
    public bool KeepCircularOrbit;
    public bool KeepSolarsOpen;
    public Rigidbody CircularOrbitTarget;
    private bool UpdateInfResourcesNextFrame;
    private float RailsPhaseToLoad;
    private float RailsOrbitRadiusToLoad;
    private int RailsPlanetIDToLoad;

    /// <summary>
    /// The four helpers are added and their fields assigned only when the object has no MovementAI
    /// yet; if one already exists, those fields keep whatever was set on the component.
    /// </summary>
    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        engineController = GetComponent<EngineController>();
        commandModule = GetComponent<CommandModule>();
        if (gameObject.GetComponent<MovementAI>() == null)
        {
            movementAI = gameObject.AddComponent<MovementAI>();
            rotatorAI = gameObject.AddComponent<RotatorAI>();
            movementAnalyzer = gameObject.AddComponent<MovementAnalyzer>();
            waypointsSystem = gameObject.AddComponent<WaypointsSystem>();
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the engine lines after it still run: the
    /// movement vector is zeroed and the engine is released from AI control.
    /// </summary>
    public void Remove()
    {
        Destroy(this);
        Destroy(movementAI);
        Destroy(rotatorAI);
        Destroy(movementAnalyzer);
        Destroy(waypointsSystem);
        engineController.MovementVector = Vector3.zero;
        engineController.ControlledByAI = false;
    }

    /// <summary>
    /// Takes the ship from the root object, which DirectSolarsForward needs first. When
    /// KeepSolarsOpen is set it opens and orients every panel. On the server, factions 2 and 3 have
    /// every turret switched to auto fire.
    /// </summary>
    public void UpdateParts()
    {
        shipCore = transform.root.GetComponent<ShipCore>();
        if (KeepSolarsOpen)
        {
            foreach (SolarPanel solarPanel in shipCore.SolarPanels)
            {
                solarPanel.SetState(true);
            }
            DirectSolarsForward();
        }
        if (Network.isServer)
        {
            if (moduleCore.Faction == 2 || moduleCore.Faction == 3)
            {
                foreach (TurretController turretController in shipCore.TurretControllers)
                {
                    if (!turretController.AutoFire)
                    {
                        turretController.SetAutoMode(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A panel whose direction has a negative dot product with the ship's forward axis is flipped,
    /// so panels face the forward hemisphere; a panel exactly perpendicular (dot 0) is left as it
    /// is.
    /// </summary>
    public void DirectSolarsForward()
    {
        foreach (SolarPanel solarPanel in shipCore.SolarPanels)
        {
            if (Vector3.Dot(solarPanel.DirectionVector, transform.forward) < 0)
            {
                solarPanel.SwitchDirection();
            }
        }
    }

    /// <summary>
    /// Enabling creates a finder from the global prefab, parented to this object, only when none
    /// exists; disabling destroys its game object, and Update only reads the finder while
    /// ControlledByAI is set.
    /// </summary>
    public void SetControlledByAI(bool NewValue)
    {
        ControlledByAI = NewValue;
        if (NewValue)
        {
            if (aITargetFinder == null)
            {
                aITargetFinder = Instantiate(AIController.Global.AITargetFinderPrefab, transform.position, transform.rotation);
                aITargetFinder.transform.parent = transform;
            }
        }
        else
        {
            if (aITargetFinder != null)
            {
                Destroy(aITargetFinder.gameObject);
            }
        }

    }

    void Update()
    {
        if (networkView == null)
        {
            networkView = GetComponent<NetworkView>();
        }

        // Reset every frame, so off the server it stays zero.
        NewMovementVector = Vector3.zero;
        // Infinite resources requested by Load are applied here on the next frame, not inside Load
        // itself.
        if (UpdateInfResourcesNextFrame)
        {
            UpdateInfResourcesNextFrame = false;
            if (InfResources)
                UpdateInfResources();
        }
        if (ControlledByAI)
        {
            // While a focus target is held, its ship's main command module is told of the attack
            // every frame, the idle timer is reset, and every rocket launcher tries to fire at it.
            if (FocusTaget != null)
            {
                if (FocusTaget.PartOf != null)
                {
                    CommandModule targetCommander = FocusTaget.PartOf.GetMainCommandModule();
                    if (targetCommander != null)
                    {
                        targetCommander.ReportAboutAttack(commandModule);
                    }
                }
                NoTargetTimer = 0.0f;
                if (moduleCore.PartOf.RocketLaunchers.Count > 0)
                {
                    foreach (RocketLauncher rocketLauncher in moduleCore.PartOf.RocketLaunchers)
                    {
                        rocketLauncher.TryFire(FocusTaget.transform);
                    }
                }
                // A ship, unlike a station, puts its first waypoint 20 units short of the target
                // along the line from itself, facing the target; a target 100 units straight ahead
                // gives a waypoint 80 units ahead that points forward.
                if (!isStation)
                {
                    if (waypointsSystem.Waypoints.Count == 0)
                    {
                        waypointsSystem.CreateWaypoint(FocusTaget.transform.position, Vector3.forward);
                    }
                    Vector3 newPointDir = (FocusTaget.transform.position - transform.position).normalized;
                    waypointsSystem.Waypoints[0].waypointObject.transform.position = FocusTaget.transform.position - newPointDir * 20.0f;
                    waypointsSystem.Waypoints[0].waypointObject.transform.LookAt(waypointsSystem.Waypoints[0].waypointObject.transform.position + newPointDir);
                }

                // Past 200 units the target is dropped, and the finder's front entry, which the
                // idle branch below takes as the target, is removed.
                float distance = Vector3.Distance(transform.position, FocusTaget.transform.position);
                if (distance > 200.0f)
                {
                    FocusTaget = null;
                    Debug.Log("AI: FocusTaget is too far. Target released.", gameObject);
                    if (aITargetFinder.Targets.Count > 0)
                    {
                        aITargetFinder.Targets.RemoveAt(0);
                    }
                }
            }
            else
            {
                // Idle time grows only while no focus target is held; the front of the finder's
                // list, when there is one, becomes the new target.
                NoTargetTimer += Time.deltaTime;
                if (aITargetFinder != null && aITargetFinder.Targets.Count > 0)
                {
                    FocusTaget = aITargetFinder.Targets[0];
                }
            }

            // Entering combat turns on shields that are neither charging nor up.
            if (!CombatMode && FocusTaget != null)
            {
                CombatMode = true;
                foreach (ShieldGenerator shieldGenerator in moduleCore.PartOf.Shields)
                {
                    if (!shieldGenerator.Charge && !shieldGenerator.ShieldUp)
                    {
                        shieldGenerator.SetState(true);
                    }
                }
            }
            // Combat ends after 3 seconds without a target, and only shields that are both
            // charging and up are switched off.
            if (CombatMode && NoTargetTimer >= 3.0f)
            {
                CombatMode = false;
                foreach (ShieldGenerator shieldGenerator in moduleCore.PartOf.Shields)
                {
                    if (shieldGenerator.Charge && shieldGenerator.ShieldUp)
                    {
                        shieldGenerator.SetState(false);
                    }
                }
            }

            if (ShouldBeDespawnedOnIdle)
            {
                // After 120 seconds without a target the whole root object is destroyed.
                if (NoTargetTimer >= 120.0f)
                {
                    Destroy(transform.root.gameObject);
                }
            }
        }
        // Any waypoint overrides the direct Target: both helpers get a null target and follow the
        // first waypoint's position and velocity, with rotation aimed 100 units along that
        // waypoint's forward; with no waypoints, movement and engine AI control are on only while
        // Target is set.
        rotatorAI.AngularAcceleration = movementAnalyzer.MaxAngularAcceleration;
        movementAI.Target = rotatorAI.Target = waypointsSystem.Waypoints.Count > 0 ? null : Target;
        if (waypointsSystem.Waypoints.Count > 0)
        {
            movementAI.TargetPosition = waypointsSystem.Waypoints[0].waypointObject.transform.position;
            movementAI.TargetVelocity = waypointsSystem.Waypoints[0].waypointObject.rigidbody.velocity;
            rotatorAI.TargetPosition = transform.position + waypointsSystem.Waypoints[0].waypointObject.transform.forward * 100.0f;
            movementAI.Active = true;
            engineController.ControlledByAI = true;
        }
        else
        {
            movementAI.Active = Target != null;
            engineController.ControlledByAI = Target != null;
        }
        if (Network.isServer)
        {
            // Circular orbit needs exactly one locked waypoint; any other count clears and
            // recreates it at the ship's current position, and otherwise the waypoint is turned to
            // face the world origin.
            if (KeepCircularOrbit)
            {
                if (waypointsSystem.Waypoints.Count != 1)
                {
                    waypointsSystem.ClearWaypoints();
                    waypointsSystem.CreateWaypoint(transform.position, Vector3.zero);
                    waypointsSystem.Waypoints[0].waypointObject.SetLocked(true);
                }
                else
                {
                    waypointsSystem.Waypoints[0].waypointObject.transform.LookAt(Vector3.zero);
                }
            }
            if (Mathf.Abs(rotatorAI.AngleToTarget) <= 20.0f && Mathf.Abs(rotatorAI.AngularVelocity * Mathf.Rad2Deg) <= 5.0f)
            {
                NewMovementVector.x = movementAI.MoveVector.x;
                NewMovementVector.z = movementAI.MoveVector.z;
            }
            NewMovementVector.x = movementAI.MoveVector.x;
            NewMovementVector.z = movementAI.MoveVector.z;
            // x and z come from the movement helper and y from the rotator's move factor; the
            // vector goes to the engine only while the AI controls it and only on a network tick.
            NewMovementVector.y = rotatorAI.MoveFactor;
            if (Network.isServer && engineController.ControlledByAI)
            {
                if (NetworkTick.Global.TickNow)
                {
                    engineController.SetMovementVectorFromAIRPC(NewMovementVector);
                }
            }
        }
    }

    /// <summary>
    /// The target travels as its ObjectID, and every peer looks the object up by that ID and uses
    /// the Rigidbody on its root as Target.
    /// </summary>
    public void SetTarget(GameObject NewTarget)
    {
        int ID = NewTarget.GetComponent<ObjectID>().ID;
        GetComponent<NetworkView>().RPC("SetTargetRPC", RPCMode.All, ID);
    }

    [RPC]
    public void SetTargetRPC(int NewTargetID)
    {
        Target = NetworkUtility.FindObjectWithID(NewTargetID).transform.root.GetComponent<Rigidbody>();
        Debug.Log("Target for CoreAI assigned: " + Target.gameObject.name, gameObject);
    }

    /// <summary>
    /// Refreshes the ship's parts and gives resource IDs 10, 11 and 18 each an NPSInfFuel-marked
    /// storage, then auto-connects the first command module; the ship needs at least one command
    /// module.
    /// </summary>
    public void UpdateInfResources()
    {
        transform.root.GetComponent<ShipCore>().UpdateParts();
        SupplyAIWithResource(transform.root.GetComponent<ShipCore>(), 10);
        SupplyAIWithResource(transform.root.GetComponent<ShipCore>(), 11);
        SupplyAIWithResource(transform.root.GetComponent<ShipCore>(), 18);
        transform.root.GetComponent<ShipCore>().CommandModules[0].AutoConnect();
    }

    /// <summary>
    /// Picks the last storage already holding the resource, or else the first empty storage of the
    /// resource's content type, filled to half its maximum volume. With neither, nothing is
    /// attached. Each call adds another NPSInfFuel component to the chosen storage's object.
    /// </summary>
    public void SupplyAIWithResource(ShipCore TargetShip, int ResourceID)
    {
        Storage storage = null;
        foreach (Storage thisStorage in TargetShip.Storages)
        {
            if (thisStorage.ContentID == ResourceID)
            {
                storage = thisStorage;
            }
        }
        if (storage == null)
        {
            int contentType = ResourcesList.Global.AllResources[ResourceID].Type;
            foreach (Storage thisStorage in TargetShip.Storages)
            {
                if (thisStorage.ForContentType == contentType && thisStorage.ContentVolume == 0.0f)
                {
                    storage = thisStorage;
                    storage.Modify(ResourceID, storage.MaxVolume / 2.0f, true);
                    Debug.LogWarning(ResourceID + " Added to", storage);
                    break;
                }
            }
        }
        if (storage != null)
        {
            NPSInfFuel nPSInfFuel = storage.gameObject.AddComponent<NPSInfFuel>();
            nPSInfFuel.storage = storage;
            nPSInfFuel.ConectedCommandModule = TargetShip.CommandModules[0];
        }
    }

    /// <summary>
    /// Slot 0 holds the orbit flag, 1 the distance offset, 2 infinite resources and 4 the station
    /// flag. Slots 5 to 7 hold rail phase, radius and center planet ID only when the root has
    /// OrbitOnRails; otherwise they stay null.
    /// </summary>
    public object Save()
    {
        object[] Data = new object[8];
        Data[0] = KeepCircularOrbit;
        Data[1] = movementAI.DistanceOffset;
        Data[2] = InfResources;
        Data[4] = isStation;

        OrbitOnRails orbitOnRails = transform.root.GetComponent<OrbitOnRails>();
        if (orbitOnRails != null)
        {
            Data[5] = orbitOnRails.Phase;
            Data[6] = orbitOnRails.OrbitRadius;
            Data[7] = orbitOnRails.CenterPlanet.GetComponent<ObjectID>().ID;
            Debug.Log("Core AI saved pos: " + transform.root.position);
        }
        return Data;
    }

    /// <summary>
    /// Length checks let shorter arrays load, leaving the fields for missing slots unchanged; a
    /// station root is added to the world creator's NPC list.
    /// </summary>
    public void Load(object Data)
    {
        object[] inputData = (object[])Data;
        KeepCircularOrbit = (bool)inputData[0];
        movementAI.DistanceOffset = (float)inputData[1];

        if (inputData.Length > 2)
        {
            InfResources = (bool)inputData[2];
        }
        if (inputData.Length > 4)
        {
            isStation = (bool)inputData[4];
        }
        if (isStation)
        {
            WorldCreator.Global.CreatedNPC.Add(transform.root.gameObject);
        }
        if (InfResources)
        {
            UpdateInfResourcesNextFrame = true;
        }
        // Rail values are only stashed here; a null slot 5 leaves them at zero for
        // CompleteLoadRails.
        if (inputData.Length > 5)
        {
            if (inputData[5] != null)
            {
                RailsPhaseToLoad = (float)inputData[5];
                RailsOrbitRadiusToLoad = (float)inputData[6];
                RailsPlanetIDToLoad = (int)inputData[7];
            }
        }
    }

    public void CompleteLoadRails()
    {
        // A zero radius means no rail data was loaded, so no orbit component is added.
        if (RailsOrbitRadiusToLoad != 0)
        {
            OrbitOnRails orbitOnRails = transform.root.gameObject.AddComponent<OrbitOnRails>();
            orbitOnRails.CenterPlanet = NetworkUtility.FindObjectWithID(RailsPlanetIDToLoad).GetComponent<Planet>();
            orbitOnRails.Phase = RailsPhaseToLoad;
            orbitOnRails.SetOrbitRadius(RailsOrbitRadiusToLoad);
            // The phase and radius are set before Start is called on the component.
            orbitOnRails.Start();
            Debug.Log("Core AI loaded pos: " + transform.root.position);
        }
    }
}
