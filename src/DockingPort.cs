/*
 * Docks two ships through a pair of ports. Each physics step a port publishes its state to four
 * ModuleInterface slots and restores a saved connection. On the server it also looks one unit
 * ahead for another port, and if that port faces it almost head-on at close range, it sends a
 * Connect RPC with the other port's ObjectID to all peers. Connecting moves the ship of lower or
 * equal mass onto the partner's docking edge and ties the two root rigidbodies together with joint
 * components.
 */
using UnityEngine;

public class DockingPort : MonoBehaviour, ISaveLoad {
	
	/// <summary>
	/// Also acts as the keep-connected flag: a connected port whose AutoConnect turns false is
	/// disconnected in FixedUpdate.
	/// </summary>
	public bool AutoConnect = false;
	public float DistanceToEdge = 0.25f;

	public FixedJoint FixedJointClass;
	public FixedJointTarget FixedJointTargetClass;

	public DockingPort ConnectedTo;
	
	/// <summary>
	/// The dot product of the two forward axes; a value below -0.95 means they point within about
	/// 18 degrees of exactly opposite directions.
	/// </summary>
	private float DotProductThreshold = -0.95f;
	private float DistanceThreshold = 0.55f;

	[Header("Conditions")]
	public float CurrentDotProduct; // Just to visualize 
	public float CurrentDistance;
	
	[Header("Audio")]
	public AudioClip ConnectSound;
	public AudioClip DisconnectSound;
	
	[Header("Save Load")]
	public bool NeedToLoad;
	public int ShouldBeConnectedTo;
	
	[Header("Module Renderer")]
	public Color ReadyColor;
	public Color ConnectedColor;
	public Color DisconnectedColor;
	public Renderer ConnectedRenderer;
	/// <summary>
	/// Caches the color state (0 connected, 1 ready, 2 disconnected); starting at -1 forces the
	/// first FixedUpdate to apply a color.
	/// </summary>
	private int PrevColorID = -1;
	private int CurrentColorID;
	
	private ModuleInterface moduleInterface;
	public ModuleCore moduleCore;
	
	void Awake () {
		moduleInterface = GetComponent<ModuleInterface>();
		moduleCore = GetComponent<ModuleCore>();
	}
	
	void Start() {
		moduleInterface.InitializeArray(4);
		moduleInterface.Values[0].Name = "Connected";
		moduleInterface.Values[1].Name = "Auto connect mode";
		moduleInterface.Values[2].Name = "Distance";
		moduleInterface.Values[3].Name = "Angle";
	}

	private PhysJointLink physJointLinkA;
	private PhysJointLink physJointLinkB;
	
	void FixedUpdate() {
		
		// Module Values
		moduleInterface.Values[0].OutputValue = ((bool) ConnectedTo).ToString();
		moduleInterface.Values[1].OutputValue = AutoConnect.ToString();
		moduleInterface.Values[2].OutputValue = "--";
		moduleInterface.Values[3].OutputValue = "--";

		// Checking if need to load
		if (NeedToLoad) {
			// The flag is cleared first so the restore runs only once. AutoConnect is forced on
			// because the check further down disconnects any connected port that has it off.
			// Connect is called directly here, not as an RPC.
			NeedToLoad = false;
			AutoConnect = true;
			Connect(ShouldBeConnectedTo);
		}
		
		
		// Checking possibility to connect to other port
		// Server code
		if (Network.isServer) {
			
			// Looking ahead of port
			if (AutoConnect) {
			RaycastHit HitInfo;
			Ray InfoRay = new Ray(transform.position, transform.forward);			
			
			if (Physics.Raycast (InfoRay, out HitInfo, 1)) {
				DockingPort OtherDockingPort = null;
				// The ray reaches one unit along this port's forward axis. DockingPort is looked
				// up on the hit collider's own object, and only when that object has a parent.
				if (HitInfo.collider.transform.parent != null) {
					OtherDockingPort = HitInfo.collider.GetComponent<DockingPort>();
				}
					
				if (OtherDockingPort != null) {

					// Don't connect to ports if this port is executor port and other one isn't
					bool AllowConnection = true;
					// The connection is blocked only when the other port's module has Faction 2
					// and its AutoConnect is off; every other combination passes.
					if (OtherDockingPort.moduleCore.Faction == 2 && !OtherDockingPort.AutoConnect) {
						AllowConnection = false;
					}


					if (AllowConnection) {
						CurrentDotProduct = Vector3.Dot(transform.forward, OtherDockingPort.transform.forward);
						CurrentDistance = Vector3.Distance(transform.position, OtherDockingPort.transform.position);

						// Output data
						moduleInterface.Values[2].OutputValue = (CurrentDistance - DistanceThreshold).ToString("0.00");
						// Worked example: a distance of 0.75 shows "0.20", and any value of 0 or
						// less means the port is within range; a dot of -0.98 shows "98%".
						moduleInterface.Values[3].OutputValue = (Mathf.Round(CurrentDotProduct * -100) ).ToString() + "%";

						if ((CurrentDotProduct < DotProductThreshold) &&
						    (CurrentDistance < DistanceThreshold) &&
							(AutoConnect == true) &&
						    (ConnectedTo == null)) {
							// Connect those guys
							int PortID = OtherDockingPort.GetComponent<ObjectID>().ID;
							// The RPC goes to every peer, the server included, and identifies the
							// partner by its ObjectID.
							GetComponent<NetworkView>().RPC("Connect", RPCMode.All, PortID);
						}
					}
				}
			}
			}
		}	
		
		
		
		if (AutoConnect == false && ConnectedTo != null) {
			Disconnect();
		}
		
		// Set renderer color
		if (ConnectedTo != null) {
			CurrentColorID = 0;
		} else {
			if (AutoConnect) {
				CurrentColorID = 1;
			} else {
				CurrentColorID = 2;
			}
		}
		if (PrevColorID != CurrentColorID) {
			PrevColorID = CurrentColorID;
			if (CurrentColorID == 0) ConnectedRenderer.material.SetColor("_Color", ConnectedColor);
			if (CurrentColorID == 1) ConnectedRenderer.material.SetColor("_Color", ReadyColor);
			if (CurrentColorID == 2) ConnectedRenderer.material.SetColor("_Color", DisconnectedColor);
		}
		
		
		// Updating physics
		if (FixedJointTargetClass == null && ConnectedTo != null) {
			// A port docked from the other side has ConnectedTo set but no joint of its own, so it
			// builds one here. When both ports share one root rigidbody, nothing is added and this
			// check repeats every step.
			UpdateFixedJoint();
		}
		// Rebuilds the joint when the ports are on different roots and the joint is no longer on
		// this root or no longer targets the partner's root.
		if ((ConnectedTo != null) &&
		    (ConnectedTo.transform.root != transform.root) && 
		    FixedJointClass != null) {
			
			if (FixedJointClass.transform != transform.root) {
				UpdateFixedJoint();
			}
			if (FixedJointClass.connectedBody.transform != ConnectedTo.transform.root) {
				UpdateFixedJoint();
			}
			
		}
	}
	
	
	
