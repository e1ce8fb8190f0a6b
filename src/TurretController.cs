using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TurretRangeVisualizer : MonoBehaviour
{
    public TurretController TurretClass;
    public Transform ImpactPoint;
    public LineRenderer FiringLine;
    public LineRenderer Outer;
    public LineRenderer BorderLeft;
    public LineRenderer BorderRight;
    public Transform Point1;
    public Transform Point2;

    public float AngleOffsetFactor;

    public void Render()
    {
        float Angle = TurretClass.turret.FiringArcInDeg;
        float Radius = TurretClass.MaxRange;

        DrawArc(Outer, Angle, 128, Radius);

        Vector2 Border1 = Utility.RadianToVector(Angle * Mathf.Deg2Rad) * 1.0f;
        Vector2 Border2 = Utility.RadianToVector(Angle * Mathf.Deg2Rad) * Radius;
        Vector2 Border3 = Utility.RadianToVector(-Angle * Mathf.Deg2Rad) * 1.0f;
        Vector2 Border4 = Utility.RadianToVector(-Angle * Mathf.Deg2Rad) * Radius;

        BorderLeft.SetPosition(0, new Vector3(Border1.x, 0.0f, Border1.y));
        BorderLeft.SetPosition(1, new Vector3(Border2.x, 0.0f, Border2.y));

        BorderRight.SetPosition(0, new Vector3(Border3.x, 0.0f, Border3.y));
        BorderRight.SetPosition(1, new Vector3(Border4.x, 0.0f, Border4.y));

        Point1.localPosition = new Vector3(Border2.x, 0.0f, Border2.y);
        Point2.localPosition = new Vector3(Border4.x, 0.0f, Border4.y);
    }

    void Update()
    {
        if (TurretClass != null)
        {
            transform.position = TurretClass.transform.parent.position;
            transform.rotation = TurretClass.transform.parent.rotation;

            Vector3 ShootPos = TurretClass.turretVisualContact.ImpactPos;
            ImpactPoint.position = ShootPos;

            FiringLine.SetPosition(0, TurretClass.transform.position);
            FiringLine.SetPosition(1, ShootPos);
        }
        else
            Remove();
    }

    private void DrawArc(LineRenderer RendererComponent, float Angle, int Iterations, float Radius)
    {
        float Step = (Angle * 2.0f) * AngleOffsetFactor * Mathf.Deg2Rad / (Iterations - 1);
        RendererComponent.SetVertexCount(Iterations);

        for (int i = 0; i < Iterations; i++)
        {
                Vector2 Pos = Utility.RadianToVector(((-Angle * AngleOffsetFactor) * Mathf.Deg2Rad) + (Step * i)) * Radius;

                RendererComponent.SetPosition(i, new Vector3(Pos.x, 0.0f, Pos.y));
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}

public class TurretTargetRenderer : MonoBehaviour
{
    public TurretController ConnectedTurret;

    public LineRenderer Line;
    public Transform StartPoint;
    public Transform EndPoint;
    public float VerticalOffset;

    void Update()
    {
        if (ConnectedTurret != null && ConnectedTurret.turret.Target != null)
        {
            Vector3 L1 = ConnectedTurret.transform.position + new Vector3(0.0f, VerticalOffset, 0.0f);
            Vector3 L2 = ConnectedTurret.turret.Target.transform.position + new Vector3(0.0f, VerticalOffset, 0.0f);

            StartPoint.position = L1;
            EndPoint.position = L2;

            Line.SetPosition(0, L1);
            Line.SetPosition(1, L2);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

public class TargetFinder : MonoBehaviour
{
}

public class TurretTargetFinder : MonoBehaviour
{
    public Collider collider;

    public List<GameObject> Targets;

    public TurretController turretController;

    void Update()
    {
        for (int i = 0; i < Targets.Count; i++)
            if (Targets[i] == null) Targets.RemoveAt(i);
    }

    void OnTriggerEnter(Collider OtherCollider)
    {
        ModuleCore AffectedCore = OtherCollider.GetComponentInParent<ModuleCore>();

        if (AffectedCore != null)
        {
            // Per condition for each target type
            if (turretController.FireDebris && AffectedCore.isDebris)
                Targets.Add(AffectedCore.gameObject);

            if (turretController.TargetRockets && AffectedCore.GetComponent<Rocket>() != null &&
                AffectedCore.Faction != turretController.moduleCore.Faction)
                    Targets.Add(AffectedCore.gameObject);

            // Checking for auto fire
            if (turretController.AutoFire && !AffectedCore.hitPoints.Invulnerable &&
                 FactionManager.Global.GetRelationBetween(turretController.moduleCore.Faction, AffectedCore.Faction) < 0.0f)
                   Targets.Add(AffectedCore.gameObject);
        }
    }

    public void ResetTargets()
    {
        Targets.Clear();
        collider.enabled = false;
        collider.enabled = true;
    }
}

public class Turret : MonoBehaviour {
    [Header("Input")]
    public bool KeepDefaultPos;
    public Transform Target;
    public Vector3 TargetGlobalPos;

    [Header("Characteristics")]
    public float TurnRate = 1.2f;
    public float FiringArcInDeg = 45.0f;
    public float AlignThreshold = 10.0f; 

    [Header("Debug")]
    public Vector3 LocalPos;
    public float AngleToTarget;
    public float DeltaAngle;
    public float TurnRatePerFrame;
    public float ResultRotation;
    public float CurrentAngle;
    private float FiringArcInRad;

    [Header("Outputs")]
    public bool Aligned;

    public PowerConsumer powerConsumer;

    public bool Active = true;

    void Awake()
    {
        FiringArcInRad = FiringArcInDeg * Mathf.Deg2Rad;
    }

    void FixedUpdate()
    {
        if (Active)
        {
            if (KeepDefaultPos)
                TargetGlobalPos = transform.parent.position + transform.parent.forward;           

            Vector3 VectorToTarget = TargetGlobalPos - transform.position;

            AngleToTarget = Utility.AngleBetweenVector3(VectorToTarget.normalized, transform.parent.forward) * -1;

            DeltaAngle = AngleToTarget - CurrentAngle;

            TurnRatePerFrame = TurnRate * Time.deltaTime;

            // Set power needed
            powerConsumer.PowerLevel = Mathf.Abs(ResultRotation / TurnRatePerFrame);
         
            ResultRotation = Mathf.Clamp(TurnRatePerFrame, 0.0f, Mathf.Abs(DeltaAngle)) * Mathf.Sign(DeltaAngle);

            CurrentAngle += ResultRotation * powerConsumer.Satisfaction;

            CurrentAngle = Mathf.Clamp(CurrentAngle, -FiringArcInDeg, FiringArcInDeg);      

            transform.localEulerAngles = new Vector3(0, CurrentAngle, 0);


            // Outputs
            Aligned = false;
            if (Target != null && DeltaAngle > -AlignThreshold && DeltaAngle < AlignThreshold)
                Aligned = true;
        }
    }
}

public class TurretController : MonoBehaviour
{
    public WeaponManager weaponManager;

    public int Group;

    public Transform PriorityTarget;

    public float MaxRange;

    [Header("Behaviour")]
    public bool ManualControl;           // control over computer
    public bool AutoFire;                  //  fired at nearby targets
    public bool FireDebris;               // is debris need to be targeted
    public bool TargetRockets;           // is incoming rockets need to be targeted

    [Header("Links")]
    public Turret turret;
    public WeaponJoint ConnectedWeaponJoint;
    public TurretVisualContact turretVisualContact;
    public TurretTargetFinder turretTargetFinder;

    [Header("UI Render")]
    public bool DisplayTarget;
    public bool ShowRange;

    public TurretRangeVisualizer TurretRendererInstance;

    public TurretTargetRenderer TurretTargetRendererInstance;

    public ModuleCore moduleCore;

    ModuleInterface moduleInterface;

    public bool DebugMode;

    public void ResetTarget()
    {
        turret.Target = null;
        turretTargetFinder.ResetTargets();
    }

    void Awake()
    {
        moduleCore = GetComponentInParent<ModuleCore>();
        moduleInterface = GetComponent<ModuleInterface>();

        turretTargetFinder.turretController = this;
    }

    void Start()
    {
        TurretRendererInstance = Instantiate(WeaponInput.Global.TurretRendererPrefab) as TurretRangeVisualizer;
        TurretRendererInstance.TurretClass = this;
        TurretRendererInstance.Render();

        // Init interface
        moduleInterface.InitializeArray(7);

        moduleInterface.Values[0].Name = LocalizationCore.GetTextByID(571); // Turret arc
        moduleInterface.Values[1].Name = LocalizationCore.GetTextByID(572); // Turn rate
        moduleInterface.Values[2].Name = LocalizationCore.GetTextByID(573); // Max range
        moduleInterface.Values[3].Name = LocalizationCore.GetTextByID(574); // Manual mode
        moduleInterface.Values[4].Name = LocalizationCore.GetTextByID(575); // Auto fire
        moduleInterface.Values[5].Name = LocalizationCore.GetTextByID(576); // Target debris
        moduleInterface.Values[6].Name = LocalizationCore.GetTextByID(577); // Target rockets


        moduleInterface.Values[0].OutputValue = turret.FiringArcInDeg.ToString() + " " + LocalizationCore.GetTextByID(578);
        moduleInterface.Values[1].OutputValue = turret.TurnRate.ToString() + " " + LocalizationCore.GetTextByID(579);

    }

    void Update()
    {
        moduleInterface.Values[2].OutputValue = MaxRange.ToString();
        moduleInterface.Values[3].OutputValue = ManualControl.ToString();
        moduleInterface.Values[4].OutputValue = AutoFire.ToString();
        moduleInterface.Values[5].OutputValue = FireDebris.ToString();
        moduleInterface.Values[6].OutputValue = TargetRockets.ToString();

        if (!moduleCore.Built)
            return;

        // Range render on/off
        DisplayTarget = ShowRange;

        // Check for Command module
        if (moduleCore.PartOf.GetMainCommandModule() == null)
        {
            turret.Active = false;
            AutoFire = false;
        }
        else
            turret.Active = true;
            

        // Manual control
        if (ManualControl && weaponManager != null)
        {
            turret.TargetGlobalPos = weaponManager.transform.TransformPoint(weaponManager.LocalTargetPos);
            turret.KeepDefaultPos = false;

            if (moduleCore.isMine && Input.GetMouseButton(0))
                Fire();
        }
        else
            turret.KeepDefaultPos = true;
            
        // Auto machine
        if (AutoFire)
        {
            if (turret.Target == null)
            {
                if (Network.isServer)
                {
                    foreach (GameObject NGameObject in turretTargetFinder.Targets)
                    {
                        if (NGameObject != null)
                        {
                            SetTargetCallRPC(NGameObject.transform, true); // Automatically targets
                        }
                    }
                }
            }
            else
            {
                turret.KeepDefaultPos = false;

                // Predict target position
                Vector3 CurrentPos = turret.Target.position;

                float Distance = Vector3.Distance(transform.position, CurrentPos);

                float ProjectileVelocity = ConnectedWeaponJoint.AttachedWeapon.GetProjectileVelocity();

                float TimeToHit = Distance / ProjectileVelocity;

                Rigidbody rigidbody = turret.Target.root.GetComponent<Rigidbody>();

                Vector3 RelativeVelocity = rigidbody.GetPointVelocity(CurrentPos) - transform.root.GetComponent<Rigidbody>().velocity;

                Vector3 PredictToPos = CurrentPos + RelativeVelocity * TimeToHit;

                turret.TargetGlobalPos = PredictToPos;

                if (Network.isServer) 
                {
                    turretVisualContact.Check();

                    ModuleCore TargetCore = null;
                    ModuleCore PointerCore = null;

                    if (turret.Target != null)
                        TargetCore = turret.Target.GetComponentInParent<ModuleCore>();

                    if (turretVisualContact.PointedAt != null)
                        PointerCore = turretVisualContact.PointedAt.GetComponentInParent<ModuleCore>();

                    if (turret.Aligned)
                    {
                        if (DebugMode)
                            Debug.Log("Turret aligned");
                        if (PointerCore == null)
                        {
                            if (DebugMode)
                                Debug.Log("Turret will miss, but it will shot anyway");
                            Fire();
                        }
                        else if (PointerCore.isDebris)
                        {
                            Fire();
                        }
                        else if (TargetCore.Faction == PointerCore.Faction)
                        {
                            if (DebugMode)
                                Debug.Log("Turret checked faction, its ok - open fire");
                            Fire();
                        }
                    }
                }

                // Reach from current turret to this target
                if (!CheckReachability(turret.Target))
                {
                    turret.Target = null;
                }
            }
        }

        Render();

    }

    public void SetRangeFromWeapon() // call when attached weapon
    {
        MaxRange = ConnectedWeaponJoint.GetMaxRange();

        // Set collider size
        turretTargetFinder.GetComponent<SphereCollider>().radius = MaxRange;
        turretVisualContact.MaxRange = MaxRange;
    }

    void Render()
    {
        if (ShowRange && moduleCore.isMine)
        {
            TurretRendererInstance.gameObject.SetActive(true);
            TurretRendererInstance.Render();
        }
        else
        TurretRendererInstance.gameObject.SetActive(false);

        if (turret.Target != null && DisplayTarget)
        {
            if (TurretTargetRendererInstance == null)
            {
                TurretTargetRendererInstance = Instantiate(WeaponInput.Global.TurretTargetRendererPrefab) as TurretTargetRenderer;
                TurretTargetRendererInstance.ConnectedTurret = this;
            }
        }
        else if (TurretTargetRendererInstance != null)
        {
            Destroy(TurretTargetRendererInstance.gameObject);
            TurretTargetRendererInstance = null;
        }
    }

    void OnSerializeNetworkView(BitStream Stream, NetworkMessageInfo Info) 
    {

    }

    public void SwitchManualControl()
    {
        ManualControl = !ManualControl;
        GetComponent<NetworkView>().RPC("SetManualControl", RPCMode.All, ManualControl);
    }

    [RPC]
    public void SetManualControl(bool NewState)
    {
        ManualControl = NewState;
        ResetTarget();
    }

    public void SwitchAutoMode()
    {
        AutoFire = !AutoFire;
        GetComponent<NetworkView>().RPC("SetAutoMode", RPCMode.All, AutoFire);
    }

    [RPC]
    public void SetAutoMode(bool NewState)
    {
        AutoFire = NewState;
        ResetTarget();
    }

    public void SwitchFireDebris()
    {
        FireDebris = !FireDebris;
        GetComponent<NetworkView>().RPC("SetFireDebris", RPCMode.All, FireDebris);
    }

    [RPC]
    public void SetFireDebris(bool NewState)
    {
        FireDebris = NewState;
        ResetTarget();
    }

    public void SwitchTargetRockets()
    {
        TargetRockets = !TargetRockets;
        GetComponent<NetworkView>().RPC("SetTargetRockets", RPCMode.All, TargetRockets);
    }

    [RPC]
    public void SetTargetRockets(bool NewState)
    {
        TargetRockets = NewState;
        ResetTarget();
    }

    public void SwitchRangeRenderer()
    {
        ShowRange = !ShowRange;
    }

    void OnDrawGizmos()
    {
        if (PriorityTarget != null)
        {
            Gizmos.color = new Color(1.0f, 0.5f, 0.0f, 0.5f);
            Gizmos.DrawLine(transform.position, PriorityTarget.position);
        }
        if (turret.Target != null)
        {
            Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
            Gizmos.DrawLine(transform.position, turret.Target.position);
        }
    }

    public bool SetTargetCallRPC(Transform NewTarget, bool ActivateAutoMode)
    {
        if (CheckReachability(NewTarget))
        {
            int NetworkID = NewTarget.GetComponent<ObjectID>().ID;
            GetComponent<NetworkView>().RPC("SetTarget", RPCMode.All, NetworkID, ActivateAutoMode);
            return true;
        }

        return false;
    }

    [RPC]
    public void SetTarget(int TargetID, bool ActivateAutoMode)
    {
        turret.Target = NetworkUtility.FindObjectWithID(TargetID).transform;
        if (ActivateAutoMode)
            AutoFire = true;
    }

    private bool CheckReachability(Transform ToTarget) // return true, if turret can reach object
    {
        bool Check = true;
        float ArcInRadian = turret.FiringArcInDeg * Mathf.Deg2Rad;

        Vector3 VectorToTarget = transform.parent.InverseTransformPoint(ToTarget.position);     // to local

        float AngleBetween = Utility.VectorToRadian(new Vector2(VectorToTarget.x, VectorToTarget.z).normalized);

        float Distance = VectorToTarget.magnitude;

        if (AngleBetween < -ArcInRadian || AngleBetween > ArcInRadian)
            Check = false;

        if (Distance > MaxRange)
            Check = false;

        return Check;
    }

    void Fire()
    {
        turretVisualContact.Check();
        if (!turretVisualContact.DirectedToFriendly)
        {
            ConnectedWeaponJoint.Fire(true);
            if (DebugMode)
                Debug.Log("Turret fire");
        }
        else
        {
            ConnectedWeaponJoint.Fire(false);
            if (DebugMode)
                Debug.Log("Turret directed to friendly - do not fire");
        }
    }
}

public class TurretVisualContact : MonoBehaviour
{
    public float MaxRange;
    public bool Impact;
    public float DistanceToImpact;
    public Vector3 ImpactPos;
    public GameObject PointedAt;

    public int ThisFaction;
    public int OtherFaction;

    public bool DirectedToFriendly;

    LayerMask layerMask;

    TurretController turretController;

    void Awake()
    {
        turretController = GetComponent<TurretController>();
    }

    void Start()
    {
        layerMask  = LayerMask.GetMask
        ("TargetFinder", "ConstructionTrigger", "Connector", "ModuleJoint", "Projectile");
    }

	// Update is called once per frame
	void Update ()
    {
        ImpactPos = transform.position + transform.forward * MaxRange; 
	}

    public void Check()
    {
        if (MaxRange == 0.0f) MaxRange = 1.0f;

        RaycastHit Hit;
        Ray ray = new Ray(transform.position, transform.forward);

        bool Impact = Physics.Raycast(ray, out Hit, MaxRange, ~layerMask.value);

        if (Impact)
        {
            this.Impact = true;
            this.ImpactPos = Hit.point;
            DistanceToImpact = Vector3.Distance(transform.position, ImpactPos);
            PointedAt = Hit.collider.gameObject;

            ThisFaction = GetComponentInParent<ModuleCore>().Faction;
            OtherFaction = -1;

            ModuleCore OtherCore = Hit.collider.GetComponentInParent<ModuleCore>();

            if (OtherCore != null)
                OtherFaction = OtherCore.Faction;

            DirectedToFriendly = ThisFaction == OtherFaction;
        }
        else
        {
            PointedAt = null;
            DirectedToFriendly = false;
            this.Impact = false;
            DistanceToImpact = MaxRange;
            ImpactPos = ray.GetPoint(MaxRange);
        }
    }
}

public class WeaponAttacher : MonoBehaviour {

    public static WeaponAttacher Global;

    ModuleCore PreviewObject;

    public int PrevSelectedWeaponID;

	void Awake ()
    {
        Global = this;
	}

    public void BeginAttach(int ModuleID) {
        PrevSelectedWeaponID = ModuleID;
        EditorSystem.Global.StopPlacement();
        StopPlacement();

        PreviewObject = Instantiate(SpawnWindow.Global.Objects[ModuleID]) as ModuleCore;

        PreviewObject.MakePreview();
    }

    void Update()
    {
        if (PreviewObject != null)
        {
            PreviewObject.transform.position = 
                SelectionManager.CursorPos + new Vector3(0.0f, 0.0f, 0.0f);

            if (SelectionManager.HoverOn != null)
            {
                WeaponJoint Joint = SelectionManager.HoverOn.GetComponentInChildren<WeaponJoint>();

                if (Joint != null && Joint.AttachedWeapon == null)
                {
                    if (!Joint.GetComponentInParent<ModuleCore>().Built)
                        return;
                    PreviewObject.transform.position = Joint.transform.position
                        + new Vector3(0.0f, 0.0f, 0.0f);
                    PreviewObject.transform.rotation = Joint.transform.rotation;

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (!GameManager.Global.SandboxMode && EditorSystem.Global.ConstructionByNPCShipyard != null)
                        {
                            float Cost = PreviewObject.Price;

                            if (GameManager.Global.Credits < Cost)
                            {
                                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(496), LocalizationCore.GetTextByID(497) + ": " + Cost, 5.0f, null);
                                return;
                            }

                            PlayersDatabase.Global.GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All,
                            GameManager.Global.MyFactionID, -Cost); 

                            NotificationManager.Global.MakeNotification("", 
                                LocalizationCore.GetTextByID(487) + " " + Cost + " " + LocalizationCore.GetTextByID(581), 5.0f, null);
                        }


                        int WeaponID = PreviewObject.PrefabID;
                        int TurretID = Joint.GetComponent<ObjectID>().ID;


                        if (Network.isServer)
                            RequestForWeaponBuild(WeaponID, TurretID);
                        else
                            GetComponent<NetworkView>().RPC("RequestForWeaponBuild", RPCMode.Server, WeaponID, TurretID);
                        StopPlacement();

                        if (UserInputs.GetShifts())
                            BeginAttach(PrevSelectedWeaponID);
                    }
                }
            }

            if (Input.GetMouseButtonDown(1))
                StopPlacement();
        }
    }

    public void StopPlacement()
    {
        if (PreviewObject != null)
        {
            Destroy(PreviewObject.gameObject);
            PreviewObject = null;
        }
    }

    [RPC]
    public void RequestForWeaponBuild(int WeaponID, int TurretID)
    {
        GameObject MyGameObject = SpawnWindow.Global.Objects[WeaponID].gameObject;

        int[] IDs = NetworkUtility.AllocateIdForPrefab(MyGameObject);
        byte[] BytesArray = ByteConvertor.IntArrayToBytes(IDs);

        GetComponent<NetworkView>().RPC("AttachWeaponToTurret", RPCMode.All, WeaponID, TurretID, BytesArray);
        GameManager.Global.ReallocateSpecificObject(IDs[0]);
    }

    [RPC]
    public void AttachWeaponToTurret(int WeaponID, int TurretID, byte[] ByteIdArray)
    {
        WeaponJoint Joint = NetworkUtility.FindObjectWithID(TurretID).GetComponentInChildren<WeaponJoint>();  
        if (Joint.AttachedWeapon != null) return; // an earlier request has armed this joint
        Transform obj = Instantiate(SpawnWindow.Global.Objects[WeaponID].transform);

        Destroy(obj.GetComponent<Rigidbody>());
        Destroy(obj.GetComponent<Gravity>());
                     
        Joint.Attach(obj);

        // set ids for weapon and its objects id's
        int[] IDs = ByteConvertor.BytesToIntArray(ByteIdArray);
        NetworkUtility.AssignIdArray(IDs, obj.gameObject);
        obj.GetComponent<ModuleCore>().SetFaction(Joint.GetComponentInParent<ModuleCore>().Faction);
        obj.GetComponent<ModuleCore>().MakeActive();

        RocketLauncher Launcher = obj.GetComponent<RocketLauncher>();    // if weapon is Rocket Launcher - attach TurretController
        if (Launcher != null)
            Launcher.AttachedOnTurret = Joint.turretController;
    }
}

public class WeaponJoint : MonoBehaviour
{
    public Weapon AttachedWeapon;
    public TurretController turretController;

    void Awake()
    {
        turretController = GetComponent<TurretController>();
    }

    public void Fire(bool NewState = true)
    {
        if (AttachedWeapon != null && NewState)
            AttachedWeapon.Fire();
    }

    void Update()
    {
        if (AttachedWeapon != null && AttachedWeapon.transform.localPosition != Vector3.zero)
        {
            Debug.LogWarning("For some reason local pos not zero - fixed");
            AttachedWeapon.transform.localPosition = Vector3.zero;
        }
    }

    public float GetMaxRange()
    {
        if (AttachedWeapon == null) return 1.0f;

        Cannon Cannon = GetComponentInChildren<Cannon>();
        if (Cannon != null)
            return Cannon.GetMaxRange();

        Laser Laser = GetComponentInChildren<Laser>();
        if (Laser != null)
            return Laser.MaxDistance;

        return 1.0f;
    }

    public void Attach(Transform WeaponForAttach)
    {
        if (AttachedWeapon == null)
        {
            WeaponForAttach.parent = transform;
            WeaponForAttach.localPosition = Vector3.zero;
            WeaponForAttach.localEulerAngles = Vector3.zero;
            AttachedWeapon = WeaponForAttach.GetComponentInChildren<Weapon>();

            transform.root.BroadcastMessage("UpdateParts");

            turretController.SetRangeFromWeapon();
        }
    }

    public void Detach()
    {
        if (AttachedWeapon != null)
        {
            Transform WeaponTrans = AttachedWeapon.GetComponentInParent<ModuleCore>().transform;
            AttachedWeapon = null;
            WeaponTrans.parent = null;
            WeaponTrans.GetComponent<ModuleCore>().AddBasicComponents();
            WeaponTrans.GetComponent<Rigidbody>().velocity = transform.root.GetComponent<Rigidbody>().GetPointVelocity(WeaponTrans.position);
        }
    }
}
