/*
 * A hinge module that joins a second, separately simulated rigidbody root to its own root with a
 * ConfigurableJoint that turns only about local Y. Once the module is built, the server allocates
 * two IDs and sends them to every peer over RPC, so all peers spawn the same new root and tip. The
 * owner turns local input into one RPC per change, which sets the joint's target angular velocity
 * everywhere. FixedUpdate rebuilds the joint when the tip sits on another root or the joint's body
 * no longer matches this root. Save and Load keep the tip ID, and FinishLoad must run after the
 * tip exists to reattach it.
 */
using UnityEngine;

public class Hinge : MonoBehaviour
{
    private ModuleCore moduleCore;
    private PowerConsumer powerConsumer;

    [Tooltip ("Расчитывается как угол к Rotor Part")]
    public float Angle;
    /// <summary>
    /// Distance along this module's forward at which SendCreateSecondPart spawns the new root.
    /// </summary>
    public float BaseAxisOffsetZ;
    /// <summary>
    /// Distance along forward to the rotation axis: the tip sits this far ahead of its root, and
    /// the joint anchor sits this far ahead of this module.
    /// </summary>
    public float AxisOffsetZ;
    /// <summary>
    /// Set once on the server so the second part is spawned only once; it is saved, so a loaded
    /// hinge does not spawn another.
    /// </summary>
    private bool SecondPartCreated;
    public ModuleCore SecondPartPrefab;

    [Header("Link")]
    public HingeTip ConnectedHingeTip;
    public ConfigurableJoint ConnectedConfigurableJoint;

    public PhysJointLink physJointLinkA;
    public PhysJointLink physJointLinkB;

    /// <summary>
    /// Filled by Load from the saved tip ID and read by FinishLoad; it stays 0 when no tip was
    /// saved.
    /// </summary>
    private int ShouldBeConnectedToID;

    /// <summary>
    /// Holds -1, 0 or 1 and is cleared after each owner Update, so a rotate call keeps the hinge
    /// turning only if it is repeated every frame.
    /// </summary>
    public float InputAngularVelocity;
    public float RealAngularVelocity;

    #region interface

    public void RotateLeft()
    {
        InputAngularVelocity = -1;
    }

    public void RotateRight()
    {
        InputAngularVelocity = 1;
    }

    #endregion

