/*
 * Holds the state of one ship module: ownership, build progress, mass, hit points, joints,
 * connectors and warnings. Awake derives missing masses and flags from the components present and
 * numbers the connectors. UpdateLists renumbers joints and connectors and rebuilds the neighbour
 * list; the RPCs address joints and connectors by those indices, so every peer's numbering must
 * match. Building, deconstructing and loading all pass through SetBuilt, which swaps the build
 * frame and asks the owning ShipCore to update its parts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleCore : MonoBehaviour
{
	public static class ModuleFaction
	{
		/// <summary>
		/// Faction value 0 is named Neutral.
		/// </summary>
		public const int Neutral = 0;
	}

	[Header("Ownership")]
	public int Faction;
	/// <summary>
	/// Reads GameManager.Global, so the game manager must already exist.
	/// </summary>
	public bool isMine { get { return Faction == GameManager.Global.MyFactionID; } }

	[Header("Flags")]
	public bool isDebris;
	public bool isRocket;
	public bool IsAsteroid;
	public bool IsWeapon;
	public bool IsDrone;
	public bool IsStationPart;
	public bool HideInBuildList;
	public bool isBlueprint;
	public bool PreviewMode;
	public bool GoingToBeDeleted;

	[Header("Build menu")]
	public int PrefabID;
	public int ModuleID;
	public int Category;
	public int NameTextID;
	public string Description = string.Empty;
	public string Tip = string.Empty;
	public Texture2D IconTexture;
	public float LevelThreshold;
	public float Price;
	public List<string> InfoName = new List<string>();
	public List<string> InfoValue = new List<string>();

	[Header("Build state")]
	public bool Built = true;
	public float CurBuildPoints;
	public float MaxBuildPoints;
	public Debris.ContentResource[] RequiredResources = new Debris.ContentResource[0];
	public int AutoBuildState;
	public Transform BuildFrame;

	[Header("Structure")]
	public ShipCore PartOf;
	public List<ModuleJoint> Joints = new List<ModuleJoint>();
	public List<ModuleCore> Neighbors = new List<ModuleCore>();
	public float Mass;
	public float DryMass;
	public Bounds bounds;
	public HitPoints hitPoints;
	/// <summary>
	/// Filled and indexed by NumberConnectors. RPCs and saves refer to connectors by these indices.
	/// </summary>
	Connector[] Connectors = new Connector[0];

	[Header("Visibility and warnings")]
	public string WarningText = string.Empty;
	ModuleWarningGUI WarningGUI;
	bool IsVisible = true;

	public float BuildProgress
	{
		// With no build points needed, progress is 1 when built and 0 otherwise. Otherwise it is
		// the ratio, so 30 of 60 points gives 0.5.
		get { return MaxBuildPoints > 0 ? CurBuildPoints / MaxBuildPoints : (Built ? 1 : 0); }
		set
		{
			// Clamped to 0..1 and then scaled. With 60 maximum points, a value of 1.2 stores 60
			// and completes an unbuilt module. The setter can complete a module but never
			// un-builds one.
			CurBuildPoints = Mathf.Clamp01(value) * MaxBuildPoints;
			if (!Built && CurBuildPoints >= MaxBuildPoints) SetBuilt(true);
		}
	}

	void Awake ()
	{
		hitPoints = GetComponent<HitPoints>();
		// Each mass fills in the other when it is left at zero.
		if (DryMass == 0) DryMass = Mass;
		if (Mass == 0) Mass = DryMass;
		if (Built) CurBuildPoints = MaxBuildPoints;
		// Flags are OR'd with what the components show, so a flag set true in the inspector stays
		// true.
		isDebris |= GetComponent<Debris>() != null;
		isRocket |= GetComponent<Rocket>() != null;
		IsAsteroid |= GetComponent<AsteroidMineral>() != null;
		IsWeapon |= GetComponentInChildren<Weapon>() != null;
		IsDrone |= GetComponent<Builder>() != null;
		NumberConnectors();
		RecalcualteBounds();
	}

	void OnDestroy ()
	{
		if (WarningGUI != null) Destroy(WarningGUI.gameObject);
	}

	// Connectors are addressed by Index in RPCs, in hierarchy order, the same on every peer
	void NumberConnectors ()
	{
		List<Connector> Own = new List<Connector>();
		foreach (Connector C in GetComponentsInChildren<Connector>(true))
			if (C.GetComponentInParent<ModuleCore>() == this) Own.Add(C);
		Connectors = Own.ToArray();
		for (int i = 0; i < Connectors.Length; i++) Connectors[i].Index = i;
	}

	public void UpdateLists ()
	{
		hitPoints = GetComponent<HitPoints>();
		Joints = new List<ModuleJoint>();
		foreach (ModuleJoint J in GetComponentsInChildren<ModuleJoint>(true))
			if (J.GetComponentInParent<ModuleCore>() == this)
			{
				// The index follows list order, and moduleCore gives the back-reference that
				// UpdateNeighbors reads through ConnectedTo.
				J.Index = Joints.Count;
				J.moduleCore = this;
				Joints.Add(J);
			}
		NumberConnectors();
		UpdateNeighbors();
	}

	public void SetFaction (int NewFaction)
	{
		Faction = NewFaction;
		if (PartOf != null) PartOf.InvokeUpdateParts();
	}

	#region Build menu
	public void UpdateNameLocalization ()
	{
		// 0 = no localized name, the prefab keeps its own
		if (NameTextID > 0) name = LocalizationCore.GetTextByID(NameTextID);
	}

	public void CalculatePrice ()
	{
		// Modules without a resource list keep whatever Price they already have.
		if (RequiredResources.Length == 0) return;
		float Sum = 0;
		foreach (Debris.ContentResource R in RequiredResources)
			if (R.ID >= 0 && R.ID < ResourcesList.Global.AllResources.Count)
				Sum += R.Amount * ResourcesList.Global.AllResources[R.ID].Price;
		Price = Mathf.Round(Sum);
	}

	// Sell value: the price less the damage
	public float GetPrice ()
	{
		// A price of 100 at 50 of 200 HP sells for 25.
		return Price * hitPoints.CurHP / hitPoints.MaxHP;
	}

	public void UpdateModuleInfo ()
	{
		InfoName = new List<string>();
		InfoValue = new List<string>();
		AddInfo("Mass", Mass + " T");
		AddInfo("Hit points", hitPoints.MaxHP.ToString());
		PowerConsumer Consumer = GetComponent<PowerConsumer>();
		if (Consumer != null) AddInfo("Power consumption", Consumer.Consumption.ToString());
		Storage S = GetComponent<Storage>();
		if (S != null) AddInfo("Volume", S.MaxVolume.ToString());
		ModuleInterface MI = GetComponent<ModuleInterface>();
		if (MI != null && MI.Values != null)
			foreach (ModuleInterface.Value V in MI.Values)
				if (!string.IsNullOrEmpty(V.Name) && !string.IsNullOrEmpty(V.OutputValue)) AddInfo(V.Name, V.OutputValue);
	}

	void AddInfo (string Name, string Value)
	{
		InfoName.Add(Name);
		InfoValue.Add(Value);
	}
	#endregion

	#region Build state
	void SetBuilt (bool NewValue)
	{
		Built = NewValue;
		if (Built && BuildFrame != null)
		{
			Destroy(BuildFrame.gameObject);
			BuildFrame = null;
		}
		if (!Built) CreateBuildFrame();
		if (PartOf != null) PartOf.InvokeUpdateParts();
	}

	public void Build (float Progress)
	{
		BuildProgress += Progress;
	}

	// True when complete; Force repairs a built module (heals in proportion to MaxBuildPoints)
	public bool Construct (float Points, bool Force)
	{
		if (Built)
		{
			if (!Force) return true;
			// Repair heals the same fraction of MaxHP as Points is of MaxBuildPoints (taken as at
			// least 1), applied as negative damage. For example, 5 of 50 points on 200 MaxHP heals
			// 20. Returns true once HP is full.
			hitPoints.TakingDamage(-Points / Mathf.Max(MaxBuildPoints, 1f) * hitPoints.MaxHP, true, Faction);
			return hitPoints.CurHP >= hitPoints.MaxHP;
		}
		// For an unbuilt module the points are added as a fraction of the maximum, and the
		// BuildProgress setter completes the module when it is full.
		BuildProgress += Points / MaxBuildPoints;
		return Built;
	}

	// True when the module is gone
	public bool Deconstruct (float Points)
	{
		// The first call turns a built module back into a frame. Each call then removes points,
		// and at zero the module is removed locally unless it is already marked for deletion.
		if (Built) SetBuilt(false);
		CurBuildPoints = Mathf.Max(CurBuildPoints - Points, 0f);
		if (CurBuildPoints > 0) return false;
		if (!GoingToBeDeleted) EditorSystem.Global.RemoveLocally(this);
		return true;
	}

	public void MakeUnbuilded ()
	{
		// Points are zeroed first, so the new frame starts from empty progress.
		CurBuildPoints = 0;
		SetBuilt(false);
	}

	// -1 deconstruct, 1 build, 0 repair: handed to the ship's engineering bays as a task
	public void SetAutoBuildState (int State)
	{
		AutoBuildState = State;
		if (PartOf != null)
			foreach (EngineeringBay Bay in PartOf.EngineeringBays) Bay.AddTaskLocally(this, State);
	}

	public void CreateBuildFrame ()
	{
		if (BuildFrame != null) return;
		// The footprint, rounded and at least 1 each way, picks the frame: both sides over 1 give
		// 2x2, one side over 1 gives 1x2, otherwise 1x1. The frame is turned 90° when X exceeds Z.
		// For example, bounds of 2.2 by 1 give X 2 and Z 1, so a 1x2 frame turned 90°.
		int X = Mathf.Max(1, Mathf.RoundToInt(bounds.size.x)), Z = Mathf.Max(1, Mathf.RoundToInt(bounds.size.z));
		Transform Prefab = X > 1 && Z > 1 ? EditorSystem.Global.Frame2x2 : (X > 1 || Z > 1 ? EditorSystem.Global.Frame1x2 : EditorSystem.Global.Frame1x1);
		BuildFrame = Instantiate(Prefab, transform, false);
		BuildFrame.localPosition = bounds.center;
		BuildFrame.localEulerAngles = new Vector3(0, X > Z ? 90 : 0, 0);
	}

	// Placement ghost: no physics of its own, colliders only as triggers for the free-space check, on the
	// layer that the cursor's ray skips (SelectionManager.IgnoredLayers)
	public void MakePreview ()
	{
		PreviewMode = true;
		isBlueprint = true;
		Built = false; // the parts wait for Built, as for a frame, but the preview shows no frame
		Rigidbody RB = GetComponent<Rigidbody>();
		// Made kinematic so that physics does not move the ghost.
		if (RB != null) RB.isKinematic = true;
		foreach (Collider C in GetComponentsInChildren<Collider>())
		{
			C.isTrigger = true;
			C.gameObject.layer = LayerMask.NameToLayer("ModulePreview");
		}
	}

	public void MakeActive ()
	{
		PreviewMode = false;
		isBlueprint = false;
		PartOf = transform.root.GetComponent<ShipCore>();
		if (PartOf != null) PartOf.InvokeUpdateParts();
	}

	// Snaps the preview onto the nearest free joint in reach; null means open space
	public ModuleJoint AttachToSomething (bool TestMode, bool FirstFound)
	{
		ModuleJoint Best = null;
		float BestDistance = float.MaxValue;
		foreach (ModuleJoint J in Joints)
		{
			// FirstFound stops at the first joint that has any candidate, because that first
			// distance always beats MaxValue. Otherwise the closest pair wins.
			ModuleJoint Other = J.GetNearestJoint();
			if (Other == null) continue;
			float Distance = Vector3.Distance(J.GetWorldPos(), Other.GetWorldPos());
			if (Distance < BestDistance)
			{
				Best = J;
				BestDistance = Distance;
				if (FirstFound) break;
			}
		}
		// Also returns null when Attach refuses the chosen joint.
		if (Best != null && Best.Attach(TestMode)) return Best;
		return null;
	}
	#endregion

	#region Structure and physics
	public void UpdateNeighbors ()
	{
		Neighbors = new List<ModuleCore>();
		foreach (ModuleJoint J in Joints)
			if (J != null && J.ConnectedTo != null && J.ConnectedTo.moduleCore != null && Neighbors.IndexOf(J.ConnectedTo.moduleCore) == -1)
				Neighbors.Add(J.ConnectedTo.moduleCore);
	}

	public void ManualUpdateParts ()
	{
		UpdateNeighbors();
	}

	public int GetObjectID ()
	{
		return GetComponent<ObjectID>().ID;
	}

	public void RecalcualteBounds ()
	{
		bounds = GameUtility.GetBounds(gameObject);
	}

	public void RemovePhysicalComponents ()
	{
		Destroy(GetComponent<Rigidbody>());
		Destroy(GetComponent<Gravity>());
	}

	public void AddBasicComponents ()
	{
		Rigidbody RB = GetComponent<Rigidbody>();
		if (RB == null) RB = gameObject.AddComponent<Rigidbody>();
		RB.mass = Mass;
		RB.useGravity = false;
		RB.isKinematic = false;
		// Movement is locked to the XZ plane and rotation to the Y axis, and Unity's own gravity
		// is off.
		RB.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
		if (GetComponent<Gravity>() == null) gameObject.AddComponent<Gravity>();
	}
	#endregion

	#region Network
	[RPC]
	public void AttachJoint (int OwnIndex, int TargetModuleID, int TargetJointIndex)
	{
		// The indices come from UpdateLists, so the sender's and the receiver's joint order must
		// agree.
		Joints[OwnIndex].AttachTo(TargetModuleID, TargetJointIndex);
	}

	[RPC]
	public void DetachJoint (int OwnIndex)
	{
		Joints[OwnIndex].DetachSync();
	}

	[RPC]
	public void AttachConnector (int Index, int TargetID)
	{
		// Connector indices come from NumberConnectors and follow the same rule.
		Connectors[Index].ConnectSync(TargetID);
	}

	[RPC]
	public void DetachConnector (int Index)
	{
		Connectors[Index].DisconnectSync();
	}
	#endregion

	#region Visibility and warnings
	public bool GetIsVisible ()
	{
		return IsVisible;
	}

	// Radar fog hides other teams' modules only
	public void SetVisibility (bool NewState)
	{
		// Modules of the player's own faction always stay visible.
		IsVisible = NewState || isMine;
		GameUtility.SetMeshRenderers(transform, IsVisible);
	}

	// Callers set it every frame while the problem lasts; the warning GUI clears it after reading
	public void SetWarningText (string Text)
	{
		WarningText = Text;
		// The text is stored for every module, but only the player's own modules get a warning
		// GUI, which is created once and then reused.
		if (!isMine) return;
		if (WarningGUI == null)
		{
			WarningGUI = Instantiate(GameGUI.Global.ModuleWarningGUIPrefab);
			WarningGUI.transform.SetParent(GameGUI.Global.ModuleWarningGUIHolder, false);
			WarningGUI.ConnectedModuleCore = this;
		}
		WarningGUI.SetTextToDisplay(Text);
	}
	#endregion

	#region Save
	public object Save ()
	{
		// Layout: faction, built, build points, current HP and quality. Load reads the same
		// indices.
		return new object[] { Faction, Built, CurBuildPoints, hitPoints.CurHP, hitPoints.Quality };
	}

	public void Load (object[] Data)
	{
		SetFaction((int)Data[0]);
		// Build points are restored before SetBuilt, and SetBuilt runs only when the state
		// changes, so a matching state does not rebuild the frame.
		CurBuildPoints = (float)Data[2];
		if ((bool)Data[1] != Built) SetBuilt((bool)Data[1]);
		hitPoints.CurHP = (float)Data[3];
		hitPoints.Quality = (float)Data[4];
	}

	public object SaveConnectors ()
	{
		object[] Data = new object[Connectors.Length];
		// One entry per connector, in index order.
		for (int i = 0; i < Connectors.Length; i++) Data[i] = Connectors[i].GetConnectedToID();
		return Data;
	}

	// The links are made by Connector.ConnectToConnectedID once the whole ship is loaded
	public void LoadConnectors (object[] Data)
	{
		// Stops at the shorter of the two lengths, so extra data or extra connectors are left
		// alone.
		for (int i = 0; i < Connectors.Length && i < Data.Length; i++) Connectors[i].ConnectedToID = (int)Data[i];
	}

	// Same order as NetworkUtility.AssignIdArray
	public int[] SaveObjectID ()
	{
		// Includes this object's own ObjectID and those of its children, in hierarchy order.
		ObjectID[] IDs = GetComponentsInChildren<ObjectID>();
		int[] Result = new int[IDs.Length];
		for (int i = 0; i < IDs.Length; i++) Result[i] = IDs[i].ID;
		return Result;
	}

	public void LoadObjectID (int[] Data)
	{
		ObjectID[] IDs = GetComponentsInChildren<ObjectID>();
		// Applied in the same order, up to the shorter of the two lengths.
		for (int i = 0; i < IDs.Length && i < Data.Length; i++) IDs[i].ID = Data[i];
	}
	#endregion
}
