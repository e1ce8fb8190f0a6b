/*
 * Caches the module lists, mass and power network of one physical ship piece built from ModuleCore
 * children. UpdateParts rebuilds the caches, the shared connected-part arrays, the mass and the
 * power network. It runs on a broadcast at start, on a flag read in LateUpdate, or when a
 * connected piece has been destroyed. Each frame, Update refreshes the icon and the storages, and
 * the piece acting as main power hub balances generators, batteries and consumers. Deferred mass
 * recalculation is throttled in LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipCore: MonoBehaviour
{
    public bool AttachAllOnStart;

	public string Name;
	public float Mass;
	/// <summary>
	/// Set by InvokeRecalculateMass and consumed in LateUpdate once the RecalculateMassIn countdown
	/// has run out.
	/// </summary>
	bool RecalculateMassNextFrame;
	public bool UpdatePartsNextFrame;
	/// <summary>
	/// Seconds left before another deferred mass recalculation is allowed; it is reset to 1 after
	/// each one.
	/// </summary>
	float RecalculateMassIn;
    /// <summary>
    /// UpdateConnectedParts assigns one array instance to every piece in the tree; the second field
    /// holds the result computed without docked parts.
    /// </summary>
    public ShipCore[] ConnectedParts;
    public ShipCore[] ConnectedPartsWithoutDockedParts;

	[HideInInspector]
	public int WasSavedAtFrame;

	[Header("Visibility")]
	public bool isVisible;
	public VisibleOnRadar visibleOnRadar;

	[Header ("Ship parts")]
	public ModuleCore[] ConsistOfModules;
	public CrewMember[] CrewOnBoard;
	public SolarPanel[] SolarPanels;
	public CommandModule[] CommandModules;
	public TurretController[] TurretControllers;
	public EngineeringBay[] EngineeringBays;
	public Storage[] Storages;
	public ShieldGenerator[] Shields;
	public Engine[] Engines;
	public List<RocketLauncher> RocketLaunchers;

	[Header("New power system")]
	public bool MainPowerHub;
	public List<Storage> PowerStorages;
	public List<PowerSource> PowerSources;
	public List<PowerConsumer> PowerConsumers;
	public float SuppliedByBatteries;
	public float TotalProductionByGenerators;
	public float TotalPowerConsumption;
	public float PowerBalance;
	public float CurrentPowerCapacity;
	public float MaximumPowerCapacity;

	[Header ("Debug")]
	public Vector3 InertiaTensor;
	public Quaternion InertiaTensorRotation;
	public Vector3 LocalCenterOfMass;
	public Vector3 GlobalCenterOfMass;
	public bool ForceUpdateParts;

	[Header ("GUI")]
	public bool ShowIcon;
	public ShipIcon shipIcon;
	public bool ShowStorages;
	public bool ShowCrew;
	public bool ShowConnectors;
	public bool ShowJoints;


	// Use this for initialization
	void Start ()
    {
        if (AttachAllOnStart)
        {
            ShipSaver.Global.AttachAllJoints(gameObject);
        }

		ModuleCore[] ModulesOfShip = GetComponentsInChildren<ModuleCore> ();
		foreach (ModuleCore M in ModulesOfShip) {
			M.PartOf = this;
            if (AttachAllOnStart)
            {
                // Ships attached at start count as fully built.
                M.CurBuildPoints = M.MaxBuildPoints;
                M.BuildProgress = 1;
            }
		}
		// BroadcastMessage calls UpdateParts on every component of this object and its children,
		// so any ShipCore below this one also rebuilds.
		BroadcastMessage ("UpdateParts");

		// Relies on UpdateParts having filled ConsistOfModules with at least one module; the first
		// module decides ownership for the whole piece.
		if (!ConsistOfModules [0].isMine) {
			GameUtility.InitialSetMeshRenderers (this.transform);
		}
	}

	void Update ()
	{
		// ShowIcon is cleared at the end of each frame, so it must be set again every frame for
		// the icon to stay. Here it is set for owned pieces that have a command module and aren't
		// the active ship.
		if (ConsistOfModules [0].isMine) {
			if (ShipSwitcher.Global.ActiveShipCore != this) {
				if (CommandModules.Length > 0) {
					ShowIcon = true;
				}
			}	
		}
		if (ShowIcon) {
			if (shipIcon == null) {
				shipIcon = GameObject.Instantiate (GameGUI.Global.ShipIconPrefab);
				shipIcon.transform.SetParent (GameGUI.Global.ShipIconsRoot, false);
				shipIcon.ConnectedShipCore = this;
			}
		}else if (shipIcon != null) {
			Destroy (shipIcon.gameObject);
			shipIcon = null;
		}
		ShowIcon = false;

		// One-shot rebuild switch that resets itself.
		if (ForceUpdateParts) {
			ForceUpdateParts = false;
			UpdateParts ();
		}

		foreach (Storage S in Storages) {
			S.ManualUpdate ();
		}

		#region Power system
		// The totals restart at zero each frame and stay at zero on a piece that isn't the main
		// hub.
		CurrentPowerCapacity = 0;
		SuppliedByBatteries = 0;
		TotalPowerConsumption = 0;
		TotalProductionByGenerators = 0;
		if (MainPowerHub) {
			for (int i = 0; i < PowerStorages.Count; i++) {
				CurrentPowerCapacity += PowerStorages [i].ContentVolume;
			}
			for (int i = 0; i < PowerSources.Count; i++) {
				TotalProductionByGenerators += PowerSources [i].CurrentOutput;
			}
			for (int i = 0; i < PowerConsumers.Count; i++) {
				if (PowerConsumers [i].Active) {
					// Only active consumers count, scaled by their power level; for example,
					// consumption 10 at level 0.5 adds 5.
					TotalPowerConsumption += PowerConsumers [i].Consumption * PowerConsumers [i].PowerLevel;
				}
			}
			PowerBalance = TotalProductionByGenerators - TotalPowerConsumption;
			// With a surplus or an exact balance, every active consumer is fully satisfied, and
			// any spare output charges the batteries.
			if (PowerBalance >= 0) {
				// Все хорошо
				for (int i = 0; i < PowerConsumers.Count; i++) {
					if (PowerConsumers [i].Active) {
						PowerConsumers [i].SetSatisfaction (1);
					}
				}
				if (PowerBalance > 0) {
					if (PowerStorages.Count > 0) {


						float AskForPower = 0;
						for (int i = 0; i < PowerStorages.Count; i++) {
							AskForPower += PowerStorages [i].HowMuchPowerMayAccept ();
						}
						// Spare output is shared in proportion to what each storage may accept,
						// capped at the full rate. For example, a balance of 6 against a total
						// request of 12 gives 0.5, so a storage accepting 4 gains 2 per second.
						float ChargingRate = PowerBalance / AskForPower;
						if (ChargingRate > 1) {
							ChargingRate = 1;
						}

						for (int i = 0; i < PowerStorages.Count; i++) {
							// Scaling by Time.deltaTime makes the charge rate per second
							// regardless of frame time.
							PowerStorages [i].Modify (18, PowerStorages [i].HowMuchPowerMayAccept () * ChargingRate * Time.deltaTime, true);
						}
					}
				}
			} else {
				// Дефицит энергии
				if (PowerStorages.Count > 0) {
					float MaximumReleaseRate = 0;
					for (int i = 0; i < PowerStorages.Count; i++) {
						MaximumReleaseRate += PowerStorages [i].HowMuchPowerMayProvide ();
					}

					// Если мы можем покрыть дефицит полностью
					// то делаем это
					float DischargingRate = 0;
					// Batteries discharge only as hard as needed; for example, a deficit of 4
					// against a release capacity of 10 gives 0.4, so they supply 4. If they can't
					// cover the deficit, they release everything they can.
					if (MaximumReleaseRate >= Mathf.Abs (PowerBalance)) {
						DischargingRate = Mathf.Abs (PowerBalance) / MaximumReleaseRate;
					}else{
						DischargingRate = 1;
					}

					for (int i = 0; i < PowerStorages.Count; i++) {
						SuppliedByBatteries += PowerStorages [i].HowMuchPowerMayProvide ()*DischargingRate;
						PowerStorages [i].Modify (18, -PowerStorages [i].HowMuchPowerMayProvide () * DischargingRate * Time.deltaTime, true);
					}
				}

				// Consumers receive the fraction of demand that generators and batteries meet
				// together; for example, generators 6, batteries 2 and consumption 10 give 0.8.
				// With nothing found or no consumption, it stays 0.
				float Satisfaction = 0;
				float PowerFounded = TotalProductionByGenerators + SuppliedByBatteries;
				if (PowerFounded > 0 && TotalPowerConsumption > 0) {
					Satisfaction = PowerFounded / (TotalPowerConsumption);
				}
				for (int i = 0; i < PowerConsumers.Count; i++) {
					if (PowerConsumers[i].Active) {
						PowerConsumers [i].SetSatisfaction (Satisfaction);
					}
				}
			}
		}
		#endregion
	}

	void LateUpdate ()
	{
		// Requests made while the countdown runs wait until it expires, so the mass is
		// recalculated at most about once per second.
		if (RecalculateMassIn <= 0) {
			if (RecalculateMassNextFrame) {
				RecalculateMassNextFrame = false;
				RecalculateMassIn = 1;
				RecalculateMass ();
			}
		} else {
			RecalculateMassIn -= Time.deltaTime;
		}
		// Rebuilds deferred by InvokeUpdateParts run here, after every Update of the frame.
		if (UpdatePartsNextFrame) {
			UpdatePartsNextFrame = false;
			BroadcastMessage ("UpdateParts");
		}
	}

	void FixedUpdate ()
	{
		// Copies the rigidbody's physics values into the debug fields on each physics step;
		// OnDrawGizmos draws GlobalCenterOfMass.
		Rigidbody TheRB = GetComponent<Rigidbody> ();
		InertiaTensor = TheRB.inertiaTensor;
		InertiaTensorRotation = TheRB.inertiaTensorRotation;
		LocalCenterOfMass = TheRB.centerOfMass;
		GlobalCenterOfMass = TheRB.worldCenterOfMass;

		// A destroyed connected piece reads as null here. That triggers a rebuild, which refreshes
		// ConnectedParts; UpdateParts runs once per null entry.
		foreach(ShipCore SC in ConnectedParts) {
			if (SC == null) {
				UpdateParts ();
			}
		}
	}

	void OnDestroy ()
	{
		if (shipIcon != null) {
			Destroy (shipIcon.gameObject);
		}
	}

	public void SetFactionOfModules (int NewFaction)
	{
		foreach (ModuleCore Module in ConsistOfModules) {
			Module.SetFaction (NewFaction);
		}
	}

	public void SetPosition (Vector3 NewPosition)
	{
		// Connected pieces move together: they are parented to a temporary holder at this ship's
		// position, the holder is moved, and they are unparented. This keeps their offsets, so a
		// part 2 units left of the ship ends 2 units left of NewPosition.
		GameObject Temp = new GameObject ("TempHolder");
		Temp.transform.position = transform.position;
		Debug.Log ("ShipCore.SetPosition () " + ConnectedParts.Length);
		foreach (ShipCore CP in ConnectedParts) {
			CP.transform.parent = Temp.transform;
		}

		Temp.transform.position = NewPosition;

		foreach (ShipCore CP in ConnectedParts) {
			CP.transform.parent = null;
		}
	}

	public void SetPositionOfGroup (Vector3 NewPosition, GameObject[] OfObjects)
	{
		GameObject Temp = new GameObject ("TempHolder");
		// Uses the same holder approach, with the first object's position as the pivot that lands
		// on NewPosition.
		Temp.transform.position = OfObjects [0].transform.position;
		Debug.Log ("ShipCore.SetPosition () " + ConnectedParts.Length);
		foreach (GameObject CP in OfObjects) {
			CP.transform.parent = Temp.transform;
		}

		Temp.transform.position = NewPosition;

		foreach (GameObject CP in OfObjects) {
			CP.transform.parent = null;
		}
	}

	public CommandModule GetMainCommandModule ()
	{
		// Returns the first command module found while walking the undocked tree in array order,
		// or null when no piece has one.
		foreach (ShipCore SC in ConnectedPartsWithoutDockedParts) {
			if (SC.CommandModules.Length > 0) {
				return SC.CommandModules [0];
			}
		}

		return null;
	}

	public CommandModule GetMainCommandModuleOnEntireTree ()
	{
		foreach (ShipCore SC in ConnectedParts) {
			if (SC.CommandModules.Length > 0) {
				return SC.CommandModules [0];
			}
		}

		return null;
	}

	public void SetShowConnectors (bool NewValue)
	{
		ShowConnectors = NewValue;
		SetShowConnectorsOnShip (ShowConnectors, this.transform);

		foreach (ShipCore SC in ConnectedParts) {
			// Other pieces get the change only when their first module is mine or neutral.
			if (SC.ConsistOfModules [0].isMine || SC.ConsistOfModules [0].Faction == ModuleCore.ModuleFaction.Neutral) {
				SetShowConnectorsOnShip (ShowConnectors, SC.transform);
			}
		}
	}

	public void SetShowConnectorsOnShip (bool NewValue, Transform TargetShip)
	{
		Connector[] Cons = TargetShip.GetComponentsInChildren<Connector> ();
		foreach (Connector C in Cons) {
			C.SetShowUI (ShowConnectors);
		}
	}

	public void SetShowCrew (bool NewValue)
	{
		ShowCrew = NewValue;
		CrewModule[] Crewm = GetComponentsInChildren<CrewModule> ();
		foreach (CrewModule CM in Crewm) {
			CM.SetShowUI (ShowCrew);
		}
	}

	public void SetShowStorages (bool NewValue)
	{
		ShowStorages = NewValue;
		SetShowStoragesOnShip (ShowStorages, this.transform);
		foreach (ShipCore SC in ConnectedParts) {
			// Here other pieces are filtered by module count, a null first module and faction 2
			// instead of by ownership.
			if (SC.ConsistOfModules.Length > 0 && SC.ConsistOfModules [0] != null && SC.ConsistOfModules [0].Faction != 2) {
				SetShowStoragesOnShip (ShowStorages, SC.transform);
			}
		}
	}

	public void SetShowStoragesOnShip (bool NewValue, Transform TargetShip)
	{
		// Searches from the root of the target's hierarchy, so every storage under that root is
		// affected.
		Storage[] Stor = TargetShip.root.GetComponentsInChildren<Storage> ();
		foreach (Storage SS in Stor) {
			SS.SetShowResourceNode (ShowStorages);
		}
	}

	public void SetShowJoints (bool NewValue)
	{
		ShowJoints = NewValue;
		SetShowJointsOnShip (ShowJoints, this);
		if (ShipSwitcher.Global.ActiveShipCore == this) {
			GameGUI.Global.UpdateOverlayButtons ();
		}

		foreach (ShipCore SC in ConnectedParts) {
			if (SC.ConsistOfModules [0].isMine || SC.ConsistOfModules [0].Faction == ModuleCore.ModuleFaction.Neutral) {
				SetShowJointsOnShip (ShowJoints, SC);
			}
		}
	}

	/// <summary>
	/// Walks the joints listed on each module rather than searching the hierarchy.
	/// </summary>
	public static void SetShowJointsOnShip (bool NewValue, ShipCore TargetShipCore)
	{
		foreach (ModuleCore MC in TargetShipCore.ConsistOfModules) {
			foreach (ModuleJoint JO in MC.Joints) {
				JO.SetShowRenderer (NewValue);
			}
		}
	}

	public static void SetShowJointsOnTransform (bool NewValue, Transform TargetShip)
	{
		ModuleJoint[] Link = TargetShip.root.GetComponentsInChildren<ModuleJoint> ();
		foreach (ModuleJoint ML in Link) {
			ML.SetShowRenderer (NewValue);
		}
	}

	public void InvokeUpdateParts ()
	{
		// Defers the rebuild to LateUpdate, so several requests in one frame cause a single
		// broadcast.
		UpdatePartsNextFrame = true;
	}

	public void UpdatePowerNet ()
	{
        // A piece is the hub only when it has a command module. The hub gathers the power parts of
        // its whole undocked tree so Update can balance them in one place.
        MainPowerHub = (CommandModules.Length > 0);
        if (MainPowerHub)
        {
            PowerStorages = new List<Storage>();
            foreach (Storage TheStorage in Storages)
            {
                if (TheStorage.ForContentType == ContentTypes.Power)
                {
                    PowerStorages.Add(TheStorage);
                }
            }
            // Own storages were added above, so this ship is skipped here to avoid adding them
            // twice.
            foreach (ShipCore SC in ConnectedPartsWithoutDockedParts)
            {
                if (SC != this)
                {
                    foreach (Storage TheStorage in SC.Storages)
                    {
                        if (TheStorage.ForContentType == ContentTypes.Power)
                        {
                            PowerStorages.Add(TheStorage);
                        }
                    }
                }
            }

            PowerSource[] Plants2 = GetComponentsInChildren<PowerSource>();
            PowerSources = new List<PowerSource>(Plants2);
            foreach (ShipCore SC in ConnectedPartsWithoutDockedParts)
            {
                if (SC != this)
                {
                    PowerSource[] Plants3 = SC.GetComponentsInChildren<PowerSource>();
                    foreach (PowerSource TheSource in Plants3)
                    {
                        PowerSources.Add(TheSource);
                    }
                }
            }

            PowerConsumer[] Consumers = GetComponentsInChildren<PowerConsumer>();
            PowerConsumers = new List<PowerConsumer>(Consumers);
            foreach (ShipCore SC in ConnectedPartsWithoutDockedParts)
            {
                if (SC != this)
                {
                    PowerConsumer[] Consumers2 = SC.GetComponentsInChildren<PowerConsumer>();
                    foreach(PowerConsumer TheConsumer in Consumers2)
                    {
                        PowerConsumers.Add(TheConsumer);
                    }
                }
            }

            MaximumPowerCapacity = 0;
            for (int A = 0; A < PowerStorages.Count; A++)
            {
                MaximumPowerCapacity += PowerStorages[A].MaxVolume;
            }
        }else
        {
            // Non-hub pieces keep empty lists, and Update skips balancing on them.
            PowerStorages = new List<Storage>();
            PowerSources = new List<PowerSource>();
            PowerConsumers = new List<PowerConsumer>();
        }
	}

	public void UpdateParts ()
	{
		ConsistOfModules = GetComponentsInChildren<ModuleCore> ();
		SolarPanels = GetComponentsInChildren<SolarPanel> ();
		CommandModules = GetComponentsInChildren<CommandModule> ();
		TurretControllers = GetComponentsInChildren<TurretController> ();
		EngineeringBays = GetComponentsInChildren<EngineeringBay> ();
		Storages = GetComponentsInChildren<Storage> ();
		Shields = GetComponentsInChildren<ShieldGenerator> ();
		Engines = GetComponentsInChildren<Engine> ();

		float UpdateDelay = 0;
		RocketLaunchers = new List<RocketLauncher> ();
		foreach(ModuleCore M in ConsistOfModules)
		{
			RocketLauncher RLa = M.GetComponent<RocketLauncher> ();
			if (RLa != null && RLa.FixedTorpedoLauncher)
			{
				RocketLaunchers.Add (RLa);
				// Fixed torpedo launchers get staggered fire delays in module order: 0, 0.5, 1.0
				// seconds and so on.
				RLa.FireDelay = UpdateDelay;
				UpdateDelay += 0.5f;
			}
		}
		
		// A piece with no modules left destroys itself; the rest of the rebuild needs at least one
		// module.
		if (ConsistOfModules.Length == 0) {
			Destroy (gameObject);
		} else {
			UpdateCrewOnBoard ();
			RecalculateMass ();
			foreach (ModuleCore Module in ConsistOfModules) {
				Module.PartOf = this;
			}
			foreach (CommandModule CM in CommandModules) {
				CM.BroadcastMessage ("FindStorageWithFood", SendMessageOptions.DontRequireReceiver);
			}
            // The connected arrays are refreshed before the power network is built, because the
            // network walks ConnectedPartsWithoutDockedParts.
            UpdateConnectedParts ();
		
			foreach(ModuleCore Module in ConsistOfModules)
			{
				Module.ManualUpdateParts ();
			}
			// Overlays are forced off on pieces whose first module isn't mine.
			if (!ConsistOfModules [0].isMine) {
				SetShowJoints (false);
				SetShowStorages (false);
				SetShowConnectors (false);
			}
			#region Physics Settings
			// Drag is applied only without orbital mechanics, scaled by the global friction; for
			// example, friction 2 gives drag 0.6 and angular drag 2.
			if (GameManager.Global.OrbitalMechanics == false) {
				Rigidbody TheRB = GetComponent<Rigidbody> ();
				TheRB.drag = 0.3f * GameSettings.Global.Friction;
				TheRB.angularDrag = 1.0f * GameSettings.Global.Friction;
			}
			#endregion

			#region New power system
            // Every undocked piece rebuilds its network too, so each one's hub flag and lists
            // match the current tree.
            UpdatePowerNet();
            foreach (ShipCore SC in ConnectedPartsWithoutDockedParts)
            {
                if (SC != this)
                {
                    SC.UpdatePowerNet();
                }
            }
            // When no piece in the undocked tree is a hub, this piece's consumers are set to zero
            // satisfaction.
            if (!MainPowerHub)
            {
                // Проверяем, есть ли в сети главный хаб
                bool NetworkHasMainPowerHub = false;
                foreach (ShipCore SC in ConnectedPartsWithoutDockedParts)
                {
                    if (SC.MainPowerHub)
                    {
                        NetworkHasMainPowerHub = true;
                        break;
                    }
                }

                // Нет.
                // Отключаем потребителей
                if (!NetworkHasMainPowerHub)
                {
                    PowerConsumer[] Consumers = GetComponentsInChildren<PowerConsumer>();
                    foreach (PowerConsumer TheConsumer in Consumers)
                    {
                        TheConsumer.SetSatisfaction(0);
                    }
                }
            }
            #endregion
		}
	}

	public void UpdatePartsEntireTree ()
	{
        // The shared arrays are refreshed first, so each piece rebuilds against the current tree.
        UpdateConnectedParts ();
		foreach (ShipCore s in ConnectedParts) {
			s.UpdateParts ();
		}
	}

	public void UpdateConnectedParts ()
	{
		// The result with false becomes ConnectedParts and the result with true becomes
		// ConnectedPartsWithoutDockedParts. Each array instance is then assigned to every piece it
		// lists, so they all share it.
		ConnectedParts = GameUtility.GetAllPhysParts (this, false);
		foreach (ShipCore s in ConnectedParts) {
			s.ConnectedParts = ConnectedParts;
		}
		ConnectedPartsWithoutDockedParts = GameUtility.GetAllPhysParts (this, true);
		foreach (ShipCore s in ConnectedPartsWithoutDockedParts) {
			s.ConnectedPartsWithoutDockedParts = ConnectedPartsWithoutDockedParts;
		}
	}

	public void InvokeRecalculateMass ()
	{
		RecalculateMassNextFrame = true;
	}

	public void RecalculateMass ()
	{
		Vector3 CenterOfMass = Vector3.zero;

		Mass = 0;
		foreach (ModuleCore Module in ConsistOfModules) {
			if (Module != null) {
				Mass += Module.Mass;
				// The center is the mass-weighted average of module local positions, with y forced
				// to 0; for example, masses 1 at x=0 and 3 at x=4 give x=3.
				CenterOfMass += Module.Mass * Module.transform.localPosition;
			}
		}
		CenterOfMass = CenterOfMass / Mass;
		CenterOfMass.y = 0;

		float InertiaSum = 0;
		foreach (ModuleCore Module in ConsistOfModules) {
			if (Module != null) {
				float Distance = Vector3.Distance (CenterOfMass, Module.transform.localPosition);
				// Inertia is approximated as the sum of each module's mass times its squared
				// distance from the center.
				InertiaSum += Module.Mass * Mathf.Pow (Distance, 2);
			}
		}

		GetComponent<Rigidbody> ().mass = Mass;
		GetComponent<Rigidbody> ().centerOfMass = CenterOfMass;
		// Infinite x and z inertia allows rotation only about y, with a floor of 15. For example,
		// two modules of mass 2, one unit either side of the center, sum to 4, which is raised to
		// 15.
		if (InertiaSum > 15) {
			GetComponent<Rigidbody> ().inertiaTensor = new Vector3 (Mathf.Infinity, InertiaSum, Mathf.Infinity);
		} else {
			GetComponent<Rigidbody> ().inertiaTensor = new Vector3 (Mathf.Infinity, 15, Mathf.Infinity);
		}

		// The identity rotation keeps the tensor on the local axes, and angular speed is left
		// unlimited.
		GetComponent<Rigidbody> ().inertiaTensorRotation = new Quaternion (0, 0, 0, 1);
		GetComponent<Rigidbody> ().maxAngularVelocity = Mathf.Infinity;
	}

	public void UpdateCrewOnBoard ()
	{
		CrewOnBoard = GetComponentsInChildren<CrewMember> ();
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine (GlobalCenterOfMass, transform.position);
		Gizmos.DrawWireSphere (GlobalCenterOfMass, 0.5f);
	}

    #region Energy api

    public void AddEnergy(float Amount)
    {
       
    }

    #endregion
}