	/// <summary>
	/// Uses a looser test than auto-docking: it accepts a free port found with GetComponentInParent
	/// when the dot product is below -0.5 (within 60 degrees) and the distance is under 1. On
	/// success it snaps this ship beside that port but does not link the two.
	/// </summary>
	public DockingPort GetPossibleDockingPort() {
		RaycastHit HitInfo;
		Ray InfoRay = new Ray(transform.position, transform.forward);
		
		if (Physics.Raycast (InfoRay, out HitInfo, 1)) {
			DockingPort OtherDockingPort = HitInfo.collider.GetComponentInParent<DockingPort>();
			if (OtherDockingPort != null && OtherDockingPort.ConnectedTo == null) {
				CurrentDotProduct = Vector3.Dot(transform.forward, OtherDockingPort.transform.forward);
				CurrentDistance = Vector3.Distance(transform.position, OtherDockingPort.transform.position);
				
				if ((CurrentDotProduct < -0.5f) &&
					(CurrentDistance < 1f)) {
					
					// Aligning ship
					float Left = transform.root.eulerAngles.y - transform.eulerAngles.y;
					// Worked example: root yaw 10 and port yaw 100 give Left = -90. With the other
					// port at yaw 30, NewRot is -240, which is 120, and this port then faces 210,
					// exactly opposite. Pitch and roll of the root are reset to 0.
					float NewRot = OtherDockingPort.transform.eulerAngles.y + Left - 180;
					transform.root.eulerAngles = new Vector3(0, NewRot, 0);
					
					// The offset is taken after the rotation, so moving the root makes the two
					// docking edges meet.
					Vector3 Distance = transform.root.position - GetEdgePos();
					transform.root.position = OtherDockingPort.GetEdgePos() + Distance;
					
					return OtherDockingPort;
				}
			}
		}
		
		return null;
	}
	
	[RPC] public void Connect(int DockingPortID) {
		GameObject DockingPortObject = NetworkUtility.FindObjectWithID(DockingPortID).gameObject;
		DockingPort OtherDockingPort = DockingPortObject.GetComponent<DockingPort>();
		
		ConnectToDockingPort(OtherDockingPort);
	}
	
	/// <summary>
	/// Whichever port is called, the ship of lower or equal mass is the one moved. With masses 50
	/// and 20, the call is passed to the other port, whose 20 &gt; 50 test fails, so the swap
	/// happens at most once.
	/// </summary>
	public void ConnectToDockingPort (DockingPort OtherDockingPort) {
		
		if (moduleCore.PartOf.Mass > OtherDockingPort.moduleCore.PartOf.Mass) {
			// Inverse connect, to connect lesser mass ship to bigger
			OtherDockingPort.ConnectToDockingPort(this);
			return;
		}

		AutoConnect = true;
		OtherDockingPort.AutoConnect = true;
		// Aligning ship
		float Left = transform.root.eulerAngles.y - transform.eulerAngles.y;
		float NewRot = OtherDockingPort.transform.eulerAngles.y + Left - 180;
		transform.root.eulerAngles = new Vector3(0, NewRot, 0);
		
		Vector3 Distance = transform.root.position - GetEdgePos();
		transform.root.position = OtherDockingPort.GetEdgePos() + Distance;
		
		ConnectedTo = OtherDockingPort;
		OtherDockingPort.ConnectedTo = this;
		
		UpdateFixedJoint();
		
		// Update parts on both ships
		ConnectedTo.moduleCore.PartOf.UpdateParts();
		moduleCore.PartOf.UpdateParts();
		
		GetComponent<AudioSource>().PlayOneShot(ConnectSound);
	}
	
