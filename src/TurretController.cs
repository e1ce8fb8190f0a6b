/*
 * Drives one turret module. Each frame it publishes its settings to the module interface. Once the
 * module is built, it keeps the Turret active only while the ship has a main command module, aims
 * at the manual aim point or at a led auto target, and fires through the weapon joint. Auto
 * targets come from TurretTargetFinder, and in auto mode the server makes the fire decisions.
 * Target choice and each mode toggle reach all peers by RPC.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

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

    /// <summary>
    /// Clears both the turret's target and the finder's candidates, and the finder then rescans
    /// objects already inside its trigger.
    /// </summary>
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
        TurretRendererInstance = Instantiate(WeaponInput.Global.TurretRendererPrefab);
        TurretRendererInstance.TurretClass = this;
        TurretRendererInstance.Render();

        // Init interface
        moduleInterface.InitializeArray(7);

        // There are seven entries. Entries 0 and 1 are filled once here from the turret's fixed
        // characteristics, and 2 to 6 are refreshed every Update from the mutable flags.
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

        // Interface values update even for unbuilt modules, but everything below, including
        // targeting and rendering, waits for Built.
        if (!moduleCore.Built)
            return;

        // Range render on/off
        DisplayTarget = ShowRange;

        // Check for Command module
        if (moduleCore.PartOf.GetMainCommandModule() == null)
        {
            // Without a main command module the turret stops turning, and AutoFire is cleared
            // locally without an RPC.
            turret.Active = false;
            AutoFire = false;
        }
        else
            turret.Active = true;
            

        // Manual control
        if (ManualControl && weaponManager != null)
        {
            // The manual aim point is the weapon manager's local target position converted to
            // world space, and turning KeepDefaultPos off makes Turret use it.
            turret.TargetGlobalPos = weaponManager.transform.TransformPoint(weaponManager.LocalTargetPos);
            turret.KeepDefaultPos = false;

            // Only the owning client fires manually, and it fires every frame while the left
            // button is held.
            if (moduleCore.isMine && Input.GetMouseButton(0))
                Fire();
        }
        else
            turret.KeepDefaultPos = true;
            
        // Auto machine
        if (AutoFire)
        {
            // Without a target, only the server picks one. Each live candidate that passes
            // CheckReachability sends its own SetTarget RPC in list order, and that RPC also
            // forces AutoFire on at every peer.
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

                // The lead is computed in a single step: range over projectile speed gives the
                // flight time, and the aim point moves by relative velocity times that time. At
                // 500 units and 250 units/s that is 2 s, so a 10 units/s sideways drift is led by
                // 20 units.
                float TimeToHit = Distance / ProjectileVelocity;

                Rigidbody rigidbody = turret.Target.root.GetComponent<Rigidbody>();

                // Takes the target root body's velocity at the target point, so its spin counts,
                // minus this ship's root velocity.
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

                    // When aligned, the server fires if the ray hits nothing with a ModuleCore,
                    // hits debris, or hits a module of the target's own faction, and any other hit
                    // holds fire. Fire then checks the ray again for a friendly faction.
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
                    // This runs on every peer: a target that leaves the arc or range is dropped
                    // locally, and on the server the next frame picks a new one.
                    turret.Target = null;
                }
            }
        }

        Render();

    }

    public void SetRangeFromWeapon() // call when attached weapon
    {
        // Must run after a weapon is attached. The finder's sphere trigger takes the weapon range
        // as its radius, so only objects within range produce candidates, and the aim ray length
        // follows it too.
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

        // The target line is created lazily and destroyed when the target or the display flag goes
        // away. TurretTargetRenderer also destroys itself when its target is lost, and a destroyed
        // object then compares equal to null here.
        if (turret.Target != null && DisplayTarget)
        {
            if (TurretTargetRendererInstance == null)
            {
                TurretTargetRendererInstance = Instantiate(WeaponInput.Global.TurretTargetRendererPrefab);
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
        // The local toggle is followed by an RPC to all peers, including this one, whose handler
        // resets targets. Each Switch method follows this pattern.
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

    /// <summary>
    /// Returns false and sends nothing when the target is out of arc or range. The target must
    /// carry an ObjectID, since peers resolve it by network ID in SetTarget.
    /// </summary>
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
        // Every peer looks the object up by its network ID, and ActivateAutoMode can only turn
        // AutoFire on, never off.
        turret.Target = NetworkUtility.FindObjectWithID(TargetID).transform;
        if (ActivateAutoMode)
            AutoFire = true;
    }

    private bool CheckReachability(Transform ToTarget) // return true, if turret can reach object
    {
        bool Check = true;
        float ArcInRadian = turret.FiringArcInDeg * Mathf.Deg2Rad;

        // The position is measured in the parent's local space, where zero angle is the parent's
        // forward, so the parent's scale also affects Distance.
        Vector3 VectorToTarget = transform.parent.InverseTransformPoint(ToTarget.position);     // to local

        float AngleBetween = Utility.VectorToRadian(new Vector2(VectorToTarget.x, VectorToTarget.z).normalized);

        float Distance = VectorToTarget.magnitude;

        // FiringArcInDeg is a half-width. With 45°, a target at local (1, 0, 1) sits at atan2(1,
        // 1) = 45° and passes, while (1, 0, 0.9) at about 48° fails.
        if (AngleBetween < -ArcInRadian || AngleBetween > ArcInRadian)
            Check = false;

        if (Distance > MaxRange)
            Check = false;

        return Check;
    }

    void Fire()
    {
        turretVisualContact.Check();
        // A ray hit on the turret's own faction still calls the joint, but with Fire(false).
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
