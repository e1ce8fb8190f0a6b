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
		int FreeID = IdAllocator.Global.Allocate();
		NetworkViewID NetID = Network.AllocateViewID();
		
		// Every peer gets the same object ID and view ID, so the drone is the same networked
		// object everywhere.
		GetComponent<NetworkView>().RPC("CreateDrone", RPCMode.All, FreeID, NetID);
	}

	[RPC] public void CreateDrone(int ObjectID, NetworkViewID networkViewID) {
		AssignedDrone = Instantiate(DronePrefab, transform.position, transform.rotation) as Builder;
		AssignedDrone.transform.parent = transform;
		AssignedDrone.AssignedBay = transform;

		// The drone rides parented to the bay without its own physics.
		AssignedDrone.GetComponent<ModuleCore>().RemovePhysicalComponents();

		AssignedDrone.GetComponent<ObjectID>().ID = ObjectID;
		AssignedDrone.GetComponent<NetworkView>().viewID = networkViewID;
	}
}
