using UnityEngine;

/// <summary>
/// Claw grabber; the server alone raycasts for targets, then every peer runs the Grab/Release RPCs
/// so joints and lights match on all clients.
/// </summary>
public class Grabber : MonoBehaviour , ISaveLoad {

	public bool Open;
	public bool AutoGrab = false;

	public Transform ConnectedTo;

	public float ExtendRange;

	public FixedJoint FixedJointClass;
    public FixedJointTarget FixedJointTargetClass;
	[Header("Effects")]
	public ParticleSystem VisualEffect;

	public Transform[] Claws;
	public float CurrentFactor;
	public float TargetFactor;
	float FactorVelocity;

	[Header("Module Render")]
	public GameObject BlueLights;//Lights to indicate state: Waiting for target
	public GameObject GreenLights;//Lights to indicate state: Grabbed

	public LayerMask layerMask;

	public float MaxDistance = 0.2f;
	public float SmoothFactor = 0.4f;

	void TryToGrab () {
		RaycastHit hit;
		// The ray starts ExtendRange ahead of the module and reaches MaxDistance further, e.g. 0.5
		// + 0.2 means only objects 0.5 to 0.7 units ahead are caught; OnDrawGizmos draws the same
		// segment.
		Ray ray = new Ray (transform.position + (transform.forward * ExtendRange), transform.forward);
		if (Physics.Raycast (ray, out hit, MaxDistance, layerMask.value)) {
            Transform _root = hit.collider.transform;

            // Both roots' positions are pushed to the other peers before the Grab RPC, so each
            // client builds the joint from matching poses.
            UpdateRigidbodyPosition(_root);
            UpdateRigidbodyPosition(this.transform);

            // The hit collider must sit under a ModuleCore carrying an ObjectID, since peers find
            // the target by that ID.
            int _ObjectID = _root.GetComponentInParent<ModuleCore>().GetComponent<ObjectID>().ID;

            this.GetComponent<NetworkView>().RPC("Grab", RPCMode.All, _ObjectID);
		}
	}

    void TryToRelease()
    {
        this.GetComponent<NetworkView>().RPC("Release", RPCMode.All);
    }

	void FixedUpdate () {
		// With AutoGrab on and nothing held the claws are forced open; Grab clears AutoGrab, so
		// this stops once something is caught.
		if (AutoGrab == true && ConnectedTo == null) {//If AutoGrab switch on and nothing has been connected 
			Open = true;//Make it open to trap anything
		} 
		if (Open == true) {
			TargetFactor = 1;
		} else {
			TargetFactor = 0;
		}

		// SmoothFactor is the SmoothDamp smoothing time, so the claws ease toward the target
		// rather than snapping.
		CurrentFactor = Mathf.SmoothDamp (CurrentFactor, TargetFactor, ref FactorVelocity, SmoothFactor);

		foreach (Transform Part in Claws) {//Animate claws on Open/Close event
			// CurrentFactor runs 0 to 1, so claws swing from 0 to 85 degrees about local Z.
			Part.localEulerAngles = new Vector3 (0, 0, CurrentFactor * 85);
		}

		if (Network.isServer == true && AutoGrab && ConnectedTo == null ) {//If this client server and AutoGrab on and grabber has not connected to any object
			TryToGrab ();
		}

		BlueLights.SetActive (AutoGrab);//If grabber is on AutoGrab-state, turn on blue lights

		if (ConnectedTo != null) {//If grabber is grabbing something, turn on only green lights
			BlueLights.SetActive (false);
			GreenLights.SetActive (true);
		} else {
			GreenLights.SetActive (false);
		} 

        //Этот код нужен для решения одной проблемы. Проблема заключается в том, что после того, как корабль который захвачен
        //генератором соединился с другим кораблём, создание FixedJoint не происходит, из-за чего захват этого корабля пропадает
        if (FixedJointTargetClass == null && ConnectedTo != null)
        {
            // Rebuilds the joint when the target marker is gone while something is still held.
            UpdateFixedJoint();
            Debug.Log("Entire ship which was be attached to this grabber, was attached to another ship");
        }

        //Этот код нужен для решения ещё одной проблемы. В случае если корабль, который до этого был зацеплен 
        //генератором отцепляется от этого генератора, то нужно убить FixedJoint
        if (ConnectedTo != null && ConnectedTo.transform.root != transform.root && FixedJointClass != null)
        {
            // The joint has to live on this module's current root; after re-parenting it is
            // rebuilt there.
            if (FixedJointClass.transform != transform.root)
            {
                UpdateFixedJoint();
            }

            // The joint must also point at the held object's current root.
            if (FixedJointClass.connectedBody.transform != ConnectedTo.transform.root)
            {
                UpdateFixedJoint();
            }
        }
    }

