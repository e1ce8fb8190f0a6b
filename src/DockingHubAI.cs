using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out docking ports to ships that ask. Each port has one task with Status 0 (free), 1
/// (reserved) or 2 (ship docking).
/// </summary>
public class DockingHubAI : MonoBehaviour, ISaveLoad {

	public static float MaxTimeForDocking = 120.0f; //seconds
	//when bot has assigned ship for docking, and the ship did not show up for this max time then ship will leave (and come back)

	[System.Serializable] 
	public class DockingTask
	{
		public int dockingPortID;
		/// <summary>
		/// Not serialized. Load finds the port again from dockingPortID.
		/// </summary>
		[System.NonSerialized]
		public DockingPort dockingPort;

		public int Status; //0=clear; 1 = reserved for a ship, not on it's way yet; 2 = ship is docking
		public double RequestTime; //when request is accepted, time is set for dockingRequest on this task
		public double DockingTime; //when ship did dock, time is set on docking task
		public int ReservedForObjectID;
		[System.NonSerialized]
		public CommandModule ReservedForComModule;

		public void Clear()
		{
			dockingPort.AutoConnect = false;
			Status = 0;
			RequestTime = 0.0f;
			DockingTime = 0.0f;
			ReservedForObjectID = 0;
			ReservedForComModule = null;
		}

		public float GetTimeForDocking()
		{
			// Seconds left before the reservation expires; negative once late. Example: request at
			// 100, now 150, gives 120 - 50 = 70.
			return MaxTimeForDocking - (float)(GameManager.Global.GameTime - RequestTime);
		}

		public void Load()
		{
			if (ReservedForObjectID != 0) {
				// An ID of 0 means no ship, so the module is looked up only when an ID is set.
				ReservedForComModule = NetworkUtility.FindObjectWithID(ReservedForObjectID).GetComponent<CommandModule>();
			}

			ObjectID dockingPortObj = NetworkUtility.FindObjectWithID(dockingPortID);
			dockingPort = dockingPortObj.GetComponent<DockingPort>();
			if (dockingPort == null) {
				Debug.LogError("Docking port of station is null even after loading! " + dockingPortID);
			}
		}
	}

	public List<CommandModule> QueueForDocking; //store com modules that want to make request for docking (no task free based)
	//when now task is free, the first one in the queue get's served!
	public List<DockingTask> DockingTasks;
	/// <summary>
	/// Set by Load so Start keeps the restored tasks instead of rebuilding them from the child
	/// ports.
	/// </summary>
	public bool DontGetOnStart = false;

	void Start () {
		if (!DontGetOnStart) {
			GetDockingTasks ();
		} 

		// The queue is not saved, so it always starts empty, even after Load.
		QueueForDocking = new List<CommandModule> ();
	}

	public void GetDockingTasks()
	{
		DockingPort[] dockingPorts = transform.root.GetComponentsInChildren<DockingPort> ();
		DockingTasks = new List<DockingTask> (dockingPorts.Length);
		foreach (DockingPort port in dockingPorts) {
			DockingTask task = new DockingTask ();
			task.dockingPort = port;
			task.dockingPortID = port.GetComponent<ObjectID> ().ID;

			DockingTasks.Add (task);
		}
	}

