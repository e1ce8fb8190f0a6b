using UnityEngine;
/// <summary>
/// One connection point on a module: Position and Direction are local to this transform, and
/// ConnectedTo is kept mutual, so when A.ConnectedTo is B, B.ConnectedTo is A.
/// </summary>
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

    public void SetShowRenderer(bool NewValue)
    {
        // Early return keeps repeated calls with the same value from spawning a second icon or
        // destroying one twice.
        if (ShowRender == NewValue)
        {
            return;
        }
        ShowRender = NewValue;
        if (NewValue)
        {
            Transform _iteobj = (Transform)GameObject.Instantiate(ModuleJointController.Global.ChildPrefab);
            _iteobj.transform.parent = transform;
            _iteobj.localPosition = Position;
            // The icon faces outward along the joint direction, so it must be placed at Position
            // before LookAt.
            _iteobj.LookAt(GetWorldPos() + GetWorldDirection());
            _iteobj.GetComponent<ModuleJointRenderer>().ConnectedModuleJoint = this;
            RenderObject = _iteobj.gameObject;
            collider = _iteobj.GetComponent<Collider>();
            RenderObject = _iteobj.gameObject;
            collider = _iteobj.GetComponent<Collider>();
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
        // A module that is not ours never shows icons, whatever the ship's ShowJoints says.
        SetShowRenderer(moduleCore.PartOf.ShowJoints);
        if (!moduleCore.isMine)
        {
            SetShowRenderer(false);
        }
    }
    /// <summary>
    /// AbleConnectTo is cleared on every call and only refilled when SeekForJoints is set; the flag
    /// is one-shot.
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
                    // Local-only attach: it sets the link on both sides and sends no RPC, so other
                    // peers are not told.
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
                    // Modules on different roots cannot merge when both already have a main
                    // command module; the attach is refused.
                    if (moduleCore.transform.root != AbleConnectTo.moduleCore.transform.root)
                    {
                        CommandModule _iteCommandModule_0 = null;
                        CommandModule _iteCommandModule_1 = null;
                        if (moduleCore.PartOf != null)
                        {
                            _iteCommandModule_0 = moduleCore.PartOf.GetMainCommandModule();
                        }
                        if (AbleConnectTo.moduleCore.PartOf != null)
                        {
                            _iteCommandModule_1 = AbleConnectTo.moduleCore.PartOf.GetMainCommandModule();
                        }
                        if (_iteCommandModule_0 != null && _iteCommandModule_1 != null)
                        {
                            return false;
                        }
                    }
                    // MoveTo runs even in TestMode, so a test still moves this root onto the other
                    // joint.
                    MoveTo(AbleConnectTo);
                    if (!TestMode)
                    {
                        int _iteID = AbleConnectTo.moduleCore.GetComponent<ObjectID>().ID;
                        // Peers are sent the object ID and the list index of the target joint, so
                        // Joints must be in the same order everywhere.
                        int _indexJoint = AbleConnectTo.moduleCore.Joints.IndexOf(AbleConnectTo);
                        moduleCore.GetComponent<NetworkView>().RPC("AttachJoint", RPCMode.All, new object[3] { Index, _iteID, _indexJoint });
                    }
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// RPC receiver side: the joint is found by module ID and index, and an index out of range is
    /// logged and skipped.
    /// </summary>
    public void AttachTo(int ModuleID, int JointIndex)
    {
        ModuleCore _iteModuleCore = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
        ModuleJoint _iteModuleJoint = null;
        if (_iteModuleCore.Joints.Count > JointIndex)
        {
            _iteModuleJoint = _iteModuleCore.Joints[JointIndex];
        }
        else
        {
            Debug.LogError("Out of range. JointIndex: " + JointIndex + " Count: " + _iteModuleCore.Joints.Count);
            return;
        }
        MoveTo(_iteModuleJoint);
        ConnectedTo = _iteModuleJoint;
        _iteModuleJoint.ConnectedTo = this;
        EditorSystem.Global.ConnectObjects(moduleCore.transform, _iteModuleCore.transform);
        transform.root.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
        // A module attached to a hidden module is hidden as well.
        if (!_iteModuleCore.GetIsVisible())
        {
            moduleCore.SetVisibility(false);
        }
    }
    /// <summary>
    /// Only sends the RPC; the link is actually cleared in DetachSync on every peer, the sender
    /// included.
    /// </summary>
    public void Detach()
    {
        moduleCore.GetComponent<NetworkView>().RPC("DetachJoint", RPCMode.All, new object[1] { Index });
    }
    public void DetachSync()
    {
        if (ConnectedTo != null)
        {
            // Both sides are cleared before neighbours are refreshed, so neither module still sees
            // the old link.
            ConnectedTo.ConnectedTo = null;
            ConnectedTo.moduleCore.UpdateNeighbors();
            ConnectedTo = null;
            moduleCore.UpdateNeighbors();
            // Only the server checks whether the ship is still in one piece after the split.
            if (Network.isServer)
            {
                JointIntegrityChecker.StartCheckFor(transform.root.gameObject);
            }
            transform.root.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Casts a 1-unit ray along the joint direction and, on the module it hits, picks the closest
    /// free joint that faces the opposite way.
    /// </summary>
    public ModuleJoint GetNearestJoint()
    {
        Vector3 _iteWorldPos = GetWorldPos();
        float _iteNumber = float.PositiveInfinity;
        ModuleJoint _iteJoint = null;
        Ray _iteRay = new Ray(_iteWorldPos, GetWorldDirection());
        RaycastHit _iteHit;
        bool _iteDo = Physics.Raycast(_iteRay, out _iteHit, 1f, (int)ModuleJointController.Global.RaycastLayerMask);
        ModuleCore _iteModuleCore = null;
        if (_iteDo)
        {
            _iteModuleCore = _iteHit.collider.GetComponentInParent<ModuleCore>();
        }
        if (_iteModuleCore != null)
        {
            float _iteSearchLength = 0.5f;
            if (_iteModuleCore.transform.root == transform.root)
            {
                // Joints on the same root must almost coincide (0.01) rather than be within 0.5.
                _iteSearchLength = 0.01f;
            }
            if (transform.root != _iteModuleCore.transform.root && Storage.isPhysPartsOfSameShip(transform, _iteModuleCore.transform))
            {
                return null;
            }
            foreach (ModuleJoint _iteModuleJoint in _iteModuleCore.Joints)
            {
                if (_iteModuleJoint.ConnectedTo == null)
                {
                    if (!moduleCore.PreviewMode)
                    {
                        // Faction 0 accepts any faction; preview modules skip the check.
                        if (_iteModuleJoint.moduleCore.Faction != moduleCore.Faction && _iteModuleJoint.moduleCore.Faction != 0)
                        {
                            continue;
                        }
                    }
                    float _iteConnected = Vector3.Dot(GetWorldDirection(), _iteModuleJoint.GetWorldDirection());
                    // A dot product below -0.9 means the two directions are within about 25.8
                    // degrees of exactly opposite.
                    if (_iteConnected < -0.9f)
                    {
                        float _iteNear = Vector3.Distance(_iteModuleJoint.GetWorldPos(), _iteWorldPos);
                        if (_iteNear < _iteSearchLength)
                        {
                            if (_iteNear < _iteNumber)
                            {
                                _iteNumber = _iteNear;
                                _iteJoint = _iteModuleJoint;
                            }
                        }
                    }
                }
            }
        }
        return _iteJoint;
    }
    public float GetDistanceToNearestJoint()
    {
        ModuleJoint _p0 = GetNearestJoint();
        if (_p0 != null)
        {
            return Vector3.Distance(transform.position, _p0.transform.position);
        }
        // Returns -1 when there is no candidate; distance is measured between transforms, not
        // joint points.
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
        ModuleJoint _iteJoint = GetNearestJoint();
        if (_iteJoint != null)
        {
            float _iteNumber = Vector3.Distance(GetWorldPos(), _iteJoint.GetWorldPos());
            // A candidate is only attached when it is within 0.1, tighter than the 0.5 search
            // radius.
            if (_iteNumber <= 0.1f)
            {
                Attach();
            }
        }
    }
    bool MoveTo(ModuleJoint OtherJoint)
    {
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
        // Turns this whole root about Y so this joint faces against the other. For example, with
        // the root at 30, this joint at 90 and the other at 0, the root goes to 0 + (30 - 90) -
        // 180 = -240.
        float _iteBetweenAngle = transform.root.eulerAngles.y - Utility.Vector3ToDegree(GetWorldDirection());
        float _iteOtherAngle = Utility.Vector3ToDegree(OtherJoint.GetWorldDirection()) + _iteBetweenAngle - 180;
        transform.root.eulerAngles = new Vector3(0f, _iteOtherAngle, 0f);
        // The offset is taken after rotating, so that the joint point lands exactly on the other
        // joint.
        Vector3 _iteOffset = transform.root.position - GetWorldPos();
        transform.root.position = OtherJoint.GetWorldPos() + _iteOffset;
        return true;
    }
    public Vector3 GetWorldPos()
    {
        return transform.TransformPoint(Position);
    }
    public Vector3 GetWorldDirection()
    {
        return transform.TransformDirection(Direction).normalized;
    }
    void OnDrawGizmos()
    {
        if (AbleConnectTo != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, AbleConnectTo.transform.position);
        }
        Vector3 _ite_0 = GetWorldPos();
        Gizmos.DrawWireCube(_ite_0, Vector3.one * 0.05f);
        Gizmos.DrawLine(_ite_0, _ite_0 + GetWorldDirection() * 0.2f);
        // An editor helper: the position snaps to 0.125 steps and the direction to whole units,
        // then the source is cleared so it applies only once.
        if (CopyTransformFrom != null)
        {
            Position = Utility.Vector3Round(CopyTransformFrom.localPosition, 0.125f);
            Direction = Utility.Vector3Round(CopyTransformFrom.forward, 1f);
            CopyTransformFrom = null;
        }
    }
}
