/*
 * Drives a telescoping piston. Once the module is built, the server has every peer create the tip
 * as a separate ship root, joined to this ship's root rigidbody by a configurable joint that
 * slides only along z. The owner's Extend or Retract input is broadcast as a velocity that becomes
 * the joint's drive target. FixedUpdate rebuilds the joint whenever the tip or either root
 * changes. Save, Load and FinishLoad restore the tip by its object ID.
 */
using UnityEngine;

public class Piston : MonoBehaviour {

	ModuleCore moduleCore;
	PowerConsumer powerConsumer;

	public float MaxLenght;
	public float TargetLenght;
	int VelocityChangedAtFrame = 0;
	public float AxisOffsetZ;
	public float MaxVelocity;
	bool SecondPartCreated = false;
	public ModuleCore SecondPartPrefab;
	float DistanceToSecondPart;
	public PistonAnimator pistonAnimator;

    [Header("Link")]
    public PistonTip ConnectedPistonTip;
    public ConfigurableJoint ConnectedConfigurableJoint;
    public PhysJointLink physJointLinkA;
    public PhysJointLink physJointLinkB;

    int ShouldBeConnectedToID;//Only if loaded from file

    public float InputVelocity;//само управление. записывает то, что хочет пилот 
    public float RealVelocity;//реальное управление. то - которое используетс€ в данный момент


    /// <summary>
    /// Sets -1, and Retract sets +1; Update clears the input every frame, so these must be called
    /// each frame the control is held.
    /// </summary>
    public void Extend () {
        InputVelocity = -1;
		VelocityChangedAtFrame = Time.frameCount;
    }

	public void Retract () {
        InputVelocity = 1;
		VelocityChangedAtFrame = Time.frameCount;
	}

	void Awake () {
		moduleCore = GetComponent<ModuleCore> ();
		powerConsumer = GetComponent<PowerConsumer> ();
	}

    [RPC]
	public void SetRealVelocity(float NewValue) { //устанавливает реальное управление
        // Scales the -1..1 command by MaxVelocity into the joint's z target velocity: with
        // MaxVelocity 2, Retract gives (0,0,2). Without a joint, the value is only stored.
        RealVelocity = NewValue;
        if (ConnectedConfigurableJoint != null)
        {
            ConnectedConfigurableJoint.targetVelocity = new Vector3(0, 0, RealVelocity * MaxVelocity);
        }
    }

    void Update () {
        if (moduleCore.isMine == true)//если данный юнит находитьс€ у игрока
        {
            // Only a changed command is broadcast; releasing the control leaves the input at 0,
            // which is sent and stops the drive.
            if (RealVelocity != InputVelocity)//если управление, которое от игрока отличаетс€ от реального
            {
                base.GetComponent<NetworkView>().RPC("SetRealVelocity", RPCMode.All, InputVelocity);
            }
            InputVelocity = 0;
        }



		// The flag is set before the call, so creation runs once per piston, and a loaded piston
		// that restored the flag skips it.
		if (moduleCore.Built == true && SecondPartCreated == false) {
			SecondPartCreated = true;
			CreateSecondPart ();
        }

        if (ConnectedPistonTip != null)
        {
            // The gap minus the 0.25 base-to-tip spacing, then minus 0.035 for the animator: a tip
            // 1.0 away gives 0.75 here and an ExtendLength of 0.715.
            DistanceToSecondPart = Vector3.Distance(transform.position, ConnectedPistonTip.transform.position) - 0.25f;
        } else
        {
            DistanceToSecondPart = 0;
        }

		pistonAnimator.ExtendLength = DistanceToSecondPart - 0.035f;
	}

	/// <summary>
	/// Rebuilds the joint if it is missing, if it no longer sits on the tip's current root, or if
	/// it no longer connects to this ship's root body; at most one rebuild per step.
	/// </summary>
	void FixedUpdate () {//Обновление joint
        if (ConnectedPistonTip != null)
        {
            if (ConnectedConfigurableJoint == null)
            {
            	UpdateJoint ();
                return;
			}
            if (ConnectedConfigurableJoint.transform.root != ConnectedPistonTip.transform.root)
            {
            	UpdateJoint ();
                return;
			}
            if (ConnectedConfigurableJoint.connectedBody != transform.root.GetComponent<Rigidbody>())
            {
            	UpdateJoint ();
                return;
			}
        }
    }

    /// <summary>
    /// Public so that PistonTip can call it, which tears down the links and joint from either end.
    /// </summary>
    public void OnDestroy()
    {
        if (physJointLinkA != null)
        {
            Destroy(physJointLinkA);
        }
        if (physJointLinkB != null)
        {
            Destroy(physJointLinkB);
        }
        if (ConnectedConfigurableJoint != null) {
            Destroy(ConnectedConfigurableJoint);
        }
    }