	void Update () {
		
		if (Network.isServer && DockingTasks != null && DockingTasks.Count > 0) { //only update if ai is server
			//remove null references from queue
			if (QueueForDocking != null) {
				for (int i = 0; i < QueueForDocking.Count; i++) {
					if (QueueForDocking [i] == null) {
						// Step back so the element that shifts into slot i is checked too.
						QueueForDocking.RemoveAt (i);
						i--;
					}
				}
			}


			foreach (DockingTask curTask in DockingTasks) {
				//if task is free, grab a ship from the queue if possible
				if (curTask != null && curTask.Status == 0 && QueueForDocking != null && QueueForDocking.Count > 0) {
					if (QueueForDocking [0] != null) {
						// This task is free, so the request takes a port and does not queue the
						// ship again.
						RequestForDocking (QueueForDocking [0]);
					} 
					QueueForDocking.RemoveAt (0);

					// Tell each ship left in the queue its new place, counted from 1 as when it joined.
					for (int i = 0; i < QueueForDocking.Count; i++) {
						if (QueueForDocking [i] != null) {
							NetworkView networkView = QueueForDocking [i].GetComponent<NetworkView> ();
							if (networkView != null) {
								networkView.RPC ("SetPositionInQueue", RPCMode.All, i + 1);
							}
						}
					}
				}

				if (curTask != null && curTask.Status == 1) {
					if (curTask.dockingPort != null && curTask.dockingPort.ConnectedTo != null) { //when a ship connected to the docking port
						curTask.Status = 2;
						curTask.DockingTime = GameManager.Global.GameTime;
						curTask.dockingPort.ConnectedTo.GetComponent<NetworkView> ().RPC ("SetAutoDocking", RPCMode.All, true); //set autodocking on, so that ship auto connects with assigned port
						if (curTask.ReservedForComModule != null) {
							curTask.ReservedForComModule.GetComponent<NetworkView> ().RPC ("SetStatusToDocking", RPCMode.All);
						}
					}

					// Checked every frame while reserved. Clearing frees the port for the queue on
					// a later frame.
					if (GameManager.Global.GameTime - curTask.RequestTime > MaxTimeForDocking) { //ship did not show up for a long time, let them to try again
						if (curTask.ReservedForComModule != null) {
							curTask.ReservedForComModule.GetComponent<NetworkView> ().RPC ("StopDocking", RPCMode.All);
						}
						curTask.Clear ();
					}
				}

				if (curTask != null && curTask.Status == 2 && curTask.dockingPort != null) { 
					//if there is a failure with the dockingPort, then stop docking, stations autoconnect back to off
					if (curTask.dockingPort.ConnectedTo == null) { //if un docked, or not connected automatically
						curTask.dockingPort.AutoConnect = false;
						if (curTask.ReservedForComModule != null) {
							curTask.ReservedForComModule.GetComponent<NetworkView> ().RPC ("StopDocking", RPCMode.All);
						}
						curTask.Clear ();
					} else if (curTask.dockingPort.ConnectedTo.AutoConnect == false) { //if auto is off (but still connected), go back
						curTask.dockingPort.AutoConnect = false;
						if (curTask.ReservedForComModule != null) {
							curTask.ReservedForComModule.GetComponent<NetworkView> ().RPC ("StopDocking", RPCMode.All);
						}
						curTask.Clear ();
					}
				}
			}
		}
	}

	public void RequestForDockingSendRPC(CommandModule FromCommandModule) {
		int FromID = FromCommandModule.GetComponent<ObjectID> ().ID;
		GetComponent<NetworkView> ().RPC ("RequestForDocking", RPCMode.All, FromID);
	}

	[RPC]
	public void RequestForDocking(int ComModuleID) {
		// An unknown ID or an object without a CommandModule is ignored.
		ObjectID fromObject = NetworkUtility.FindObjectWithID(ComModuleID);
		if (fromObject == null) {
			return;
		}
		CommandModule FromCommandModule = fromObject.GetComponent<CommandModule>();
		if (FromCommandModule == null) {
			return;
		}
		RequestForDocking (FromCommandModule);
	}

	//Serverside
	public void RequestForDocking(CommandModule ComModule) {
		Debug.Log ("Station received request for docking", gameObject);
		Debug.Log ("Docking from", ComModule.gameObject);
		//find a open docking task and set ship to auto connect to this port
		for (int i = 0; i < DockingTasks.Count; i++) {
			if (DockingTasks [i].Status == 0) {//find free dockingTask
				DockingTasks [i].Status = 1; //ready to dock, for the assigned ship
				DockingTasks [i].ReservedForObjectID = ComModule.GetComponent<ObjectID> ().ID;
				DockingTasks [i].ReservedForComModule = ComModule;
				DockingTasks [i].RequestTime = GameManager.Global.GameTime;

				// Every peer that gets the RPC records the reservation. Only the server sends the
				// follow-up RPCs.
				if(Network.isServer) {
					DockingTasks [i].dockingPort.GetComponent<NetworkView> ().RPC ("SetAutoDocking", RPCMode.All, true); //reserve this port for this ship

					int StationModuleID = GetComponent<ObjectID> ().ID;
					ComModule.GetComponent<NetworkView> ().RPC ("BeginDockingTo", RPCMode.All, StationModuleID, i);
				}

				return; //no need to search further.
			}
		}
		// Only the server keeps the queue and serves it in Update; a client's copy of the tasks goes stale.
		if (Network.isServer) {
			QueueForDocking.Add (ComModule);
			// Position sent is the queue length after adding.
			ComModule.GetComponent<NetworkView> ().RPC ("SetPositionInQueue", RPCMode.All, QueueForDocking.Count);
		}

	}

	public object Save() {
		object[] data = new object[2];

		// Only the tasks are saved, in slot 1. Slot 0 stays null.
		data [1] = DockingTasks;

		return data;
	}
	public void Load(object Data) {
		object[] data = (object[])Data;
			
		DockingTasks = (List<DockingTask>)data [1];
		DontGetOnStart = true;

		foreach (DockingTask task in DockingTasks) {
			task.Load ();
		}
	}
		
}