	/// <summary>
	/// Works from either end: the partner is cleared first and its AutoConnect turned off, then
	/// this side is cleared. Only this ship's storages are hidden, and with no partner only the log
	/// line runs.
	/// </summary>
	[RPC] public void Disconnect() {
		Debug.Log("DockingPort.Disconnect", gameObject);
		if (ConnectedTo != null) {
			DockingPort OtherDockingPort = ConnectedTo;
			moduleCore.PartOf.SetShowStorages(false);
			
			
			ConnectedTo.AutoConnect = false;
			ConnectedTo.ConnectedTo = null;
			ConnectedTo.UpdateFixedJoint();
			
			ConnectedTo = null;
			UpdateFixedJoint();

			// Update parts on bothes ships
			OtherDockingPort.moduleCore.PartOf.UpdateParts();
			moduleCore.PartOf.UpdateParts();
			
			GetComponent<AudioSource>().PlayOneShot(DisconnectSound);
		}
	}
	
	Vector3 GetEdgePos () {
		return transform.TransformPoint(Vector3.forward * DistanceToEdge);
	}
	
	void OnDestroy () {
		if (ConnectedTo != null) {
			// The partner's Disconnect also sets this port's ConnectedTo to null and clears its
			// joint set.
			ConnectedTo.Disconnect();
			ConnectedTo = null;
			
			if (FixedJointClass != null)
				Destroy(FixedJointClass);
		}
	}
	
	public void UpdateFixedJoint() {
		// Always clears first. A new set is made only when the two roots have different
		// rigidbodies, so ports on the same body get no joint.
		ClearFixedJoint();

		if (ConnectedTo != null && ConnectedTo.transform.root.GetComponent<Rigidbody>() != transform.root.GetComponent<Rigidbody>()) {
			FixedJointClass = transform.root.gameObject.AddComponent<FixedJoint>();
			FixedJointClass.connectedBody = ConnectedTo.transform.root.GetComponent<Rigidbody>();

			FixedJointTargetClass = ConnectedTo.transform.root.gameObject.AddComponent<FixedJointTarget>();
			FixedJointTargetClass.ConnectedFixedJoint = FixedJointClass;

			physJointLinkA = ConnectedTo.transform.root.gameObject.AddComponent<PhysJointLink>();
			physJointLinkB = transform.root.gameObject.AddComponent<PhysJointLink>();

			physJointLinkA.ConnectedTo = physJointLinkB;
			physJointLinkB.ConnectedTo = physJointLinkA;

			physJointLinkA.CausedByDockingPort = this;
			physJointLinkB.CausedByDockingPort = this;

			FixedJointClass.enableCollision = true;
		}
	}
	
	void ClearFixedJoint () {
		if (FixedJointClass != null)
			Destroy(FixedJointClass);

		if (FixedJointTargetClass != null)
			Destroy(FixedJointTargetClass);

		FixedJointClass = null;
		FixedJointTargetClass = null;

		if (physJointLinkA != null) {
			// The links are flagged before Destroy, which Unity delays until the end of the frame;
			// the fields are set to null at once.
			physJointLinkA.GoingToBeDeleted = true;
			Destroy(physJointLinkA);
			physJointLinkA = null;
		}

		if (physJointLinkB != null) {
			physJointLinkB.GoingToBeDeleted = true;
			Destroy(physJointLinkB);
			physJointLinkB = null;
		}
		
	}
	
	public void SwitchAutoDocking () {
		AutoConnect = !AutoConnect;
		GetComponent<NetworkView>().RPC("SetAutoDocking", RPCMode.Others, AutoConnect);
	}
	
	[RPC] public void SetAutoDocking (bool NewState) {
		AutoConnect = NewState;
	}
	
	void OnSerializeNetworkView(BitStream Stream, NetworkMessageInfo Info) {
		Stream.Serialize(ref AutoConnect);
	}
	
	public object Save() {
		object[] Data = new object[2];
		
		Data[0] = AutoConnect;
		if (ConnectedTo != null) {
			Data[1] = ConnectedTo.GetComponent<ObjectID>().ID;
		}
		
		return Data;
	}
	
	public void Load(object Data) {
		object[] CastedData = (object[]) Data;
		
		AutoConnect = (bool) CastedData[0];
		if (CastedData[1] != null) {
			ShouldBeConnectedTo = (int)CastedData[1];
			NeedToLoad = true;
		}
	}
	
	public void OnLoadFinished() {
		
	}
}