    private void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        powerConsumer = GetComponent<PowerConsumer>();
    }

    /// <summary>
    /// Runs on every peer so each copy of the joint gets the same velocity target; a joint rebuilt
    /// later by UpdatePhysJointWith takes the value when it is made.
    /// </summary>
    [RPC]
    public void SetRealAngularVelocity (float NewValue)
    {
        RealAngularVelocity = NewValue;
        if (ConnectedConfigurableJoint != null)
        {
            ConnectedConfigurableJoint.targetAngularVelocity = new Vector3(0, RealAngularVelocity, 0);
        }
    }

    private void Update()
    {
        // Set States
        // ***************************   OWNER ONLY   ***************************
        if (moduleCore.isMine)
        {
            // An RPC goes out only on a change. Holding right sends 1 once; once the RPC has set
            // RealAngularVelocity to 1, later frames send nothing; releasing sends 0.
            if (RealAngularVelocity != InputAngularVelocity)
            {
                GetComponent<NetworkView>().RPC("SetRealAngularVelocity" , RPCMode.All , InputAngularVelocity);
            }
            InputAngularVelocity = 0;
        }
        // ***************************   SERVER ONLY   ***************************
        // На сервере создается "вторая часть" не в уже построенном, а при постройке как только она происходит
        if (Network.isServer && moduleCore.Built && !SecondPartCreated)
        {
            // The flag is set first, so a failed call is not retried every frame.
            SecondPartCreated = true;
            CreateSecondPart();
        }
        // ***************************   EVERYONE   ***************************
        // Обновление угла
        if (ConnectedHingeTip != null)
        {
            Angle = Utility.AngleBetweenVector3(transform.forward, ConnectedHingeTip.transform.forward);
        }
    }

    /// <summary>
    /// Any of three cases rebuilds the joint: there is no joint, the joint's root differs from the
    /// tip's root, or its connected body is not this root's Rigidbody.
    /// </summary>
    private void FixedUpdate ()
    {
        if (ConnectedHingeTip != null)
        {
            if (ConnectedConfigurableJoint == null)
            {
                UpdateJoint();
            }
            else if (ConnectedConfigurableJoint.transform.root != ConnectedHingeTip.transform.root)
            {
                UpdateJoint();
            }
            else if (ConnectedConfigurableJoint.connectedBody != transform.root.GetComponent<Rigidbody>())
            {
                UpdateJoint();
            }
        }
    }

    /// <summary>
    /// Public because HingeTip calls it, so destroying the tip also removes this hinge's joint and
    /// both links.
    /// </summary>
    public void OnDestroy ()
    {
        if (physJointLinkA != null)
        {
            Destroy(physJointLinkA);
        }
        if (physJointLinkB != null)
        {
            Destroy(physJointLinkB);
        }
        if (ConnectedConfigurableJoint != null)
        {
            Destroy(ConnectedConfigurableJoint);
        }
    }

    #region Doing

    // Server side
    public void CreateSecondPart ()
    {
        if (!Network.isServer)
        {
            Debug.LogWarning("This function should be called only from server");
            return;
        }

        // Важно сделать эти айдишники сразу, т.к. иначе тут начнутся скрытые координаты...
        int ShipShipCoreID = IdAllocator.Global.Allocate();
        int HingeTipID = IdAllocator.Global.Allocate();

        GetComponent<NetworkView>().RPC ("SendCreateSecondPart", RPCMode.All, ShipShipCoreID, HingeTipID);
        GameManager.Global.ReallocateSpecificObject(ShipShipCoreID);
    }

    // Everyone
    [RPC]
    public void SendCreateSecondPart (int IDForShipCore, int IDForRotorPart)
    {
        // Создается новый ShipCore для RotorPart'а
        Rigidbody NewShipRoot = Instantiate (EditorSystem.Global.EmptyShipRootPrefab, transform.position + transform.forward * BaseAxisOffsetZ, transform.rotation);
        NewShipRoot.velocity = transform.root.GetComponent<Rigidbody>().velocity;
        NewShipRoot.GetComponent<ObjectID>().ID = IDForShipCore;
        // The joint lives on the new root and connects to this module's root body.
        ConnectedConfigurableJoint = AddConfigurableJoint(NewShipRoot.gameObject);
        ConnectedConfigurableJoint.connectedBody = transform.root.GetComponent<Rigidbody>();

        // На "задний" ShipCore созданный оба создают "вторую часть" Hinge'а
        ModuleCore newRotorPart = Instantiate (SecondPartPrefab, NewShipRoot.transform.position + NewShipRoot.transform.forward * AxisOffsetZ, NewShipRoot.transform.rotation);
        newRotorPart.RemovePhysicalComponents();
        newRotorPart.transform.parent = NewShipRoot.transform;
        // Устанавливаем ID (Due to LoadRigidbodies ()  - That wasn't loaded and indicated only on server)
        newRotorPart.GetComponent<ObjectID> ().ID = IDForRotorPart;
        newRotorPart.SetFaction(moduleCore.Faction);

        // Both directions of the link are set so that destroying the tip reaches this hinge.
        ConnectedHingeTip = newRotorPart.GetComponent<HingeTip>();
        ConnectedHingeTip.BelongsTo = this;
        AddPhysJointLinks(NewShipRoot.gameObject);
    }

    /// <summary>
    /// Rebuilds the joint only while the tip is on a different root, then refreshes the ShipCore
    /// parts on both sides. If both share one root, no joint is left.
    /// </summary>
    public void UpdateJoint ()
    {
        // Отчищаем старый джоинт
        ClearJoint ();

        // Если был указан предмет что бы прилипнуть, то данная функция его обработает и добавит ConfigurableJoint
        if (ConnectedHingeTip != null && ConnectedHingeTip.transform.root != transform.root)
        {
            UpdatePhysJointWith (ConnectedHingeTip);
            ConnectedConfigurableJoint.GetComponent<ShipCore>().UpdateParts();
            ConnectedConfigurableJoint.connectedBody.GetComponent<ShipCore>().UpdateParts();
        }
    }

    /// <summary>
    /// Destroy takes effect later in the frame, so each link still exists when UpdateParts runs
    /// next. GoingToBeDeleted is set first to mark it as leaving.
    /// </summary>
    private void ClearJoint ()
    {
        Debug.Log ("Hinge.ClearJoint ()", gameObject);
        if (ConnectedConfigurableJoint != null)
        {
            Destroy (ConnectedConfigurableJoint);
            ConnectedConfigurableJoint = null;
        }
        if (physJointLinkA != null)
        {
            GameObject Temp = physJointLinkA.gameObject;
            physJointLinkA.GoingToBeDeleted = true;
            Destroy (physJointLinkA);
            physJointLinkA = null;
            Temp.GetComponent<ShipCore>().UpdateParts();
        }
        if (physJointLinkB != null)
        {
            GameObject Temp = physJointLinkB.gameObject;
            physJointLinkB.GoingToBeDeleted = true;
            Destroy (physJointLinkB);
            physJointLinkB = null;
            Temp.GetComponent<ShipCore>().UpdateParts();
        }
    }

    #endregion

    #region Saving

    /// <summary>
    /// Slot 0 stays null when there is no tip, and Load checks for that.
    /// </summary>
    public object[] Save()
    {
        object[] ReturnObjects = new object[3];
        
        if (ConnectedHingeTip != null)
        {
            ReturnObjects[0] = ConnectedHingeTip.GetComponent<ObjectID>().ID;
        }

        ReturnObjects [1] = SecondPartCreated;
        ReturnObjects [2] = Angle;

        return ReturnObjects;
    }

    /// <summary>
    /// Expects the array from Save; other element types fail the casts.
    /// </summary>
    public void Load (object[] Data)
    {
        if (Data[0] != null)
        {
            ShouldBeConnectedToID = (int)Data[0];
        }
        
        SecondPartCreated = (bool)Data[1];
        Angle = (float)Data[2];
    }

    // Называется после того, как были загружены все Rigidbody (с NetworkView)
    // Вызывается у тела с Joint'ом (Если ConnectedTo было WorldOrigin)
    // Или же у того, к которму он был прилеплен (ConnectedTo)
    // Вызывается у всех...
    public void FinishLoad (GameObject[] SearchAmongObjects)
    {
        // If the tip is missing, the hinge keeps no tip, so FixedUpdate never rebuilds a joint for
        // it.
        ObjectID Result = NetworkUtility.FindObjectWithIDAmongObjects (ShouldBeConnectedToID, SearchAmongObjects);
        if (Result == null)
        {
            Debug.LogError ("WARNING! Can't find Hinge second part");
            return;
        }
        UpdatePhysJointWith(Result.GetComponent<HingeTip>());
    }

    #endregion

    #region Internal funcing

    /// <summary>
    /// Locks all motion except rotation about local Y, which is limited to ±90 degrees. The Y/Z
    /// drive's damper pulls the angular velocity toward targetAngularVelocity with force capped at
    /// 5000. enableCollision lets the two bodies collide.
    /// </summary>
    public ConfigurableJoint AddConfigurableJoint (GameObject OnObject)
    {
        Debug.Log ("Hinge.AddConfigurableJoint", gameObject);
        ConfigurableJoint CJ = OnObject.AddComponent<ConfigurableJoint>();
        CJ.xMotion = ConfigurableJointMotion.Locked;
        CJ.yMotion = ConfigurableJointMotion.Locked;
        CJ.zMotion = ConfigurableJointMotion.Locked;
        CJ.angularXMotion = ConfigurableJointMotion.Locked;
        CJ.angularYMotion = ConfigurableJointMotion.Limited;
        CJ.angularZMotion = ConfigurableJointMotion.Locked;
        SoftJointLimit AngularYLimit = new SoftJointLimit();
        AngularYLimit.limit = 90;
        CJ.angularYLimit = AngularYLimit;
        JointDrive AngularYZDrive = new JointDrive();
        AngularYZDrive.positionDamper = 1000000;
        AngularYZDrive.maximumForce = 5000;
        CJ.angularYZDrive = AngularYZDrive;
        CJ.enableCollision = true;
        return CJ;
    }

    /// <summary>
    /// Puts one link on each root, each pointing at the other, and both record this hinge as their
    /// cause.
    /// </summary>
    private void AddPhysJointLinks (GameObject SecondRoot)
    {
        physJointLinkA = SecondRoot.gameObject.AddComponent<PhysJointLink>();
        physJointLinkB = transform.root.gameObject.AddComponent<PhysJointLink>();
        physJointLinkA.ConnectedTo = physJointLinkB;
        physJointLinkB.ConnectedTo = physJointLinkA;
        physJointLinkA.CausedByHinge = this;
        physJointLinkB.CausedByHinge = this;
    }

    // Called on Server later also must be called on all clients
    // Параметр является объектом которые ДОЛЖНЫ присоединяться только!!!
    // Расчитывается JointLink на строительном блоке (как его Child объект)
    private void UpdatePhysJointWith (HingeTip SecondPart)
    {
        ConnectedHingeTip = SecondPart;
        SecondPart.BelongsTo = this;

        // The holder is used to move the tip's whole root rigidly as one piece.
        GameObject TempHolder = new GameObject ("Temp Holder");
        TempHolder.transform.position = ConnectedHingeTip.transform.position;
        TempHolder.transform.rotation = ConnectedHingeTip.transform.rotation;

        Transform NewParent = ConnectedHingeTip.transform.root;
        NewParent.parent = TempHolder.transform;

        // Move the holder so the tip lands on the axis point with this module's rotation, and
        // build the joint in that aligned pose.
        Quaternion PreviousRotation = TempHolder.transform.rotation;
        TempHolder.transform.position = transform.position + transform.forward * AxisOffsetZ;
        TempHolder.transform.rotation = transform.rotation;

        ConnectedConfigurableJoint = AddConfigurableJoint(NewParent.gameObject);
        ConnectedConfigurableJoint.connectedBody = transform.root.GetComponent<Rigidbody>();
        // A rebuilt joint starts with the current velocity target, so it keeps turning.
        ConnectedConfigurableJoint.targetAngularVelocity = new Vector3(0, RealAngularVelocity, 0);
        // The anchor is the axis point expressed in the new root's local space.
        ConnectedConfigurableJoint.anchor = NewParent.InverseTransformPoint (transform.position + transform.forward * AxisOffsetZ);

        AddPhysJointLinks(NewParent.gameObject);

        // Only the rotation is restored. The tip keeps its former orientation (for example 30
        // degrees off) but stays centred on the axis point.
        TempHolder.transform.rotation = PreviousRotation;
        NewParent.parent = null;
        Destroy(TempHolder);
    }

    #endregion
}