	public void CreateSecondPart () {
		if (Network.isServer == false) {
			Debug.LogWarning ("This function should be called only from server");
			return;
		}
		int IDForShipCore = IdAllocator.Global.Allocate ();
		int IDForPistonPart = IdAllocator.Global.Allocate ();
		GetComponent<NetworkView> ().RPC ("SendCreateSecondPart", RPCMode.All, IDForShipCore, IDForPistonPart);
		GameManager.Global.ReallocateSpecificObject (IDForShipCore); // making this id non free on this client
	}

	[RPC]
	public void SendCreateSecondPart (int IDForShipCore, int IDForPistonPart) {
		// The empty root starts at full extension, MaxLenght plus 0.25 ahead, moving with this
		// ship's velocity.
		Rigidbody Root = Object.Instantiate (EditorSystem.Global.EmptyShipRootPrefab, transform.position + transform.forward*MaxLenght + transform.forward*0.25f, transform.rotation);
        Root.velocity = transform.root.GetComponent<Rigidbody>().velocity;
		Root.gameObject.GetComponent<ObjectID> ().ID = IDForShipCore;
		ConnectedConfigurableJoint = AddConfigurableJoint (Root.gameObject);
        ConnectedConfigurableJoint.connectedBody = transform.root.GetComponent<Rigidbody>();

		// The tip module is offset AxisOffsetZ along the root's forward, loses its own physics
		// components and is parented under the new root, so that root's rigidbody carries it.
		ModuleCore BuiltSecondPart = Object.Instantiate (SecondPartPrefab, Root.transform.position + Root.transform.forward*AxisOffsetZ, Root.transform.rotation);
		BuiltSecondPart.RemovePhysicalComponents ();
		BuiltSecondPart.transform.parent = Root.transform;

		BuiltSecondPart.gameObject.GetComponent<ObjectID> ().ID = IDForPistonPart;
		BuiltSecondPart.SetFaction(moduleCore.Faction);

        ConnectedPistonTip = BuiltSecondPart.GetComponent<PistonTip>();
        ConnectedPistonTip.BelongsTo = this;

		AddPhysJointLinks (Root.gameObject);

        // The joint and links are set up while the tip is at full extension; only then is the root
        // moved back to the retracted pose, 0.25 ahead of the base.
        Root.transform.position = transform.position + transform.forward * 0.25f;
    }

	public void UpdateJoint () {
		// Clearing comes first, so a call with no tip, or with the tip on this same root, leaves
		// no joint; otherwise both ships refresh their parts afterwards.
		ClearJoint ();
        if (ConnectedPistonTip != null && ConnectedPistonTip.transform.root != transform.root)//Хитрое условие, которое вылетает в Edit Mode
        {
            UpdatePhysJointWith(ConnectedPistonTip);
            ConnectedConfigurableJoint.GetComponent<ShipCore> ().UpdateParts ();
            ConnectedConfigurableJoint.connectedBody.GetComponent<ShipCore> ().UpdateParts ();
        }
	}

	void ClearJoint () {
		Debug.Log ("Piston.ClearJoint ()", this.gameObject);
        if (ConnectedConfigurableJoint != null)
        {
            Destroy(ConnectedConfigurableJoint);
            ConnectedConfigurableJoint = null;
        }
        if (physJointLinkA != null)
        {
            GameObject BackupLinkObject = physJointLinkA.gameObject;
            // Destroy takes effect at frame end, so the link still exists when UpdateParts runs
            // just below; the flag marks it as leaving.
            physJointLinkA.GoingToBeDeleted = true;
            Destroy(physJointLinkA);
            physJointLinkA = null;
            BackupLinkObject.GetComponent<ShipCore>().UpdateParts();
        }
        if (physJointLinkB != null)
        {
            GameObject BackupLinkObject = physJointLinkB.gameObject;
            physJointLinkB.GoingToBeDeleted = true;
            Destroy(physJointLinkB);
            physJointLinkB = null;
            BackupLinkObject.GetComponent<ShipCore>().UpdateParts();
        }
	}

	public object[] Save () {
		object[] data = new object[2];

        // Slot 0 stays null without a tip, and Load then leaves ShouldBeConnectedToID unchanged.
        if (ConnectedPistonTip != null)
        {
            data[0] = ConnectedPistonTip.GetComponent<ObjectID>().ID;
        }
		data [1] = SecondPartCreated;

		return (data);
	}

