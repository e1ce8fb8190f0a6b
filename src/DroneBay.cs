using UnityEngine;

public class DroneBay : MonoBehaviour {

	public bool AutoAddDrone;
	public Builder DronePrefab;
	public Builder AssignedDrone;

	void Start () {
		if (AutoAddDrone) {
			// if server, create and detail already
			if (Network.isServer) {
				RequestToCreateDrone();
			} else {
				// if client, wait until drone created/assigned, and destroy rigidbody component
				GetComponent<NetworkView>().RPC("RequestToCreateDrone", RPCMode.Server);
			}
		}
	}

	[RPC] public void RequestToCreateDrone() {
		// A bay has one drone: a later request (a client's bay starting) sends the IDs of the drone
		// the server already has, so only a peer without it creates it.
		int FreeID = AssignedDrone != null ? AssignedDrone.GetComponent<ObjectID>().ID : IdAllocator.Global.Allocate();
		NetworkViewID NetID = AssignedDrone != null ? AssignedDrone.GetComponent<NetworkView>().viewID : Network.AllocateViewID();
		
		// Every peer gets the same object ID and view ID, so the drone is the same networked
		// object everywhere.
		GetComponent<NetworkView>().RPC("CreateDrone", RPCMode.All, FreeID, NetID);
	}

	[RPC] public void CreateDrone(int ObjectID, NetworkViewID networkViewID) {
		if (AssignedDrone != null) return; // this peer has the bay's drone already
		AssignedDrone = Instantiate(DronePrefab, transform.position, transform.rotation);
		AssignedDrone.transform.parent = transform;
		AssignedDrone.AssignedBay = transform;

		// The drone rides parented to the bay without its own physics.
		AssignedDrone.GetComponent<ModuleCore>().RemovePhysicalComponents();

		AssignedDrone.GetComponent<ObjectID>().ID = ObjectID;
		AssignedDrone.GetComponent<NetworkView>().viewID = networkViewID;
	}
}
