/*
 * Represents one connection point on a module, stored as a local Position and Direction, and snaps
 * whole transform roots together joint to joint. GetNearestJoint finds a free, facing partner by
 * raycasting along the joint's direction. Attach, AttachLocaly, AttachIfNear and Do build on that
 * lookup and use MoveTo to rotate and shift this joint's root onto the partner. Networked linking
 * goes through an "AttachJoint" RPC whose module ID and joint index match AttachTo's arguments.
 * Unlinking goes through a "DetachJoint" RPC and DetachSync. A completed link is always made
 * symmetric, with each joint's ConnectedTo pointing at the other.
 */
using UnityEngine;
public class ModuleJoint : MonoBehaviour
{
    [Header("Render")]
    public Transform CopyTransformFrom;
    public Vector3 Position;
    public Vector3 Direction;
    bool PrevShowRender = true;
    [Header("Misc")]
    public ModuleJoint PrevConnectedTo;
    public ModuleJoint ConnectedTo;
    public ModuleJoint AbleConnectTo;
    public bool SeekForJoints = false;
    public bool AutoAttach = false;

    [Header("Render")]
    public bool ShowRender;
    [Header("Icon")]
    public GameObject RenderObject;
    public bool Hovered;
    [Header("Line")]
    public LineRenderer LineRendererClass;
    public Transform PointA;
    public Transform PointB;
    [Header("Substrate")]
    public bool NoNeedSubstrate = false;
    public bool SmallSubstrate = false;
    public Transform Substrate;
    public Collider collider;
    public ModuleCore moduleCore;

