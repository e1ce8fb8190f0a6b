/*
 * Runs a ship's command module. Awake caches the sibling managers. Each frame, Update resets the
 * per-frame mining and attacker tracking, and on the server it activates enemy spawning in the 3x3
 * block of quad sectors around the ship. It also runs the timed capture of another command module,
 * with its on-screen bar and radius circle. Docking, naming, capture and activation change through
 * RPCs so every peer applies them. Save packs state into a ten-slot object array and Load unpacks
 * it. AfterShipsLoaded and then AfterDockingHubsLoaded must run after Load to rebuild the hub,
 * trade and quest components and to resolve the saved hub ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CommandModule : MonoBehaviour 
{
	public bool Active;
	public string Name;
	[HideInInspector]
	public EngineController engineController;
	[HideInInspector]
	public PowerManager powerManager;
	[HideInInspector]
	public FuelManager fuelManager;
	[HideInInspector]
	public WeaponManager weaponManager;
	[HideInInspector]
	public CargoManager cargoManager;
	[HideInInspector]
	public ResourceManager resourceManager;
	[HideInInspector]
	public CrewModule crewModule;
	public CoreAI coreAI;

	public ModuleCore moduleCore;

	public bool MakeInvulnerableOnStart;

	public float MiningTime;
	/// <summary>
	/// Lets MiningTime grow by at most one Time.deltaTime per frame however many callers report
	/// mining; Update clears it.
	/// </summary>
	bool MiningTimeIncreasedThisFrame;

	public void IncreaseMiningTime () 
	{
		if (!MiningTimeIncreasedThisFrame) 
		{
			MiningTimeIncreasedThisFrame = true;
			MiningTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Holds only the ships that reported an attack since this module's last Update, because Update
	/// clears the list every frame.
	/// </summary>
	public List <CommandModule> TargetOfShips;

	[Header ("Capture stations")]
	public float CaptureTimer;
	public CommandModule CapturingCommandModule;
	public Transform CaptureRadiusCircle;
	public CapturingStationGUI capturingStationGUI;
	Vector2 PrevUserInSectorPos = new Vector2 (float.NaN, float.NaN); // no sector yet, so the first one is activated

	public int DockingToPortID = -1;
	[Header ("Docking")]
	public DockingHubAI DockingToHub;
	/// <summary>
	/// Set back to ComDockingState.Undocked only by StopDocking. BeginDockingTo and
	/// SetPositionInQueue set it to 0, and SetStatusToDocking sets it to 1.
	/// </summary>
	public int DockingState = ComDockingState.Undocked; 
	/// <summary>
	/// Holds -1 whenever the ship is not waiting in a hub queue: BeginDockingTo, SetStatusToDocking
	/// and StopDocking all reset it.
	/// </summary>
	public int PositionInQueue = -1;
	public object DockingHubAIData;
	/// <summary>
	/// Filled by Load from slot 4; AfterDockingHubsLoaded treats 0 as no hub.
	/// </summary>
	public int DockedToHubID;

	/// <summary>
	/// Set on application quit so OnDestroy skips list removal and loss notifications during
	/// shutdown.
	/// </summary>
	bool Quitting;

	void Awake ()
	{
		moduleCore = GetComponentInParent<ModuleCore>();
		// The resource manager is always added fresh here, unlike the other managers, which must
		// already sit on this object.
		resourceManager = gameObject.AddComponent<ResourceManager>();
		crewModule = GetComponent<CrewModule>();
		powerManager = GetComponent<PowerManager>();
		fuelManager = GetComponent<FuelManager>();
		weaponManager = GetComponent<WeaponManager>();
		cargoManager = GetComponent<CargoManager>();
		engineController = GetComponent<EngineController>();
		coreAI = GetComponent<CoreAI>();
		
		// Created in Awake so ReportAboutAttack works even before this module's first Update.
		TargetOfShips = new List<CommandModule>();
	}

	void Start ()
	{
		if (MakeInvulnerableOnStart) 
		{
			// Marks every module of the ship this module belongs to, not only this one.
			foreach (var module in moduleCore.PartOf.ConsistOfModules) 
			{
				module.hitPoints.Invulnerable = true;
			}
		}
		
		if (moduleCore.isMine)
		{
			ShipSwitcher.Global.AddShipInTheList (this);
		}
	}

	void Update ()
	{
		MiningTimeIncreasedThisFrame = false;
		TargetOfShips.Clear();

		// Sector activation runs only on the server, only for factions 1000 and above, and only
		// when orbital mechanics are off.
		if (Network.isServer && moduleCore.Faction >= 1000 && !GameManager.Global.OrbitalMechanics) 
		{
			Vector2 quadSector = StarSystem.Global.GetQuadSectorByPos (transform.position);
			// NaN never compares equal, so the first frame always counts as entering a new quad
			// sector.
			if (PrevUserInSectorPos != quadSector) 
			{
				PrevUserInSectorPos = quadSector;
				Debug.Log ("Command module just arrived in new sector and going to activate it", gameObject);
				// Activates the current quad sector and its eight neighbours. At an edge, for
				// example (0,5), requests such as (-1,4) are dropped by the bounds check in
				// ActivateQuadSectorRequest.
				int X = Mathf.RoundToInt (quadSector.x);
				int Y = Mathf.RoundToInt (quadSector.y);
				EnemySpawner.Global.ActivateQuadSector (X, Y);

				EnemySpawner.Global.ActivateQuadSector (X + 1, Y + 1);
				EnemySpawner.Global.ActivateQuadSector (X - 1, Y - 1);
				EnemySpawner.Global.ActivateQuadSector (X + 1, Y - 1);
				EnemySpawner.Global.ActivateQuadSector (X - 1, Y + 1);
				EnemySpawner.Global.ActivateQuadSector (X + 1, Y);
				EnemySpawner.Global.ActivateQuadSector (X - 1, Y);
				EnemySpawner.Global.ActivateQuadSector (X, Y - 1);
				EnemySpawner.Global.ActivateQuadSector (X, Y + 1);
			}
		}

		// Capture progress and its GUI live only on the owning peer.
		if (moduleCore.isMine && CapturingCommandModule != null) 
		{
			if (capturingStationGUI == null) 
			{
				capturingStationGUI = Instantiate (GameGUI.Global.CapturingStationGUIPrefab);
				capturingStationGUI.transform.SetParent (GameGUI.Global.CanvasRoot, false);
			}
			capturingStationGUI.transform.position = GameUtility.WorldToScreenPoint (CapturingCommandModule.transform.position);
			// The bar fills over 20 seconds: after 5 s the scale is 5/20 = 0.25.
			capturingStationGUI.Bar.localScale = new Vector3 (CaptureTimer / 20f, 1, 1);

			if (CaptureRadiusCircle == null) 
			{
				CaptureRadiusCircle = Instantiate (GameGUI.Global.CaptureRadiusCirclePrefab);
			}
			CaptureRadiusCircle.position = CapturingCommandModule.transform.position;

			CaptureTimer += Time.deltaTime;
			// At 20 s the capture RPC goes to every peer; that RPC clears CapturingCommandModule,
			// so the else branch then resets the timer and removes the GUI.
			if (CaptureTimer >= 20f) 
			{
				GetComponent<NetworkView> ().RPC ("CaptureSectorRequest", RPCMode.All);
				NotificationManager.Global.MakeNotification ("Station captured", string.Empty, 20f, null);
			}

			if (CapturingCommandModule != null) 
			{
				float dist = Vector3.Distance (transform.position, CapturingCommandModule.transform.position);
				// Moving more than 20 units from the target cancels the capture.
				if (dist > 20f) 
				{
					CapturingCommandModule = null;
				}	
			}
		} 
		else 
		{
			// With no active capture the timer restarts from zero and both the circle and the GUI
			// are destroyed.
			CaptureTimer = 0f;

			if (CaptureRadiusCircle != null) 
			{
				Destroy (CaptureRadiusCircle.gameObject);
				CaptureRadiusCircle = null;
			}

			if (capturingStationGUI != null)
			{
				Destroy (capturingStationGUI.gameObject);
				capturingStationGUI = null;
			}
		}
	}

	[RPC]
	public void CaptureSectorRequest () 
	{
		// The sector is found from the target's position, and both that sector and the target's
		// whole root hierarchy are set to faction 2.
		int sector = StarSystem.Global.GetSector (CapturingCommandModule.transform.position);

		StarSystem.Global.SetFactionOfSector (sector, 2);
		GameUtility.SetFaction (CapturingCommandModule.transform.root, 2);

		CapturingCommandModule = null;
	}

	[RPC]
	public void BeginDockingTo (int DockingHubID, int PortIndex)
	{
		DockingHubAI hub = NetworkUtility.FindObjectWithID (DockingHubID).GetComponent <DockingHubAI>();
		// Releases any previous hub's port task before the new hub and port overwrite the fields.
		StopDocking();

		DockingToHub = hub;
		DockingToPortID = PortIndex;

		// The state stays 0 with no queue slot until SetPositionInQueue or SetStatusToDocking
		// arrives.
		DockingState = 0;
		PositionInQueue = -1;
	}

	[RPC]
	public void SetPositionInQueue (int NewPosition)
	{
		PositionInQueue = NewPosition;
		DockingState = 0;
	}

	[RPC]
	public void SetStatusToDocking ()
	{
		DockingState = 1;
		PositionInQueue = -1;
	}

	[RPC]
	public void StopDocking ()
	{
		if (DockingToHub != null)
		{
			// DockingTasks is indexed by port, so DockingToPortID must be a valid port whenever
			// DockingToHub is set.
			DockingToHub.DockingTasks [DockingToPortID].Clear();

			DockingToHub = null;

			DockingToPortID = -1;
			PositionInQueue = -1;
			DockingState = ComDockingState.Undocked;
		}
	}

	public void ReportAboutAttack (CommandModule FromShip)
	{
		TargetOfShips.Add(FromShip);
	}

	public void SetShipName (string NewName)
	{
		// Sent to all peers so every copy of the ship gets the same name.
		GetComponent<NetworkView>().RPC ("SetShipNameRPC", RPCMode.All, NewName);
	}
	
	[RPC]
	public void SetShipNameRPC (string NewName)
	{
		Debug.Log ("New name set for command module: " + Name + " -> " + NewName, gameObject);
		Name = NewName;
	}

	public void BeginCapture (CommandModule OtherCommandModule)
	{
		// The target travels as its ObjectID and each peer resolves it back through
		// NetworkUtility.FindObjectWithID.
		int ID = OtherCommandModule.GetComponent<ObjectID>().ID;
		GetComponent<NetworkView>().RPC ("BeginCaptureRPC", RPCMode.All, ID);
	}

	[RPC]
	public void BeginCaptureRPC (int OtherCommandModuleID)
	{
		CommandModule OtherCommandModule = NetworkUtility.FindObjectWithID (OtherCommandModuleID).GetComponent<CommandModule>();
		float dist = Vector3.Distance (transform.position, OtherCommandModule.transform.position);
		// Every peer repeats the 20-unit range check, but only the owner sees the notification.
		if (dist > 20f) 
		{
			if (moduleCore.isMine) 
			{
				NotificationManager.Global.MakeNotification ("Target is too far", string.Empty, 20f, null);
			}
			return;
		}
		CapturingCommandModule = OtherCommandModule;
	}

	public void TakeControl ()
	{
		Debug.Log ("Take Control", gameObject);
		// Activation is broadcast, while the ship switch happens only on this peer.
		GetComponent<NetworkView>().RPC ("Activate", RPCMode.All);
		ShipSwitcher.Global.SwitchTo (this);
	}

	void OnApplicationQuit()
	{
		Quitting = true;
	}

	void OnDestroy ()
	{
		if (Quitting)
			return;

		if (moduleCore.isMine) 
		{
			ShipSwitcher.Global.RemoveShipFromTheList (this);
			// Notifies only when the module dies in the same frame it last took damage, so other
			// removals stay silent.
			if (moduleCore.hitPoints.LastFrameWhenDamaged == Time.frameCount) 
			{
				NotificationManager.Global.color = GameGUI.Global.ColorRed;
				NotificationManager.Global.MakeNotification 
				(LocalizationCore.GetTextByID (660), LocalizationCore.GetTextByID (661) + ": " + Name, 10000f, null);
			}
		}
	}

	[RPC]
	public void Activate ()
	{
		// Deactivates every command module on the ship and clears its engines, so that only this
		// module ends up active and driving the engines.
		CommandModule[] comModules = transform.root.GetComponentsInChildren <CommandModule>();
		foreach (CommandModule comModule in comModules) 
		{
			comModule.Active = false;
			comModule.engineController.ClearEngines();
		}

		Active = true;
		engineController.gameObject.SetActive (true);
		engineController.UpdateParts();
	}

	/// <summary>
	/// Connectors with DesiredElement 18 that are not on a storage attach to an end of the
	/// power-storage chain: LineDirectionFactor 1 uses the first storage and -1 the last. The chain
	/// is built lazily when missing. Any other connector whose DesiredElement is not -1 attaches to
	/// the nearest storage whose ContentID matches.
	/// </summary>
	public void AutoConnect ()
	{
		Storage[] ss = transform.root.GetComponentsInChildren <Storage> ();
		Connector[] cns = transform.root.GetComponentsInChildren <Connector> ();

		bool debug = false;

		foreach (Connector cn in cns) 
		{
			if (cn.DesiredElement == 18 && cn.GetComponent <Storage>() == null)
			{
				if (cn.LineDirectionFactor == 1f)
				{
					if (FirstPowerStorageInChain != null)
					{
						cn.ConnectToRPC (FirstPowerStorageInChain.gameObject);
					}
					else 
					{
						// If CreatePowerChain finds no suitable storage, both ends stay null and
						// the connector is left unconnected.
						CreatePowerChain();
						if (FirstPowerStorageInChain != null)
						{
							cn.ConnectToRPC (FirstPowerStorageInChain.gameObject);
						}
					}
				}
				if (cn.LineDirectionFactor == -1f)
				{
					if (LastPowerStorageInChain != null)
					{
						cn.ConnectToRPC (LastPowerStorageInChain.gameObject);
					}
					else 
					{
						CreatePowerChain();
						if (LastPowerStorageInChain != null)
						{
							cn.ConnectToRPC (LastPowerStorageInChain.gameObject);
						}
					}
				}
			}
			else
			{
				if (debug)
					Debug.Log ("Try to auto connect connector on: " + cn.gameObject.name, cn.gameObject);

				if (cn.DesiredElement != -1 && cn.DesiredElement != 18) 
				{
					List <Transform> Suitable = new List<Transform>();
					foreach (Storage s in ss) 
					{
						if (s.ContentID == cn.DesiredElement)
							Suitable.Add (s.transform);
					}

					if (debug)
						Debug.Log ("Suitable storages for this connector: " + Suitable.Count);

					if (Suitable.Count != 0) 
					{
						// Safe to index because Suitable is non-empty here.
						int Closest = GetClosest (cn.transform.position, Suitable);
						cn.ConnectToRPC (Suitable[Closest].gameObject);

						if (debug)
							Debug.Log ("Connect connector to: " + Suitable[Closest].gameObject.name, Suitable[Closest].gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Written only by CreatePowerChain; both are null when the ship has no power storage that has
	/// a connector.
	/// </summary>
	public Storage FirstPowerStorageInChain;
	public Storage LastPowerStorageInChain;

	// Links the ship's power storages one after another through their connectors
	public void CreatePowerChain ()
	{
		List <Storage> Chain = new List<Storage>();
		foreach (Storage s in transform.root.GetComponentsInChildren <Storage> ())
		{
			if (s.ForContentType == ContentTypes.Power && s.connector != null)
				Chain.Add (s);
		}
		// Follows GetComponentsInChildren order, so three storages A, B, C link A→B and B→C, with
		// A first and C last.
		for (int i = 0; i < Chain.Count - 1; i++)
			Chain[i].connector.ConnectToRPC (Chain[i + 1].gameObject);
		FirstPowerStorageInChain = Chain.Count > 0 ? Chain[0] : null;
		LastPowerStorageInChain = Chain.Count > 0 ? Chain[Chain.Count - 1] : null;
	}

	public int GetClosest (Vector3 ToPoint, List <Transform> Objects) 
	{
		// Objects 99999 or more units away are never chosen, and an empty list returns -1.
		float MinimalDistance = 99999f;
		int MinimalDistanceIndex = -1;

		for (int i = 0; i < Objects.Count; i++) 
		{
			float Dist = Vector3.Distance (ToPoint, Objects[i].position);
			if ( Dist < MinimalDistance) 
			{
				MinimalDistance = Dist;
				MinimalDistanceIndex = i;
			}
		}

		return MinimalDistanceIndex;
	}

	public object[] Save () 
	{
		// The slots are 0 Active, 1 Name, 3 hub AI data, 4 hub ObjectID, 5 port, 6 state, 7 queue,
		// 8 AI data and 9 quest data; slot 2 is left null. Optional slots are null when the
		// component is absent.
		object[] CMData = new object[10];
		CMData[0] = Active;
		CMData[1] = Name;

		DockingHubAI hubAI = GetComponent <DockingHubAI>();
		if (hubAI != null)
			CMData[3] = hubAI.Save();

		if (DockingToHub != null) 
			CMData[4] = DockingToHub.GetComponent <ObjectID>().ID;

		CMData [5] = DockingToPortID;
		CMData [6] = DockingState;
		CMData [7] = PositionInQueue;

		// Searches children too, unlike the quest lookup below.
		CoreAI coreAI = GetComponentInChildren <CoreAI>();
		if (coreAI != null)
			CMData[8] = coreAI.Save();

		QuestsHolder quests = GetComponent <QuestsHolder>();
		if (quests != null)
			CMData[9] = quests.Save();

		return CMData;
	}

	public void Load (object[] Data)
	{
		Active = (bool) Data[0];
		Name = (string) Data[1];
		// Kept until AfterShipsLoaded, which creates the DockingHubAI that consumes it.
		DockingHubAIData = Data [3];

		if (Data [4] != null) 
			DockedToHubID = (int) Data [4];

		DockingToPortID = (int) Data [5];
		DockingState = (int) Data [6];
		PositionInQueue = (int) Data [7];

		// The length checks let shorter arrays load without the AI and quest slots.
		if (Data.Length >= 9 && Data [8] != null)
		{
			CoreAI coreAI = GetComponentInChildren <CoreAI>();
			if (coreAI == null)
				 coreAI = GetComponentInChildren <EngineController>().gameObject.AddComponent<CoreAI>();

			coreAI.Load (Data[8]);
		}

		if (Data.Length > 9 && Data [9] != null) 
		{
			// The quest holder is added now, but its data is applied only in AfterShipsLoaded.
			QuestsHolder quests = gameObject.AddComponent <QuestsHolder>();
			quests.DataToLoad = (object[]) Data[9];
		}
	}

	public void AfterShipsLoaded ()
	{
		if (DockingHubAIData != null)
		{
			// Saved hub data rebuilds the hub together with a TradeManager filled from the
			// storages and an NpcCore.
			DockingHubAI DockingHub = gameObject.AddComponent <DockingHubAI>();
			DockingHub.Load (DockingHubAIData);

			gameObject.AddComponent <TradeManager>().GetDataFromStorages();
			gameObject.AddComponent <NpcCore>();
		}

		if (GetComponent <TradeManager>() != null)
		{
			GetComponent <TradeManager>().RecalculatePricesRPC();
		}

		QuestsHolder quests = GetComponent <QuestsHolder>();
		if (quests != null)
			quests.Load (quests.DataToLoad);
	}

	public void AfterDockingHubsLoaded ()
	{
		// Resolving the ID needs the hub objects to exist already, so this runs after
		// AfterShipsLoaded.
		if (DockedToHubID != 0)
			DockingToHub = NetworkUtility.FindObjectWithID (DockedToHubID).GetComponent <DockingHubAI>();
	}
}