	void OnDestroy () {
		if (ConnectedTo != null) {
			ConnectedTo = null;
			if (FixedJointClass != null) {
				UnityEngine.Object.Destroy (FixedJointClass);
            }
			if (FixedJointTargetClass != null) {
				UnityEngine.Object.Destroy (FixedJointTargetClass);
			}
		}
	}

    //This function updates state of this Grabber. Call it every time then Grabber jusst connect with new target, or disconnect from him
    public void UpdateFixedJoint() {
        ClearFixedJoint();
        // No joint when the target shares this root's Rigidbody, as that would join a body to
        // itself.
        if (ConnectedTo != null && ConnectedTo.transform.root.GetComponent<Rigidbody>() != transform.root.GetComponent<Rigidbody>())
        {
            FixedJointClass = transform.root.gameObject.AddComponent<FixedJoint>();//Create FixedJoint on own root
            FixedJointClass.connectedBody = ConnectedTo.transform.root.GetComponent<Rigidbody>();//Set connectedBody of created FixedJoint at connected rigidbody
            // The marker on the target side keeps a reference to the joint so it can be cleared
            // from that side too.
            FixedJointTargetClass = ConnectedTo.transform.root.gameObject.AddComponent<FixedJointTarget>();//Create FixedJointTarget on connected part to clear FixedJoint when real rigidbody die
            FixedJointTargetClass.ConnectedFixedJoint = FixedJointClass;//Say him that this FixedJointTarget is connected to that fixedJoint
            FixedJointClass.enableCollision = true;
        }
    }


	//Clear ONLY USELESS FixedJoint. 
    private void ClearFixedJoint() {
		if (FixedJointClass != null) {
			Destroy (FixedJointClass);
			FixedJointClass = null;
		}
		if (FixedJointTargetClass != null) {
			Destroy (FixedJointTargetClass);
			FixedJointTargetClass = null;
		}
    }

	public void SwitchAutoGrab () {
		AutoGrab = !AutoGrab;
		// Sent to Others only because the local value is already flipped above.
		GetComponent<NetworkView>().RPC ("SetAutoGrab", RPCMode.Others, AutoGrab);
    }
	[RPC]
	public void SetAutoGrab (bool NewState) {
		AutoGrab = NewState;
	}

	public void SwitchOpen () {
		// Sent to All, including this peer, so the state changes through one path everywhere.
		this.GetComponent<NetworkView>().RPC ("SetOpen", RPCMode.All, !Open);
    }
	[RPC]
	public void SetOpen (bool NewOpen) {
		Open = NewOpen;
        if (Network.isServer == true)
        {
            // Closing tries to grab and opening releases, decided on the server only.
            if (Open == false)
            {
                TryToGrab();
            }
            else
            {
                TryToRelease();
            }
        }
	}

	[RPC]
	public void Grab (int ToID) {
		Transform GrabbedObject = NetworkUtility.FindObjectWithID (ToID).transform;
		ConnectedTo = GrabbedObject;
		UpdateFixedJoint ();

		BlueLights.SetActive (false);
		GreenLights.SetActive (true);

		Open = false;
		AutoGrab = false;
	}

	[RPC]
	public void Release () {//Обьытие, которое заставляет держатель разжать захват
		Debug.Log ("Grabber.Release ()", this.gameObject);
		ClearFixedJoint();
		ConnectedTo = null;
    }
		
	private void UpdateRigidbodyPosition (Transform Part) {
		Transform _root = Part.root;
		int _ObjectID = _root.GetComponent<ObjectID> ().ID;
		this.GetComponent<NetworkView> ().RPC ("UpdateRigidbodyPositionSync", RPCMode.Others, _ObjectID, _root.position, _root.eulerAngles.y);
    }

	[RPC]
	public void UpdateRigidbodyPositionSync (int ObjectID, Vector3 Pos, float Rot) {
		Transform _transform = NetworkUtility.FindObjectWithID (ObjectID).transform;
		Transform _root = _transform.root;
		_root.position = Pos;
		_root.eulerAngles = new Vector3(0,Rot,0);
    }

	public object Save () {
		object[] data = new object[2];

		// Slot 0 is read back into AutoGrab: on while something is held, so the loaded grabber
		// catches it again, or while AutoGrab is on.
		data [0] = FixedJointClass || AutoGrab;
		data [1] = Open;

		return (data);
	}

	public void Load (object Data) {
		object[] data = (object[])Data;

		AutoGrab = (bool)data [0];
		Open = (bool)data [1];
	}

	void OnDrawGizmos () {
		Vector3 start = transform.position + (transform.forward * ExtendRange);
		Gizmos.DrawLine (start, (start + transform.forward * MaxDistance));
	}
		
};