	public void Load (object[] Data) {
		if (Data [0] != null) {
			ShouldBeConnectedToID = (int)Data [0];
		}
		SecondPartCreated = (bool)Data [1];
	}

	/// <summary>
	/// Call this after all saved objects exist: it finds the tip by the ID from Load and rebuilds
	/// the joint and links; a missing tip only logs an error.
	/// </summary>
	public void FinishLoad (GameObject[] SearchAmongObjects) {
		ObjectID NeededObject = NetworkUtility.FindObjectWithIDAmongObjects (ShouldBeConnectedToID, SearchAmongObjects);
		if (NeededObject == null) {
			Debug.LogError ("WARNING! Can't find Piston second part");
			return;
		}
        UpdatePhysJointWith(NeededObject.GetComponent<PistonTip>());
    }

	//Extra functions
	public ConfigurableJoint AddConfigurableJoint (GameObject OnObject) {
		Debug.Log ("Piston.AddConfigurableJoint", this.gameObject);

		// Only z translation is free, limited to MaxLenght; every rotation and the other axes are
		// locked.
		ConfigurableJoint ObjectConfigurableJoint = OnObject.AddComponent<ConfigurableJoint> ();
		ObjectConfigurableJoint.xMotion = ConfigurableJointMotion.Locked;
		ObjectConfigurableJoint.yMotion = ConfigurableJointMotion.Locked;
		ObjectConfigurableJoint.zMotion = ConfigurableJointMotion.Limited;
		ObjectConfigurableJoint.angularXMotion = ConfigurableJointMotion.Locked;
		ObjectConfigurableJoint.angularYMotion = ConfigurableJointMotion.Locked;
		ObjectConfigurableJoint.angularZMotion = ConfigurableJointMotion.Locked;
		ObjectConfigurableJoint.linearLimit = new SoftJointLimit { limit = MaxLenght};
		// A very large damper with a 5000 force cap makes the joint track the target velocity from
		// SetRealVelocity.
		ObjectConfigurableJoint.zDrive = new JointDrive { positionDamper = 1000000 ,maximumForce = 5000f};
		ObjectConfigurableJoint.enableCollision = true;

		return (ObjectConfigurableJoint);
	}

    private void AddPhysJointLinks(GameObject SecondRoot)
    {
        physJointLinkA = SecondRoot.gameObject.AddComponent<PhysJointLink>();
		physJointLinkB = transform.root.gameObject.AddComponent<PhysJointLink>();
        physJointLinkA.ConnectedTo = physJointLinkB;
        physJointLinkB.ConnectedTo = physJointLinkA;
		physJointLinkA.CausedByPiston = this;//This is very important operation! Here we say for that link, that it has been caused by this piston. The problem is: if these variable is null, physJointLink can't define by what component it was been caused. 
        physJointLinkB.CausedByPiston = this;
    }
    private void UpdatePhysJointWith(PistonTip SecondPart)
    {
        ConnectedPistonTip = SecondPart;
        SecondPart.BelongsTo = this;

		// The temporary parent moves the whole tip ship by its tip: the holder takes the tip's
		// pose, the root goes under it, and the holder jumps to full extension. The root's saved
		// pose is restored once the joint is built.
		GameObject TempSpinHolder = new GameObject ("Temp Holder");
		TempSpinHolder.transform.position = ConnectedPistonTip.transform.position;
		TempSpinHolder.transform.rotation = ConnectedPistonTip.transform.rotation;

		Transform SecondDetachedPart = ConnectedPistonTip.transform.root;
		SecondDetachedPart.parent = TempSpinHolder.transform;

		Vector3 OldOffsetPos = SecondDetachedPart.transform.position;
		Quaternion OldOffsetRot = SecondDetachedPart.transform.rotation;

		TempSpinHolder.transform.position = transform.position + transform.forward * MaxLenght + transform.forward * 0.25f;
		TempSpinHolder.transform.rotation = transform.rotation;

		ConnectedConfigurableJoint = AddConfigurableJoint (SecondDetachedPart.gameObject);
        ConnectedConfigurableJoint.connectedBody = transform.root.GetComponent<Rigidbody>();
        // The anchor is the point 0.25 ahead of the base, in the tip root's local space, taken
        // while the tip sits at full extension.
        ConnectedConfigurableJoint.anchor = SecondDetachedPart.InverseTransformPoint(transform.position + transform.forward * 0.25f);
        AddPhysJointLinks(SecondDetachedPart.gameObject);
        SecondDetachedPart.transform.position = OldOffsetPos;
		SecondDetachedPart.transform.rotation = OldOffsetRot;

		SecondDetachedPart.parent = null;
		Destroy (TempSpinHolder);
    }
}