    /// <summary>
    /// Toggles only on an actual change of value. True instantiates the controller's child prefab
    /// under this joint at Position, aims it along the world direction, links it back to this joint
    /// and caches its collider. False destroys the icon. Because of the early return, Awake's call
    /// with false only removes an icon when ShowRender was serialized as true.
    /// </summary>
    public void SetShowRenderer(bool NewValue)
    {
        if (ShowRender == NewValue)
        {
            return;
        }
        ShowRender = NewValue;
        if (NewValue)
        {
            Transform Icon = GameObject.Instantiate(ModuleJointController.Global.ChildPrefab);
            Icon.transform.parent = transform;
            Icon.localPosition = Position;
            Icon.LookAt(GetWorldPos() + GetWorldDirection());
            Icon.GetComponent<ModuleJointRenderer>().ConnectedModuleJoint = this;
            RenderObject = Icon.gameObject;
            collider = Icon.GetComponent<Collider>();
        }
        else
        {
            Destroy(RenderObject);
            RenderObject = null;
        }
    }
    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        SetShowRenderer(false);
    }
    public int Index;
    public bool DebugMode;
    public void UpdateParts()
    {
        // Shows the icon when the owning ship shows joints, then forces it off for modules that
        // are not this client's; moduleCore.PartOf must be non-null here.
        SetShowRenderer(moduleCore.PartOf.ShowJoints);
        if (!moduleCore.isMine)
        {
            SetShowRenderer(false);
        }
    }
    /// <summary>
    /// Attaches automatically when AutoAttach is set and the joint is free. AbleConnectTo is then
    /// cleared, and a pending SeekForJoints request gets exactly one lookup before the flag is
    /// reset.
    /// </summary>
    public void Do()
    {
        if (AutoAttach)
        {
            if (ConnectedTo == null)
            {
                Attach();
            }
        }
        AbleConnectTo = null;
        if (SeekForJoints)
        {
            AbleConnectTo = GetNearestJoint();
            SeekForJoints = false;
            return;
        }
    }
    /// <summary>
    /// Links both joints without sending an RPC and joins their parent objects in the editor. The
    /// root must carry a ShipCore so the ship can refresh its parts on the next frame.
    /// </summary>
    public void AttachLocaly()
    {
        AbleConnectTo = GetNearestJoint();
        if (ConnectedTo == null)
        {
            if (AbleConnectTo != null)
            {
                if (AbleConnectTo.ConnectedTo == null)
                {
                    MoveTo(AbleConnectTo);
                    ConnectedTo = AbleConnectTo;
                    AbleConnectTo.ConnectedTo = this;
                    EditorSystem.Global.ConnectObjects(transform.parent, AbleConnectTo.transform.parent);
                    transform.root.GetComponent<ShipCore>().UpdatePartsNextFrame = true;
                }
            }
        }
    }
    public bool Attach(bool TestMode = false)
    {
        AbleConnectTo = GetNearestJoint();
        if (AbleConnectTo != null)
        {
            if (ConnectedTo == null)
            {
                if (AbleConnectTo.ConnectedTo == null)
                {
                    // Across different roots, the attach is refused when both sides belong to
                    // ships that each have a main command module.
                    if (moduleCore.transform.root != AbleConnectTo.moduleCore.transform.root)
                    {
                        CommandModule OwnCommandModule = null;
                        CommandModule OtherCommandModule = null;
                        if (moduleCore.PartOf != null)
                        {
                            OwnCommandModule = moduleCore.PartOf.GetMainCommandModule();
                        }
                        if (AbleConnectTo.moduleCore.PartOf != null)
                        {
                            OtherCommandModule = AbleConnectTo.moduleCore.PartOf.GetMainCommandModule();
                        }
                        if (OwnCommandModule != null && OtherCommandModule != null)
                        {
                            return false;
                        }
                    }
                    // Attach never sets ConnectedTo itself; it moves this root and, unless
                    // TestMode is set, sends AttachJoint. TestMode still returns true after the
                    // move.
                    MoveTo(AbleConnectTo);
                    if (!TestMode)
                    {
                        // The payload holds this joint's Index, the partner module's ObjectID and
                        // the partner's position in its module's Joints list, which is enough to
                        // find both joints by index.
                        int OtherModuleID = AbleConnectTo.moduleCore.GetComponent<ObjectID>().ID;
                        int OtherJointIndex = AbleConnectTo.moduleCore.Joints.IndexOf(AbleConnectTo);
                        moduleCore.GetComponent<NetworkView>().RPC("AttachJoint", RPCMode.All, new object[3] { Index, OtherModuleID, OtherJointIndex });
                    }
                    return true;
                }
            }
        }
        return false;
    }
    public void AttachTo(int ModuleID, int JointIndex)
    {
        ModuleCore OtherModule = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
        ModuleJoint OtherJoint = null;
        // A JointIndex at or above the joint count is logged and abandoned without linking
        // anything.
        if (OtherModule.Joints.Count > JointIndex)
        {
            OtherJoint = OtherModule.Joints[JointIndex];
        }
        else
        {
            Debug.LogError("Out of range. JointIndex: " + JointIndex + " Count: " + OtherModule.Joints.Count);
            return;
        }
        MoveTo(OtherJoint);
        ConnectedTo = OtherJoint;
        OtherJoint.ConnectedTo = this;
        EditorSystem.Global.ConnectObjects(moduleCore.transform, OtherModule.transform);
        transform.root.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
        // A module attached to an invisible module is hidden as well.
        if (!OtherModule.GetIsVisible())
        {
            moduleCore.SetVisibility(false);
        }
    }
    public void Detach()
    {
        // Sends DetachJoint with this joint's Index to all peers; this method changes no link
        // itself.
        moduleCore.GetComponent<NetworkView>().RPC("DetachJoint", RPCMode.All, new object[1] { Index });
    }
    /// <summary>
    /// Clears both sides of the link and refreshes neighbours on each module. On the server it also
    /// starts an integrity check of this root. An unconnected joint does nothing.
    /// </summary>
    public void DetachSync()
    {
        if (ConnectedTo != null)
        {
            ConnectedTo.ConnectedTo = null;
            ConnectedTo.moduleCore.UpdateNeighbors();
            ConnectedTo = null;
            moduleCore.UpdateNeighbors();
            if (Network.isServer)
            {
                JointIntegrityChecker.StartCheckFor(transform.root.gameObject);
            }
            transform.root.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
        }
    }
    public ModuleJoint GetNearestJoint()
    {
        Vector3 WorldPos = GetWorldPos();
        float NearestDistance = float.PositiveInfinity;
        ModuleJoint NearestJoint = null;
        RaycastHit Hit;
        ModuleCore HitModule = null;
        // Only a module hit within 1 unit along the joint's world direction is searched.
        if (Physics.Raycast(new Ray(WorldPos, GetWorldDirection()), out Hit, 1f, ModuleJointController.Global.RaycastLayerMask))
        {
            HitModule = Hit.collider.GetComponentInParent<ModuleCore>();
        }
        if (HitModule != null)
        {
            float SearchRadius = 0.5f;
            if (HitModule.transform.root == transform.root)
            {
                // On the joint's own root, the radius shrinks to 0.01, so only nearly coincident
                // joints qualify.
                SearchRadius = 0.01f;
            }
            if (transform.root != HitModule.transform.root && Storage.isPhysPartsOfSameShip(transform, HitModule.transform))
            {
                return null;
            }
            foreach (ModuleJoint Candidate in HitModule.Joints)
            {
                if (Candidate.ConnectedTo == null)
                {
                    if (!moduleCore.PreviewMode)
                    {
                        // Outside PreviewMode, joints of another faction are skipped unless they
                        // are Neutral.
                        if (Candidate.moduleCore.Faction != moduleCore.Faction && Candidate.moduleCore.Faction != ModuleCore.ModuleFaction.Neutral)
                        {
                            continue;
                        }
                    }
                    float Dot = Vector3.Dot(GetWorldDirection(), Candidate.GetWorldDirection());
                    // Below -0.9 the directions nearly oppose each other, within about 25.8
                    // degrees. For example, (0,0,1) against (0,0,-1) gives -1 and passes, while
                    // (0,0,1) against (1,0,0) gives 0 and fails.
                    if (Dot < -0.9f)
                    {
                        float Distance = Vector3.Distance(Candidate.GetWorldPos(), WorldPos);
                        if (Distance < SearchRadius)
                        {
                            if (Distance < NearestDistance)
                            {
                                NearestDistance = Distance;
                                NearestJoint = Candidate;
                            }
                        }
                    }
                }
            }
        }
        return NearestJoint;
    }
    public float GetDistanceToNearestJoint()
    {
        ModuleJoint Nearest = GetNearestJoint();
        if (Nearest != null)
        {
            // Measures between the two transform origins, not the joint points, and returns -1
            // when no joint qualifies.
            return Vector3.Distance(transform.position, Nearest.transform.position);
        }
        return -1f;
    }
    public void AttachIfNear()
    {
        if (DebugCore.Global.LogShipEditor)
        {
            Debug.Log("Trying to attach nearest joints", gameObject);
        }
        if (ConnectedTo != null)
        {
            return;
        }
        ModuleJoint Nearest = GetNearestJoint();
        if (Nearest != null)
        {
            float Distance = Vector3.Distance(GetWorldPos(), Nearest.GetWorldPos());
            // Attaches only when the joint points are within 0.1 units; Attach then runs the
            // lookup again.
            if (Distance <= 0.1f)
            {
                Attach();
            }
        }
    }
    bool MoveTo(ModuleJoint OtherJoint)
    {
        // Refuses when either joint is already linked, the partner is missing, or both share a
        // root.
        if (ConnectedTo != null)
        {
            return false;
        }
        if (OtherJoint == null)
        {
            return false;
        }
        if (OtherJoint.ConnectedTo != null)
        {
            return false;
        }
        if (OtherJoint.transform.root == transform.root)
        {
            return false;
        }
        // Sets the root's yaw so this joint ends up pointing opposite the partner. For example, a
        // root yaw of 30 with this joint at 120 and the partner at 0 gives BetweenAngle -90 and
        // RootAngle -270. Pitch and roll are reset to zero.
        float BetweenAngle = transform.root.eulerAngles.y - Utility.Vector3ToDegree(GetWorldDirection());
        float RootAngle = Utility.Vector3ToDegree(OtherJoint.GetWorldDirection()) + BetweenAngle - 180;
        transform.root.eulerAngles = new Vector3(0f, RootAngle, 0f);
        // The offset is taken after rotating because rotation moves the joint point; the
        // translation then lands that point exactly on the partner's.
        Vector3 Offset = transform.root.position - GetWorldPos();
        transform.root.position = OtherJoint.GetWorldPos() + Offset;
        return true;
    }
    public Vector3 GetWorldPos()
    {
        return transform.TransformPoint(Position);
    }
    public Vector3 GetWorldDirection()
    {
        // Normalized, so a zero Direction yields a zero vector.
        return transform.TransformDirection(Direction).normalized;
    }
    void OnDrawGizmos()
    {
        if (AbleConnectTo != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, AbleConnectTo.transform.position);
        }
        Vector3 WorldPos = GetWorldPos();
        Gizmos.DrawWireCube(WorldPos, Vector3.one * 0.05f);
        Gizmos.DrawLine(WorldPos, WorldPos + GetWorldDirection() * 0.2f);
        // Doubles as an editor helper. When CopyTransformFrom is set, its local position and
        // forward vector are copied through Utility.Vector3Round, with 0.125 for position and 1
        // for direction. The field is then cleared so the copy happens only once.
        if (CopyTransformFrom != null)
        {
            Position = Utility.Vector3Round(CopyTransformFrom.localPosition, 0.125f);
            Direction = Utility.Vector3Round(CopyTransformFrom.forward, 1f);
            CopyTransformFrom = null;
        }
    }
}
