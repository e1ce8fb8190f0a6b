/*
 * Keeps an ordered list of waypoints for the object it sits on, draws a line through them for the
 * owner, and drops each waypoint once it is reached. Creation goes through the server:
 * CreateWaypoint calls CreateWaypointRequest directly on the server, or by RPC from a client. The
 * server then allocates an object ID and a NetworkViewID, and CreateWaypointAnswer, sent to every
 * peer, instantiates the marker and appends it. Clearing is broadcast the same way, and destroying
 * the component also destroys its markers and its line.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointsSystem : MonoBehaviour {
	public List<Waypoint> Waypoints;
	public int ActiveWaypoint;
	public float PresenceRadius = 4f;
	
	public Transform WaypointPrefab;
	public LineRenderer lineRenderer;

	ModuleCore moduleCore;

	void Start() {
		// Each system gets its own line renderer instance, which OnDestroy destroys.
		lineRenderer = Instantiate(AIController.Global.WaypointsLineRendeerPrefab);
	} 

	void Awake() {
		Waypoints = new List<Waypoint>();
		moduleCore = GetComponent<ModuleCore>();
	}
	
	void OnDestroy() {
	//Destroy waypoint sphene objects to avoid memory leaks

		foreach (Waypoint wp in Waypoints) {
			if (wp.waypointObject != null) {
				Destroy(wp.waypointObject.gameObject);
			}
		}

		if (lineRenderer != null) {
			Destroy(lineRenderer.gameObject);
		}

	}

	void Update() {
		//****LINE RENDERER****//
		if (lineRenderer.enabled != moduleCore.isMine) {
			lineRenderer.enabled = moduleCore.isMine;
		}

		if (moduleCore.isMine) {
			//Set vertex count
			int VertexCount = Waypoints.Count;
			// One extra vertex for the ship, and none when the list is empty: 3 waypoints give 4
			// vertices, with index 0 at the center of mass and indices 1 to 3 at the markers.
			if (VertexCount != 0) {
				VertexCount = VertexCount + 1; //Postion of controlling object
			}
			lineRenderer.SetVertexCount(VertexCount);

			for (int i = 0; i < Waypoints.Count; i++) {
				if (i == 0) {
					lineRenderer.SetPosition(0, transform.root.GetComponent<Rigidbody>().worldCenterOfMass);
				}

				lineRenderer.SetPosition(i + 1, Waypoints[i].waypointObject.transform.position);
			}
		}

		//****Setting Controlablity of visual waypoints****//
		foreach (Waypoint wp in Waypoints) {
			if (wp.waypointObject != null) {
				wp.waypointObject.SetControlable(moduleCore.isMine);
			}
		}

		//****Proccess waypoint reaching****//
		if (Waypoints.Count != 0) {
			// Arrival is measured from this transform, while the line starts at the root's center
			// of mass.
			float Distance = Vector3.Distance(transform.position, Waypoints[0].waypointObject.transform.position);
			if (Distance <= PresenceRadius) {
				//Give arrive order
				
				if (Waypoints.Count > 1) {

					if (Waypoints[0].waypointObject != null) {
						Destroy(Waypoints[0].waypointObject.gameObject);
					}
					Waypoints.RemoveAt(0);

				}
			}
		}
	}
	
	public void AddWaypoint(Transform relativeTo, Vector3 Position, WaypointObject waypointObject = null) {
		Waypoint waypoint = new Waypoint();
		waypoint.waypointObject = waypointObject;

		Waypoints.Add(waypoint);
	}

	public WaypointObject CreateWaypoint(Vector3 Position, Vector3 LookAt) {
		if (Network.isServer) {
			CreateWaypointRequest(Position, LookAt);
		}else{
			GetComponent<NetworkView>().RPC("CreateWaypointRequest", RPCMode.Server, Position, LookAt);
		}
		// Always returns null, because the marker exists only once CreateWaypointAnswer has run.
		return null;
	}

	[RPC]
	public void CreateWaypointRequest(Vector3 Position, Vector3 LookAt) {
		int AllocatedObjID = IdAllocator.Global.Allocate();
		NetworkViewID viewID = Network.AllocateViewID();
		// RPCMode.All includes the server, so the server creates its own marker through the same
		// path.
		GetComponent<NetworkView>().RPC("CreateWaypointAnswer", RPCMode.All, Position, LookAt, AllocatedObjID, viewID);
	}

	[RPC]
	public void CreateWaypointAnswer(Vector3 Position, Vector3 LookAt, int ObjectID, NetworkViewID networkViewID) {
		GameObject obj = Instantiate(AIController.Global.WaypointObjectPrefab, Position, Quaternion.identity);
		obj.transform.LookAt(LookAt);
		AutoStartOrbiting.ApplyForce(obj.GetComponent<Rigidbody>());
		AddWaypoint(obj.transform, Vector3.zero, obj.GetComponent<WaypointObject>()); //Important! Add obj first

		obj.GetComponent<WaypointObject>().AssignedWaypointsSystem = this;

		obj.GetComponent<ObjectID>().ID = ObjectID;
		obj.GetComponent<NetworkView>().viewID = networkViewID;
	}

	public void ClearWaypoints() {
		// Without a NetworkView, nothing is cleared.
		if (this.GetComponent<NetworkView>() != null) {
			GetComponent<NetworkView>().RPC("ClearWaypointsRPC", RPCMode.All);
		}
	}
	
	[RPC]
	public void ClearWaypointsRPC() {
		foreach (Waypoint wp in Waypoints) {
			if (wp.waypointObject != null) {
				Destroy(wp.waypointObject.gameObject);
			}
		}
		Waypoints.Clear();
	}

	

	[System.Serializable]
	public class Waypoint {
		public Vector3 Position;
		public bool KeepDirection;
		public Vector3 Direction;
		public WaypointObject waypointObject;
	}

}
