/*
 * Runs a queue of build, repair and deconstruct jobs for one module. Each frame it works only on
 * the first queued target within Radius. It draws or refunds resources through ResourceConnectors,
 * asks for power, and advances the target's Construct or Deconstruct. Jobs arrive through
 * networked RPCs. Repairs go from a client to the server, which checks range and money, charges
 * the faction, and then tells every peer to heal the module. Save stores the jobs as object IDs,
 * and Load resolves them back into modules during the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class EngineeringBay : MonoBehaviour 
{
    [Header("Radius")]
    public float Radius = 20f;

    /// <summary>
    /// Work queue whose index 0 is the only entry processed; it is kept index-for-index with
    /// TasksType, so every removal takes the same index from both lists.
    /// </summary>
    public List<ModuleCore> Tasks;
    /// <summary>
    /// Type 0 is also accepted and goes down the building branch, but with the force flag passed to
    /// Construct.
    /// </summary>
    public List<int> TasksType;//1: building, -1: deconstructing

    /// <summary>
    /// Recomputed every Update before use: 25, raised to 100 in sandbox mode, and forced back to 25
    /// when BuildWithoutResources is set, even in sandbox mode.
    /// </summary>
    public float BuildRate;

    public int EngineersCount;

    //internal properties
    public PowerConsumer powerConsumer;
    /// <summary>
    /// Indexed directly by resource ID from RequiredResources, so it needs an entry for every ID a
    /// module can require.
    /// </summary>
    public Connector[] ResourceConnectors;

    /// <summary>
    /// Per-frame request flag: Update clears it after drawing, so the circle only persists while
    /// something sets it again each frame.
    /// </summary>
    public bool ShowRadiusCircle;
    public Transform RadiusCircle;

    /// <summary>
    /// Result of the latest check-mode call to ExtractResources for the current job.
    /// </summary>
    public bool EnoughResources;

    /// <summary>
    /// Makes ExtractResources succeed without touching connectors.
    /// </summary>
    public bool BuildWithoutResources;

    [Header("Tasks Render")]
    public bool ShowConnection;
    public BuildTaskRenderer RendererPrefab;
    public BuildTaskRenderer RendererInstance;
    public ModuleCore moduleCore;

    [Header("IK")]
    public Transform ArmBase;
    public Transform IKTarget;
    public RootMotion.FinalIK.CCDIK IKComponent;
    /// <summary>
    /// Rest pose of the IK target, captured in Awake before anything moves it.
    /// </summary>
    Vector3 DefaultIKTargetPos;
    Vector3 TargetIKPos;
    Vector3 CurrentIKPos;
    /// <summary>
    /// SmoothDamp velocity state; it must survive between frames for the smoothing to stay
    /// continuous.
    /// </summary>
    Vector3 IKPosVel;
    /// <summary>
    /// Smoothing time passed to SmoothDamp; larger values make the arm lag more.
    /// </summary>
    public float IKPosSmoothFactor = 0.3f;
    public float TargetVerticalOffset;

    [Header("Sparks")]
    public Effect WeldingEffect;
    public Transform WeldingEffectHolder;

    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        DefaultIKTargetPos = IKTarget.localPosition;
        CurrentIKPos = DefaultIKTargetPos;
        TargetIKPos = DefaultIKTargetPos;
    }

    void Start()
    {
        // Replaces the prefab reference with a child instance, so Update toggles the spawned
        // effect rather than the asset.
        WeldingEffect = GameObject.Instantiate(WeldingEffect, WeldingEffectHolder);
        WeldingEffect.transform.localPosition = Vector3.zero;
        WeldingEffect.transform.localEulerAngles = new Vector3(130, 90, 90);
    }

    void Update()
    {
        #region Draw Working Radius Circle ("OnBuildableObjectSelected")
        if (ShowRadiusCircle)
        {
            if (RadiusCircle == null)
            {
                // Created lazily from the shared prefab the first frame it is requested.
                RadiusCircle = Instantiate(EditorSystem.Global.ShipyardRadiusCirclePrefab);
            }
            RadiusCircle.transform.position = ArmBase.position;
            // Uniform scale equal to Radius, so the circle's size follows the working radius.
            RadiusCircle.transform.localScale = new Vector3(Radius, Radius, Radius);
        }
        else if(RadiusCircle != null)
        {
            Destroy(RadiusCircle.gameObject);
            RadiusCircle = null;
        }
        ShowRadiusCircle = false;
        #endregion

        #region Load
        // IDs from Load are turned into modules here, on the first Update after Load.
        if (LoadOnNextFrame)
        {
            LoadOnNextFrame = false;
            CompleteLoad();
        }
        #endregion

        // BuildRate is in build points per second; for example, 25 at 60 fps gives about 0.42
        // points per frame before power scaling.
        BuildRate = 25f;
        if (GameManager.Global.SandboxMode)
        {
            BuildRate = 100f;
        }
        if (BuildWithoutResources)
        {
            BuildRate = 25f;
        }
        #region IK
        if (IKComponent != null)
        {
            // Runs even when idle, so the arm glides back to its rest pose after a job ends.
            CurrentIKPos = Vector3.SmoothDamp(CurrentIKPos, TargetIKPos, ref IKPosVel, IKPosSmoothFactor);
            IKTarget.localPosition = CurrentIKPos;
        }
        // Destroyed modules compare equal to null in Unity, so destroyed targets are removed from
        // both lists.
        for (int t = 0; t < Tasks.Count; t++)
        {
            if (Tasks[t] == null)
            {
                Tasks.RemoveAt(t);
                TasksType.RemoveAt(t);
            }
        }
        if (IKComponent != null)
        {
            // Reset to rest each frame; the work branches below overwrite the target and enable
            // welding only while work actually happens.
            TargetIKPos = DefaultIKTargetPos;
            WeldingEffect.Play = false;
        }
        #endregion

        #region Building & Engineers & Resource Extraction
        // No power is requested unless a job has resources this frame.
        powerConsumer.PowerLevel = 0f;
        if (Tasks.Count > 0 && BuildRate != 0)
        {
            if (Tasks[0] == null)
            {
                Tasks.RemoveAt(0);
                TasksType.RemoveAt(0);
                // Returning here skips the rest of Update, including the connection renderer, for
                // this frame.
                return;
            }
            float distance = Vector3.Distance(Tasks[0].transform.position, ArmBase.position);
            // Uses the same arm-base distance as the controller; an out-of-range job is dropped,
            // not paused.
            if (distance > Radius)
            {
                Tasks.RemoveAt(0);
                TasksType.RemoveAt(0);
            }
            else if (TasksType[0] == 1 || TasksType[0] == 0)
            {
                // Check pass at the full unscaled rate, with Modify receiving false as its third
                // argument; the real draw follows only if every resource passes.
                EnoughResources = ExtractResources(Tasks[0], BuildRate * Time.deltaTime, true);

                if (EnoughResources)
                {
                    powerConsumer.PowerLevel = 1f;

                    // Work scales with power satisfaction: for example, BuildRate 25 at
                    // satisfaction 0.5 gives 12.5 points per second, and the same value drives
                    // both resource draw and construction.
                    float RealBuildRate = BuildRate * powerConsumer.Satisfaction;
                    ExtractResources(Tasks[0], RealBuildRate * Time.deltaTime);

                    #region IK
                    if (IKComponent != null)
                    {
                        // Aims at the top of the target's bounds, expressed in this object's local
                        // space, plus TargetVerticalOffset.
                        TargetIKPos = transform.InverseTransformPoint(Tasks[0].transform.position + new Vector3(0, Tasks[0].bounds.extents.y, 0));
                        TargetIKPos += new Vector3(0, TargetVerticalOffset, 0);
                        // Sparks only once the arm is within 0.1 units of the target point and
                        // more than 5% of the requested power is supplied.
                        if (Vector3.Distance(CurrentIKPos, TargetIKPos) < 0.1f && powerConsumer.Satisfaction > 0.05f)
                        {
                            WeldingEffect.Play = true;
                        }
                    }
                    #endregion

                    bool force = TasksType[0] == 0;
                    // A true return means the job is finished, so it is popped from both lists.
                    if (Tasks[0].Construct(RealBuildRate * Time.deltaTime, force))
                    {
                        Tasks.RemoveAt(0);
                        TasksType.RemoveAt(0);
                    }
                }
            }
            else if (TasksType[0] == -1)
            {
                // With no build points left, the remaining deconstruction runs at full BuildRate
                // with no resource or power check.
                if (Tasks[0].CurBuildPoints == 0f)
                {
                    if (Tasks[0].Deconstruct(BuildRate * Time.deltaTime))
                    {
                        Tasks.RemoveAt(0);
                        TasksType.RemoveAt(0);
                    }
                    return;
                }


                // Negative build points make ExtractAmount negative, so Modify receives a positive
                // amount and resources flow back to the connected storage.
                EnoughResources = ExtractResources(Tasks[0], -BuildRate * Time.deltaTime, true);

                if (EnoughResources)
                {
                    powerConsumer.PowerLevel = 1f;

                    float RealBuildRate = BuildRate * powerConsumer.Satisfaction;
                    // The refund is capped at the remaining build points: for example, a step of
                    // 0.4 with only 0.1 points left refunds for 0.1.
                    ExtractResources(Tasks[0], -Mathf.Min(RealBuildRate * Time.deltaTime, Tasks[0].CurBuildPoints));
                    #region IK
                    if (IKComponent != null)
                    {
                        TargetIKPos = transform.InverseTransformPoint(Tasks[0].transform.position + new Vector3(0, Tasks[0].bounds.extents.y, 0));
                        TargetIKPos += new Vector3(0, TargetVerticalOffset, 0);
                        if (Vector3.Distance(CurrentIKPos, TargetIKPos) < 0.1f && powerConsumer.Satisfaction > 0.05f)
                        {
                            WeldingEffect.Play = true;
                        }
                    }
                    #endregion

                    if (Tasks[0].Deconstruct(RealBuildRate * Time.deltaTime))
                    {
                        Tasks.RemoveAt(0);
                        TasksType.RemoveAt(0);
                    }
                }

            }
        }
        #endregion
        #region Render Connection
        if (ShowConnection)
        {
            if (RendererInstance == null)
            {
                RendererInstance = Instantiate(RendererPrefab);
                // Gives the renderer a back-reference to the bay whose jobs it draws.
                RendererInstance.engineeringBay = this;
            }
        }
        else if (RendererInstance != null)
        {
            Destroy(RendererInstance.gameObject);
        }
        ShowConnection = false;
        #endregion
    }

    void OnDestroy()
    {
        if (RadiusCircle != null)
        {
            Destroy(RadiusCircle.gameObject);
        }
    }

    /// <summary>
    /// Returns true at once when building without resources or in sandbox mode. Otherwise, each
    /// required resource is scaled as Amount × ForBuildPoints / MaxBuildPoints; for example, 50
    /// units with MaxBuildPoints 100 and ForBuildPoints 0.5 gives 0.25. The loop does not stop at a
    /// failure, so every failing connector is marked with ColorMarkerID 2 and shows its warning.
    /// </summary>
    public bool ExtractResources(ModuleCore Module, float ForBuildPoints, bool CheckMode = false)
    {
        if (BuildWithoutResources)
        {
            return true;
        }
        if (GameManager.Global.SandboxMode)
        {
            return true;
        }

        bool Complete = true;
        for (int k = 0; k < Module.RequiredResources.Length; k++)
        {
            int ID = Module.RequiredResources[k].ID;
            float Amount = Module.RequiredResources[k].Amount;
            float ExtractAmount = Amount * (ForBuildPoints / Module.MaxBuildPoints);
            
            // A connector with nothing attached counts as a failure for that resource.
            if (ResourceConnectors[ID].ConnectedTo != null)
            {
                if (!(ResourceConnectors[ID].ConnectedTo.Modify(ID, -ExtractAmount, !CheckMode)))
                {
                    ResourceConnectors[ID].ColorMarkerID = 2;
                    Complete = false;
                    ResourceConnectors[ID].ShowWarningNotEnoughResource();
                }
            }
            else
            {
                ResourceConnectors[ID].ColorMarkerID = 2;
                Complete = false;
                ResourceConnectors[ID].ShowWarningNotConnected();
            }
        }

        return Complete;
    }

    void OnObjectSelected()
    {
        ShowConnection = true;
    }

    void OnObjectHovered()
    {
        ShowConnection = true;
    }

    #region Tasks
    public void ClearTasks()
    {
        // RPCMode.All includes the sender, so the local queue is cleared through the same RPC
        // path.
        GetComponent<NetworkView>().RPC("ClearTasksRPC", RPCMode.All);
    }
    [RPC]
    public void ClearTasksRPC()
    {
        Tasks = new List<ModuleCore>();
        TasksType = new List<int>();
    }
    [RPC]
    public void AddTask(int ObjectID, int NewTaskType)
    {
        // Resolves the network object ID into its ModuleCore on each peer.
        ModuleCore ObjectOfNewTask = NetworkUtility.FindObjectWithID(ObjectID).GetComponent<ModuleCore>();
        AddTaskLocally(ObjectOfNewTask, NewTaskType);
    }
    public void AddTaskLocally(ModuleCore ObjectOfNewTask, int NewTaskType)
    {
        // A bay never queues itself.
        if (ObjectOfNewTask == moduleCore)
        {
            return;
        }
        // A module already queued keeps its original type and place; the new request is ignored.
        if (Tasks.IndexOf(ObjectOfNewTask) == -1)
        {
            Tasks.Add(ObjectOfNewTask);
            TasksType.Add(NewTaskType);
        }
    }
    [RPC]
    public void ClearAndAddTask(int ObjectID, int NewTaskType)
    {
        ClearTasksRPC();
        AddTask(ObjectID, NewTaskType);
    }
    #endregion

    #region Repairing
    /// <summary>
    /// Called on the server, it processes the request directly; called on a client, it forwards the
    /// module ID to the server by RPC.
    /// </summary>
    public void AskToRepair(ModuleCore TargetModule)
    {
        int ModuleID = TargetModule.GetComponent<ObjectID>().ID;
        if (Network.isServer)
        {
            RepairRequest(ModuleID);
        }
        else
        {
            GetComponent<NetworkView>().RPC("RepairRequest", RPCMode.Server, ModuleID);
        }
    }

    [RPC]
    public void RepairRequest(int ModuleID)
    {
        // Only the server may charge credits and authorise a repair.
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }
        ModuleCore TargetModule = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();

        Debug.Log("Someone asked server to repair a module", TargetModule.gameObject);
        
        float Value = GetPriceForRepair(TargetModule);


        //Check Distance
        bool InRepairRange = EditorSystem.Global.InRangeOfShipyard(TargetModule.transform, this, true);
        if (InRepairRange)
        {
            // Money is checked on the target module's faction.
            bool enoughCcredits = PlayersDatabase.Global.FindPlayerByFaction(TargetModule.Faction).Money >= Value;
            if (enoughCcredits)
            {
                PlayersDatabase.Global.ModifyCreditsForFaction(TargetModule.Faction, -Value);
                // Credits are deducted on the server only, and the heal is then broadcast to all
                // peers.
                GetComponent<NetworkView>().RPC("RepairAnswer", RPCMode.All, ModuleID);
            }
        }
    }
    [RPC]
    public void RepairAnswer(int ModuleID)
    {
        ModuleCore TargetModule = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
        //heal TargetModule
        float HPDifference = TargetModule.hitPoints.MaxHP - TargetModule.hitPoints.CurHP;
        // Heals by applying negative damage equal to the missing HP, which brings CurHP up to
        // MaxHP.
        TargetModule.hitPoints.TakingDamage(-HPDifference, false, 0);
    }
    
    public float GetPriceForRepair(ModuleCore TargetModule)
    {
        // Half the price times the missing HP fraction, rounded: Price 300 at 40/100 HP gives 300
        // × 0.6 / 2 = 90, and Price 10 at 95/100 HP gives 0.25, which rounds to 0.
        float HpFactor = 1f - TargetModule.hitPoints.CurHP / TargetModule.hitPoints.MaxHP;
        float Value = TargetModule.Price * HpFactor / 2f;
        Value = Mathf.Round(Value);
        return Value;
    }

    #endregion

    public void SwitchBuildMenu()
    {
        SpawnWindow.Global.SwitchForEngineeringBay(this);
    }

    #region Save/Load
    public object[] Save()
    {
        object[] Data = new object[2];
        int[] TasksIDs = ModuleCoreToIDs(Tasks.ToArray());
        Data[0] = TasksIDs;
        // Stores the TasksType list itself alongside the ID array.
        Data[1] = TasksType;
        return Data;
    }
    /// <summary>
    /// Holds the loaded IDs between Load and CompleteLoad.
    /// </summary>
    int[] IDs;
    bool LoadOnNextFrame = false;
    public void Load(object[] Data)
    {
        IDs = (int[])Data[0];
        // TasksType is replaced immediately, while Tasks is rebuilt a frame later from IDs.
        TasksType = (List<int>)Data[1];
        LoadOnNextFrame = true;
    }
    void CompleteLoad()
    {
        ModuleCore[] TargetModules = IDsToModuleCore(IDs);
        // Keeps the saved order, so each module lines up with its TasksType entry again.
        Tasks = new List<ModuleCore>(TargetModules);
    }
    public int[] ModuleCoreToIDs(ModuleCore[] Objects)
    {
        int[] IDList = new int[Objects.Length];
        for (int k = 0; k < Objects.Length; k++)
        {
            // Null entries leave the default 0 in the ID array.
            if (Objects[k] != null)
            {
                IDList[k] = Objects[k].GetComponent<ObjectID>().ID;
            }
        }
        return IDList;
    }
    public ModuleCore[] IDsToModuleCore(int[] IDs)
    {
        ModuleCore[] TargetModules = new ModuleCore[IDs.Length];
        for (int k = 0; k < IDs.Length; k++)
        {
            TargetModules[k] = NetworkUtility.FindObjectWithID(IDs[k]).GetComponent<ModuleCore>();
        }
        return TargetModules;
    }
    #endregion
}
