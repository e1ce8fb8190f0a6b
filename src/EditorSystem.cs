/*
 * Ship construction in game. Each frame Update follows the active ship and moves a preview module
 * to the cursor, plus an optional twin mirrored across the ship's local X. It tints the preview
 * red or green and passes a click to ConfirmPreviewPlacement. Placement becomes a server request
 * (InvokeRequestBuild or BuildModuleInOpenSpace). The server allocates IDs and broadcasts RPCs, so
 * every peer instantiates the module with the same IDs. Selling, removal and builder orders go
 * through BeginDeconstructionForModule, and splitting a ship goes through DetachModules, which
 * builds a new root and shares out the velocity.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class EditorSystem : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last EditorSystem to wake is the one that other scripts and the
	/// RPC handlers reach.
	/// </summary>
	public static EditorSystem Global;

	/// <summary>
	/// Non-null means placement mode is active. That mode drives the tinting, the rotation keys,
	/// the help window and the smaller maximumDeltaTime in Update.
	/// </summary>
	public ModuleCore PreviewObject;
	/// <summary>
	/// Created only if MirrorMode is on when BeginBuild runs. Its ship-local X is the preview's
	/// negated, and its yaw offset is subtracted rather than added.
	/// </summary>
	public ModuleCore PreviewObjectMirror;
	/// <summary>
	/// When set, placement must lie within this bay's radius, credits are charged outside sandbox,
	/// and new modules skip the unbuilt state in RequestBuild.
	/// </summary>
	public EngineeringBay ConstructionByNPCShipyard;
	/// <summary>
	/// Read where RequestBuild runs. When true, the new module gets PaintManager's picked color.
	/// </summary>
	public bool PaintAfterConstruction = false;

	/// <summary>
	/// Smoothing time in seconds that Mathf.SmoothDamp uses to move CurrentPlacementRotation toward
	/// TargetPlacementRotation.
	/// </summary>
	public float PlacementRotationSmoothFactor = 0.1f;
	public ModuleJoint ModuleJointPrefab;
	/// <summary>
	/// Root of the active command module's ship, refreshed at the top of every Update. Null cancels
	/// placement mode.
	/// </summary>
	public Transform Ship;
	/// <summary>
	/// Checker of the most recently created preview. Its Intersect flag tints the preview red and
	/// makes ConfirmPreviewPlacement refuse to build.
	/// </summary>
	private TriggerBoundsCheck triggerBoundsCheck;
	/// <summary>
	/// Prefab index of the last BeginBuild, reused when Shift is held during a placement click. It
	/// is -1 until the first build.
	/// </summary>
	private int LastBuildedModule = -1;

	public Rigidbody EmptyShipRootPrefab;

	/// <summary>
	/// Velocity state owned by Mathf.SmoothDamp. It has to persist between frames for the smoothing
	/// to work.
	/// </summary>
	float PlacementRotationSmoothVelocity = 0f;
	/// <summary>
	/// Yaw offset in degrees, changed in steps of 45 or 90 by RotateLeft and RotateRight. It is
	/// never wrapped, so it can pass 360.
	/// </summary>
	float TargetPlacementRotation = 0f;
	/// <summary>
	/// Smoothed yaw that is added to the ship's yaw for the preview and subtracted from it for the
	/// mirror twin.
	/// </summary>
	float CurrentPlacementRotation = 0f;

	#region Mirror
	[Header("Mirror")]
	public bool MirrorMode = false;
	public Vector3 MirrorAxis;
	#endregion

	#region GUI
	[Header("GUI")]
	public Transform Grid;
	public Transform CenterOfMassIcon;
	public Transform CenterOfThrustIcon;
	public bool ShowCenterOfMass = false;
	public GameObject HelpWindow;
	public TriggerBoundsCheck BoundsColliderPrefab;
	bool[] BacklightCollision;
	#endregion
	
	#region Build Frames
	[Header("Build Frames")]
	public Transform Frame1x1;
	public Transform Frame1x2;
	public Transform Frame2x2;
	public BuildEffect BuildEffectPrefab;
	#endregion

	#region Audio Effects
	[Header("Audio Effects")]
	public AudioClip DenialSound;
	public AudioClip BuildSound;
	public AudioClip RotateSound;
	#endregion

	#region Materials
    [Header("Materials")]
    public Material MaterialRed;
    public Material MaterialGreen;
    public Material MaterialBlueprint;
	#endregion

	#region Prefabs
    [Header("Prefabs")]
	public Transform ShipyardRadiusCirclePrefab;
	/// <summary>
	/// Scene instance created in Start from ShipyardRadiusCirclePrefab. Update parks it at 10000 on
	/// every axis each frame.
	/// </summary>
	Transform ShipyardRadiusCircle;
	#endregion

	/// <summary>
	/// Registers Global and swaps the icon prefab references for scene clones, so later position
	/// writes move the clones and not the assets.
	/// </summary>
	void Awake()
	{
		EditorSystem.Global = this;
		CenterOfMassIcon = Instantiate(CenterOfMassIcon);
		CenterOfThrustIcon = Instantiate(CenterOfThrustIcon);
	}

	void Start()
	{
		ShipyardRadiusCircle = Instantiate(ShipyardRadiusCirclePrefab);
	}

	void Update()
	{
		// Ship is the root transform, so everything below works on the whole ship hierarchy and
		// not on the command module.
		if (ShipSwitcher.Global.ActiveComModule != null)
		{
			Ship = ShipSwitcher.Global.ActiveComModule.transform.root;
		}
		else
		{
			Ship = null;
		}
		
		ShipyardRadiusCircle.position = Vector3.one * 10000;

		if (ConstructionByNPCShipyard != null)
		{
			ConstructionByNPCShipyard.ShowRadiusCircle = true;
		}


		// Both icons are hidden far away by default each frame. They come into view only when
		// ShowCenterOfMass is on and a ship exists.
		CenterOfMassIcon.position = new Vector3(10000f, 10000f, 10000f);
		CenterOfThrustIcon.position = new Vector3(10000f, 10000f, 10000f);

		if (ShowCenterOfMass && Ship != null)
		{
			CenterOfMassIcon.position = Ship.transform.root.GetComponent<Rigidbody>().worldCenterOfMass;
			CenterOfMassIcon.rotation = Ship.transform.root.rotation;

			// Only engines facing against the first command module count. A dot product below -0.9
			// means within about 25.8 degrees of reversed, since the dot of two unit vectors is
			// the cosine of their angle.
			List<Engine> EnginesToUseForCenterOfThrust = new List<Engine>();
			ShipCore Core = Ship.GetComponent<ShipCore>();

			foreach (var e in Core.Engines)
			{
				float DotProduct = Vector3.Dot(e.transform.forward, Core.CommandModules[0].transform.forward);
				if (DotProduct < -0.9f)
				{
					EnginesToUseForCenterOfThrust.Add(e);
				}
			}
			
			// Thrust-weighted average of the engines' local positions. For example, force 100 at x
			// = -1 and force 300 at x = 1 give (−100 + 300) / 400 = 0.5.
			Vector3 WeightedAveragePos = Vector3.zero;
			float TotalForce = 0f;
			foreach (var e in EnginesToUseForCenterOfThrust)
			{
				float ForceFactor = e.MaxForce * e.MaxThrustFactor;
				TotalForce += ForceFactor;
				WeightedAveragePos += ForceFactor * e.transform.localPosition;
			}
			
			// With no qualifying engines TotalForce stays 0, so no division happens and the thrust
			// icon sits at the ship origin.
			if (TotalForce != 0)
				WeightedAveragePos /= TotalForce;
			
			CenterOfThrustIcon.transform.position = Ship.TransformPoint(WeightedAveragePos);
			CenterOfThrustIcon.transform.rotation = Ship.transform.root.rotation;

			// Offset of the thrust center from the rigidbody's local center of mass. Local X is
			// shown as X and local Z as Y, each rounded to three decimals.
			Vector3 CenterOfThrustDistance = WeightedAveragePos - (Ship.transform.root.GetComponent<Rigidbody>().centerOfMass);

			float CenterOfThrustX = (float)Math.Round(CenterOfThrustDistance.x,3);
			float CenterOfThrustY = (float)Math.Round(CenterOfThrustDistance.z,3);

			GameGUI.Global.CenterOfThrustPosX.text = CenterOfThrustX.ToString();
			GameGUI.Global.CenterOfThrustPosY.text = CenterOfThrustY.ToString();

		}

		// Default cap of 0.33 s of simulated time per frame. It drops to 0.02 s below while a
		// preview follows a ship.
		Time.maximumDeltaTime = 0.33f;

		if (PreviewObject != null)
		{
			if (Ship != null)
			{
				PreviewObject.transform.position = SelectionManager.CursorPos;
				PreviewObject.transform.eulerAngles = new Vector3(0f, Ship.eulerAngles.y + this.CurrentPlacementRotation, 0f);

				if (PreviewObjectMirror != null)
				{
					// Reflection across the ship's local X axis. A preview at local (2, 0, 3) puts
					// the twin at (-2, 0, 3), and the negated yaw offset mirrors its facing as
					// well.
					Vector3 dif = Ship.InverseTransformPoint(PreviewObject.transform.position);
					dif.x = -dif.x;
					Vector3 newPos = Ship.TransformPoint(dif);
					PreviewObjectMirror.transform.position = newPos;
					PreviewObjectMirror.transform.eulerAngles = new Vector3(0f, Ship.eulerAngles.y - this.CurrentPlacementRotation, 0f);
				}
				
				Time.maximumDeltaTime = 0.02f;
			}
			else
			{
				// Losing the ship ends placement, and the early return keeps the rest of this
				// frame from touching the cleared preview.
				Debug.Log("Preview placement mode has been disabled because active ship lost");
				StopPlacement();
				return;
			}
			
			PreviewObject.AttachToSomething(true, false);

			if (PreviewObjectMirror != null)
			{
				PreviewObjectMirror.AttachToSomething(true, false);
			}
			
			// Starts true, so placement is unrestricted when there is no active ship core, or in
			// sandbox without a shipyard. Otherwise the preview must be inside the chosen bay's
			// radius. The check passes no warning flag because it runs every frame.
			bool InRangeOfSelectedShipyard = true;

			if (ShipSwitcher.Global.ActiveShipCore != null)
			{
				if (ConstructionByNPCShipyard != null)
				{
					InRangeOfSelectedShipyard = InRangeOfShipyard(PreviewObject.transform, ConstructionByNPCShipyard, false);
				}
				else if (!GameManager.Global.SandboxMode)
				{
					InRangeOfSelectedShipyard = InRangeOfShipyard(PreviewObject.transform, SpawnWindow.Global.engineeringBay, false);
				}
			}

			// The color is only feedback: a click still calls ConfirmPreviewPlacement, which does
			// its own overlap test.
			if (triggerBoundsCheck.Intersect || !InRangeOfSelectedShipyard)
			{
                GameUtility.SetMultiMaterial(PreviewObject.gameObject, MaterialRed);
			}
			else
			{
                GameUtility.SetMultiMaterial(PreviewObject.gameObject, MaterialGreen);
			}

			// Only a fresh left click outside the GUI attempts a placement.
			if (Input.GetMouseButtonDown(0))
			{
				// Если кликнули не по элементам UI
				if (!GuiRaycaster.CursorOnGUI)
				{
					bool AbleToBuild = false;
					if (ConstructionByNPCShipyard != null)
					{
						if (InRangeOfSelectedShipyard)
						{
							AbleToBuild = true;
						}
					}
					else
					{
						if (InRangeOfSelectedShipyard)
						{
							AbleToBuild = true;
						}
					}
					
					if (AbleToBuild)
					{
						ConfirmPreviewPlacement();
					}
					
					// Holding Shift starts a new preview of the same prefab right after the click.
					// BeginBuild clears whatever preview is left, which allows repeated placement.
					if (UserInputs.GetShifts())
					{
						BeginBuild(LastBuildedModule);
					}
				}
			}

			// Eases the visible yaw toward the target, so a 45 degree step turns the preview
			// smoothly over several frames.
			this.CurrentPlacementRotation = Mathf.SmoothDamp(this.CurrentPlacementRotation, this.TargetPlacementRotation, ref this.PlacementRotationSmoothVelocity, this.PlacementRotationSmoothFactor);
			// Rotation step is 45 degrees, or 90 while Left Shift is held.
			float RotationAngle = 45f;
			// Right click leaves placement mode. The lines after it only change rotation fields,
			// so running them on the same frame is harmless.
			if (UserInputs.Global.RightMouseButtonClick)
			{
				StopPlacement();
			}

			if (Input.GetKey(KeyCode.LeftShift))
			{
				RotationAngle = 90f;
			}

			// Rotation keys are rebindable and are looked up by name from InputEditor every frame.
			KeyCode RotateLeftKeyCode = InputEditor.Global.GetKeyCodeByName("Left");
			if (Input.GetKeyDown(RotateLeftKeyCode))
			{
				RotateLeft(RotationAngle);
			}

			KeyCode RotateRightKeyCode = InputEditor.Global.GetKeyCodeByName("Right");
			if (Input.GetKeyDown(RotateRightKeyCode))
			{
				RotateRight(RotationAngle);
			}
		}
		
		// Checked whether or not a preview exists, and acts on the current selection.
		KeyCode Deconstruction = InputEditor.Global.GetKeyCodeByName("Deconstruction");
		if (Input.GetKeyDown(Deconstruction))
		{
			BeginDeconstruction();
		}

		// The help window is visible only during placement, and only when the ShowHelp setting is
		// on.
		HelpWindow.SetActive(PreviewObject && GameSettings.Global.ShowHelp);
	}

	/// <summary>
	/// Needs an active ship. It ends any weapon placement, replaces existing previews with new ones
	/// for ModuleID, and shows the ship's joints as attach targets.
	/// </summary>
	public void BeginBuild(int ModuleID)
	{
		if (Ship == null)
			return;
			
		WeaponAttacher.Global.StopPlacement();
		ClearPreview();
		PreviewObject = CreatePreviewFor(ModuleID);

		if (MirrorMode)
		{
			PreviewObjectMirror = CreatePreviewFor(ModuleID);
			// The twin's CreatePreviewFor overwrote triggerBoundsCheck, so it is pointed back at
			// the primary preview's checker. Tinting and overlap tests then follow the preview
			// under the cursor.
			triggerBoundsCheck = PreviewObject.GetComponent<TriggerBoundsCheck>();
		}

		// Показывать коннекторы
		Ship.GetComponent<ShipCore>().SetShowJoints(true);

		SelectionManager.ClearSelection();

		// Remembered for Shift-click repeat placement in Update.
		LastBuildedModule = ModuleID;
	}

    /// <summary>
    /// Turns a spawn-window prefab into a ghost: Gravity removed, MakePreview, joints shown, radar
    /// destroyed, and a new TriggerBoundsCheck added. The new checker also replaces
    /// triggerBoundsCheck, so callers that create a second preview have to restore it.
    /// </summary>
    public ModuleCore CreatePreviewFor(int ModuleID)
    {
        ModuleCore Preview = Instantiate(SpawnWindow.Global.Objects[ModuleID]);
        Destroy(Preview.GetComponent<Gravity>());
        Preview.MakePreview();

        //Так как в объни нельзя включить коннекторы
		ShipCore.SetShowJointsOnTransform(true, Preview.transform);

        // Снимаем выделение с выделенной группы
        SelectionManager.ClearSelection();

        // Удаляем радар в объните, он не имеет смысла
        Radar radar = Preview.GetComponentInChildren<Radar>();
        if (radar != null)
        {
            Destroy(radar.gameObject);
        }
        
        triggerBoundsCheck = Preview.gameObject.AddComponent<TriggerBoundsCheck>();

        return Preview;
    }

	/// <summary>
	/// Toggles the center-of-mass and thrust display along with its GUI panel. Update reads the
	/// flag to place the icons.
	/// </summary>
	public void SwitchCenterOfMass()
	{
		ShowCenterOfMass = !ShowCenterOfMass;
		GameGUI.Global.CenterOfThrustRoot.SetActive(ShowCenterOfMass);
	}

	public void SetMirrorMode(bool NewValue)
	{
		MirrorMode = NewValue;
	}

	public void SetPaintAfterConstruction(bool NewValue)
	{
		PaintAfterConstruction = NewValue;
	}

	/// <summary>
	/// Only the target changes. Update's SmoothDamp carries the visible rotation there.
	/// </summary>
	public void RotateLeft(float Angle)
	{
		TargetPlacementRotation -= Angle;
		AudioManager.Global.Play(RotateSound, 1f);
    }

	/// <summary>
	/// Positive direction is the counterpart of RotateLeft, so one press each way cancels out.
	/// </summary>
	public void RotateRight(float Angle)
	{
		TargetPlacementRotation += Angle;
		AudioManager.Global.Play(RotateSound, 1f);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so both fields are nulled at once to keep
    /// Update from touching the dying previews.
    /// </summary>
    public void ClearPreview()
    {
        if (PreviewObject != null)
        {
            Destroy(PreviewObject.gameObject);
            PreviewObject = null;
        }

        if (PreviewObjectMirror != null)
        {
            Destroy(PreviewObjectMirror.gameObject);
            PreviewObjectMirror = null;
        }
    }

    /// <summary>
    /// Clears the previews and, if a ship is active, hides its joints again.
    /// </summary>
    public void StopPlacement()
    {
        ClearPreview();

		if (Ship != null)
		{
			// Ушал коннекторы
			Ship.GetComponent<ShipCore>().SetShowJoints(false);
		}
    }
	
	public void ConfirmPreviewPlacement()
	{
		Vector3 PlacePos = PreviewObject.transform.position;
		PlacePos.y = 0f;
		// Overlap refusal plays the denial sound and keeps the preview, so the player can move it
		// and click again.
		if (triggerBoundsCheck.Intersect == true)
		{
			Debug.LogWarning("Here is no free space to build");
			AudioManager.Global.Play(DenialSound, 0.5f);

			return;
		}

		// Null means the preview found no joint to attach to, and the module is built as a new
		// standalone root further down.
		ModuleJoint JointForAttach = PreviewObject.AttachToSomething(true, false);

		int PrefabID = PreviewObject.PrefabID;

		// A command module attached to a structure that already has a main command module is
		// refused with a notification, and the preview stays.
		if (JointForAttach != null && PreviewObject.GetComponent<CommandModule>() != null)
		{
			CommandModule ExistedCommandModule = JointForAttach.AbleConnectTo.moduleCore.PartOf.GetMainCommandModule();
			if (ExistedCommandModule)
            {
                NotificationManager.Global.color = GameGUI.Global.ColorYellow;
                NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(662), 10f);
                return;
			}
		}

		// Only shipyard builds outside sandbox cost money. The price is taken from the prefab, and
		// SetCredits is broadcast with a negative amount before the build request is sent.
		if (GameManager.Global.SandboxMode == false)
		{
			if (ConstructionByNPCShipyard != null)
			{
				float Price = SpawnWindow.Global.Objects[PrefabID].Price;
				if (GameManager.Global.Credits < Price)
				{
					NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(496), LocalizationCore.GetTextByID(497) + ": " + Price, 5f);
					return;
				}
				else
				{
					PlayersDatabase.Global.GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All, GameManager.Global.MyFactionID, -Price);
					NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(487) + " " + Price + " " + LocalizationCore.GetTextByID(581), 5f);
				}
			}
		}

		
		if (JointForAttach == null)
		{
			BuildModuleInOpenSpace(PreviewObject.transform.position, PreviewObject.transform.eulerAngles.y, PreviewObject.PrefabID);
		}
		else
		{
			// The attachment is sent as indices and IDs so every peer can resolve it: the
			// preview's joint index, the target module's ObjectID and joint index, and the ship's
			// ObjectID.
			int JointIndex = PreviewObject.Joints.IndexOf(JointForAttach);
			int AbleConnectToModuleID = JointForAttach.AbleConnectTo.moduleCore.GetComponent<ObjectID>().ID;
			int AbleIndex = JointForAttach.AbleConnectTo.moduleCore.Joints.IndexOf(JointForAttach.AbleConnectTo);
			int ToShipID = Ship.transform.root.GetComponent<ObjectID>().ID;

			InvokeRequestBuild(ToShipID, PrefabID, JointIndex, AbleConnectToModuleID, AbleIndex, ConstructionByNPCShipyard != null, GameManager.Global.MyFactionID);

		}

		AudioManager.Global.Play(BuildSound, 1f);
		Destroy(PreviewObject.gameObject);
		PreviewObject = null;

		// In mirror mode the twin becomes the preview, and the method runs again for it with the
		// same checks and costs. A mirrored shipyard build therefore charges the price twice.
		if (PreviewObjectMirror != null)
		{
			PreviewObject = PreviewObjectMirror;
			PreviewObjectMirror = null;
			triggerBoundsCheck = PreviewObject.GetComponent<TriggerBoundsCheck>();
			ConfirmPreviewPlacement();
			return;
		}

		// Joints are hidden only once the final preview has been placed.
		Ship.GetComponent<ShipCore>().SetShowJoints(false);
	}

	/// <summary>
	/// Makes sure RequestBuild runs on the server: a host calls it directly, and a client sends it
	/// as an RPC to the server.
	/// </summary>
	public void InvokeRequestBuild(int ToShipID, int PrefabID, int FirstJointIndex, int SecondModuleID, int SecondJointIndex, bool FromShipyard, int ForFaction)
	{
		if (Network.isServer)
		{
			RequestBuild(ToShipID, PrefabID, FirstJointIndex, SecondModuleID, SecondJointIndex, ConstructionByNPCShipyard != null, GameManager.Global.MyFactionID);
		}
		else
		{
			GetComponent<NetworkView>().RPC("RequestBuild", RPCMode.Server, ToShipID, PrefabID, FirstJointIndex, SecondModuleID, SecondJointIndex, ConstructionByNPCShipyard != null, GameManager.Global.MyFactionID);
		}
	}

	[RPC]
	public void RequestBuild(int ToShipID, int PrefabID, int FirstJointIndex, int SecondModuleID, int SecondJointIndex, bool FromShipyard, int ForFaction)
	{
		// The RPC is also callable locally, so non-servers bail out here and never allocate IDs or
		// broadcast builds.
		if (!Network.isServer)
		{
			Debug.LogWarning("This function should be called only from server");
			return;
		}

		GameObject PrefabFromSpawnWindow = SpawnWindow.Global.Objects[PrefabID].gameObject;
		// Reserves a block of IDs for the prefab's hierarchy. IdPack[0] is the module's own ID,
		// used for lookups and orders below.
		int[] IdPack = NetworkUtility.AllocateIdForPrefab(PrefabFromSpawnWindow);

		// The ID pack travels as bytes, and BuildInPos unpacks it with the reverse ByteConvertor
		// call.
		byte[] ByteIdArray = ByteConvertor.IntArrayToBytes(IdPack);
		
		// RPCMode.All includes the server itself, and the lookup by IdPack[0] below relies on that
		// local copy already existing.
		GetComponent<NetworkView>().RPC("BuildInPos", RPCMode.All, PrefabID, FirstJointIndex, SecondModuleID, SecondJointIndex, ByteIdArray, ToShipID, ForFaction);
		GameManager.Global.ReallocateSpecificObject(IdPack[0]);


		// In survival a player build starts unbuilt, and the builder ship's bays of the same
		// faction get order type 1 for it. Shipyard builds arrive complete.
		if (GameManager.Global.SandboxMode == false && FromShipyard == false) // Выделять модули для постройки только в survival
		{

			GetComponent<NetworkView>().RPC("MakeModuleUnbuilded", RPCMode.All, IdPack[0]);
			this.GiveOrderToBuilders(IdPack[0], 1, NetworkUtility.FindObjectWithID(ToShipID).transform, ForFaction);
		}

		ObjectID ThisIDtest = NetworkUtility.FindObjectWithID(IdPack[0]);
		
		ModuleCore RightTypeModule = null;
		
		if (ThisIDtest != null)
		{
			RightTypeModule = ThisIDtest.GetComponent<ModuleCore>();
			if (RightTypeModule == null)
			{
				Debug.LogError("There is no ModuleCore component");
			}
		}
		else
		{
			Debug.LogError("Can't find ObjectID with ID: " + IdPack[0]);
			return;
		}

		// После постройки, если какой-то модуль еще задевает более одного коннектора - Присоединить 
		foreach (ModuleJoint j in RightTypeModule.Joints)
		{
			j.AttachIfNear();
		}


		if (PaintAfterConstruction)
		{
			PaintManager.Global.SetColor(PaintManager.Global.PickedColor, RightTypeModule);
		}
	}

	// Выполняется у всех
	[RPC]
	public void BuildInPos(int PrefabID, int FirstJointIndex, int SecondModuleID, int SecondJointIndex, byte[] ByteIdArray, int ToShipID, int ForFaction)
	{
		ModuleCore NewModule = Instantiate(SpawnWindow.Global.Objects[PrefabID]);

		NewModule.name = SpawnWindow.Global.Objects[PrefabID].name;

		NewModule.SetFaction(ForFaction);

		ModuleJoint MovableJoint = NewModule.Joints[FirstJointIndex];
		MovableJoint.AttachTo(SecondModuleID, SecondJointIndex);
		NewModule.MakeActive();


		int[] IdPack = ByteConvertor.BytesToIntArray(ByteIdArray);
		NetworkUtility.AssignIdArray(IdPack, NewModule.gameObject);

		if (DebugCore.Global.LogShipEditor) Debug.Log("New module placed to another module: " + NewModule.name, NewModule.gameObject);
	}

	// Выполняется у всех
	[RPC]
	public void MakeModuleUnbuilded(int ModuleID)
	{
		ModuleCore DestModule = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
		DestModule.MakeUnbuilded();
	}

	/// <summary>
	/// Used when the preview touched no joint. The builder ship's ObjectID is sent so the server
	/// knows whose bays receive the build order.
	/// </summary>
	public void BuildModuleInOpenSpace(Vector3 Pos, float Rotation, int PrefabID)
	{
		if (Network.isServer)
		{
			RequestToBuildModuleInOpenSpace(Pos, Rotation, PrefabID, GameManager.Global.MyFactionID, Ship.GetComponent<ObjectID>().ID, ConstructionByNPCShipyard != null);
		}
		else
		{
			GetComponent<NetworkView>().RPC("RequestToBuildModuleInOpenSpace", RPCMode.Server, Pos, Rotation, PrefabID, GameManager.Global.MyFactionID, Ship.GetComponent<ObjectID>().ID, ConstructionByNPCShipyard != null);
		}
	}

	/// <summary>
	/// Server step for a standalone build. It allocates one ID for the new root and one for the
	/// module, broadcasts their creation, and in survival marks the module unbuilt and orders the
	/// builder ship's bays to build it.
	/// </summary>
	[RPC]
	public void RequestToBuildModuleInOpenSpace(Vector3 Pos, float Rotation, int PrefabID, int ForFaction, int BuilderShipID, bool FromShipyard)
	{
		int IDForRoot = IdAllocator.Global.Allocate();
		int IDForDockingport = IdAllocator.Global.Allocate();
		GetComponent<NetworkView>().RPC("RequestToBuildModuleInOpenSpaceRPC", RPCMode.All, Pos, Rotation, PrefabID, IDForRoot, IDForDockingport, ForFaction);
		GameManager.Global.ReallocateSpecificObject(IDForRoot);
		

		if (GameManager.Global.SandboxMode == false && FromShipyard == false) // Выделять модули для постройки только в survival
		{
			GetComponent<NetworkView>().RPC("MakeModuleUnbuilded", RPCMode.All, IDForDockingport);
			this.GiveOrderToBuilders(IDForDockingport, 1, NetworkUtility.FindObjectWithID(BuilderShipID).transform, ForFaction);
		}
	}

	// Create orphan object ("Station") with specified module as DockingPort
	[RPC]
	public void RequestToBuildModuleInOpenSpaceRPC(Vector3 Pos, float Rotation, int PrefabID, int IDForRoot, int IDForDockingport, int ForFaction)
	{
		Rigidbody ShipRoot = Instantiate(EmptyShipRootPrefab, Pos, Quaternion.identity);
		ShipRoot.transform.eulerAngles = new Vector3(0f, Rotation, 0f);
		ShipRoot.GetComponent<ObjectID>().ID = IDForRoot;

		AutoStartOrbiting.ApplyForce(ShipRoot);

		ModuleCore RealModule = Instantiate(SpawnWindow.Global.Objects[PrefabID], Pos, Quaternion.identity);
		RealModule.transform.parent = ShipRoot.transform;
		RealModule.transform.localEulerAngles = Vector3.zero;
		RealModule.GetComponent<ObjectID>().ID = IDForDockingport;
		RealModule.RemovePhysicalComponents();

		ShipRoot.GetComponent<ShipCore>().UpdateParts();

		GameUtility.SetFaction(ShipRoot.transform, ForFaction);

		if (DebugCore.Global.LogShipEditor) Debug.Log("New module placed in open space: " + RealModule.name, RealModule.gameObject);


	}

	/// <summary>
	/// Convenience overload that targets the active Ship with the local faction.
	/// </summary>
	private void GiveOrderToBuilders(ModuleCore TargetModule, int OrderType = 1)
	{
		int ID = TargetModule.GetComponent<ObjectID>().ID;
		this.GiveOrderToBuilders(ID, OrderType, Ship, GameManager.Global.MyFactionID);
	}

	/// <summary>
	/// Sends AddTask(ID, OrderType) to every engineering bay on OnShip's root whose module faction
	/// matches. This class uses 1 for building and -1 for removal. With no matching bay nothing
	/// happens.
	/// </summary>
	private void GiveOrderToBuilders(int ID, int OrderType, Transform OnShip, int ForFaction)
	{
		EngineeringBay[] ExistedEngBays = OnShip.root.GetComponentsInChildren<EngineeringBay>();
		foreach (var leader in ExistedEngBays)
		{
			if (leader.moduleCore.Faction == ForFaction)
			{
				leader.GetComponent<NetworkView>().RPC("AddTask", RPCMode.All, ID, OrderType);
			}
		}
	}

	/// <summary>
	/// Broadcasts removal by ObjectID, so every peer, including this one, runs Remove.
	/// </summary>
	public void RemoveRPC(GameObject Module)
	{
		int ModuleID = Module.GetComponent<ObjectID>().ID;
		GetComponent<NetworkView>().RPC("Remove", RPCMode.All, ModuleID);
	}

	[RPC]
	public void Remove(int ModuleID)
	{
		ModuleCore DestroyedObject = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
		RemoveLocally(DestroyedObject);
	}

	/// <summary>
	/// Root and parent are read first because unparenting changes transform.root. Destroy is
	/// deferred, so the module is flagged GoingToBeDeleted and detached right away, keeping the
	/// UpdateParts broadcast below from counting it.
	/// </summary>
	public void RemoveLocally(ModuleCore moduleCore)
	{
		if (moduleCore == null)
			return; // cannot remove already deleted object
			
		Transform Root = moduleCore.transform.root;
		Transform ParentTransform = moduleCore.transform.parent;

		Destroy(moduleCore.gameObject);
		moduleCore.GoingToBeDeleted = true;

		// откачиваю от несуществующего родителя
		moduleCore.transform.parent = null;

		// Only the server starts the integrity check, and only if the module had a parent, meaning
		// it was part of a ship.
		if (Network.isServer)
		{
			if (ParentTransform != null)
			{
				// Провести проверку на целостность
				JointIntegrityChecker.StartCheckFor(Root.gameObject);
			}
		}

		Root.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Strict distance test from the bay's ArmBase. With radius 50, a distance of exactly 50 is out
	/// of range. A null target or bay counts as out of range without a warning.
	/// </summary>
	public bool InRangeOfShipyard(Transform Target, EngineeringBay Shipyard, bool MakeWarning = true)
	{
		if (Target == null)
		{
			return false;
		}

		if (Shipyard == null)
		{
			return false;
		}
		
		bool InRange = Vector3.Distance(Shipyard.ArmBase.position, Target.position) < Shipyard.Radius;
		
		if (!InRange)
		{
			if (MakeWarning)
			{
				NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(680), 5f);
			}
			return false;
		}

		return true;
	}

	//Общие требования для продажи\деконструкции
	public void BeginDeconstructionForModule(ModuleCore ForModule)
	{
		// Any occupied crew slot in a command module blocks removal. Beyond that, only own or
		// neutral modules go further. With a shipyard the module is sold; in sandbox it is removed
		// outright; otherwise the faction's bays get removal order -1.
		if (ForModule != null)
		{
			CommandModule ModuleCommand = ForModule.GetComponent<CommandModule>();

			if (ModuleCommand != null)
			{
				CrewModule ModuleCrew = ModuleCommand.GetComponent<CrewModule>();
				if (ModuleCrew != null)
				{
					foreach (CrewMember cr in ModuleCrew.Slots)
					{
						if (cr != null)
						{
							NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(669), 20f);
							return;
						}
					}
				}
			}

			if (ForModule.isMine || ForModule.Faction == ModuleCore.ModuleFaction.Neutral)
			{
				if (ConstructionByNPCShipyard != null)
				{
					Debug.Log("Sell module");
					//Если на модули стоят орудия, то не позволяем удалять корабль
					TurretController ControllerWithWeapon = ForModule.GetComponentInChildren<TurretController>();
					if (ControllerWithWeapon != null)
					{
						if (ControllerWithWeapon.ConnectedWeaponJoint.AttachedWeapon != null)
						{
							NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(746), 5f);
							return;
						}
					}

					//Если внутри контейнер заполнен, то не позволяем удалить корабль
					Storage ModuleStorage = ForModule.GetComponent<Storage>();
					if (ModuleStorage != null)
					{
						if (ModuleStorage.ContentVolume > 0)
						{
							NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(747), 5f);
							return;
						}
					}

					// Проверка в радиусе ли находится модуль
					bool InRangeOfShipyardEnableToDelete = InRangeOfShipyard(ForModule.transform, ConstructionByNPCShipyard);
					if (!InRangeOfShipyardEnableToDelete)
					{
						NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(686), 5f);
						return;
					}

					// Выполняется продажа модуля
					float Price = ForModule.GetPrice();
					// The sale credits GetPrice positively through the same SetCredits RPC that
					// construction uses with a negative amount.
					NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(484), LocalizationCore.GetTextByID(485) + " " + ForModule.name + " " + LocalizationCore.GetTextByID(486) + " " + Mathf.Round(Price) + " " + LocalizationCore.GetTextByID(581), 5f);
					PlayersDatabase.Global.GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All, GameManager.Global.MyFactionID, Price);
					RemoveRPC(ForModule.gameObject);
				}
				else if (GameManager.Global.SandboxMode) // В песочнице - удаляем
				{
					Debug.Log("Module removed in sandbox mode");
					RemoveRPC(ForModule.gameObject);
				}
				else // В survival - отдаем приказ снять модуль
				{
					GiveOrderToBuilders(ForModule, -1);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when no module is selected.
	/// </summary>
	public void BeginDeconstruction()
	{
		if (SelectionManager.SelectedModuleCore != null)
		{
			BeginDeconstructionForModule(SelectionManager.SelectedModuleCore);
		}
	}

	/// <summary>
	/// Every peer sets the module's auto-build state to -1 and shows its build frame.
	/// </summary>
	[RPC]
	public void BeginDeconstructionSync(int ModuleID)
	{
		ModuleCore TargetModule = NetworkUtility.FindObjectWithID(ModuleID).GetComponent<ModuleCore>();
		TargetModule.SetAutoBuildState(-1);
		TargetModule.CreateBuildFrame();
	}

	/// <summary>
	/// Merges groups by the Rigidbody on each transform's parent. A shared parent, or no parents at
	/// all, does nothing. Two groups merge the lighter into the heavier. A lone object joins the
	/// other's group.
	/// </summary>
	public void ConnectObjects(Transform A, Transform B)
	{
		Rigidbody ParentRigidbodyA = null;
		Rigidbody ParentRigidbodyB = null;

		// Нахождение родителей (если они есть у префаба, есть, если он ранее уже обьединялся с чем-то)
		if (A.parent != null)
		{
			ParentRigidbodyA = A.parent.GetComponent<Rigidbody>();
		}

		if (B.parent != null)
		{
			ParentRigidbodyB = B.parent.GetComponent<Rigidbody>();
		}

		// Если у них общий родитель – не делать ничего
		if (ParentRigidbodyA != null && ParentRigidbodyA == ParentRigidbodyB)
		{
			return;
		}

		// Если у обьекта нет родителя, он станет свободным
		if (ParentRigidbodyA == null && ParentRigidbodyB == null)
		{
			return;
		}

		// Если у обоих обьектов есть родитель, объединить обе группы
		if (ParentRigidbodyA != null && ParentRigidbodyB != null)
		{
			Transform SmallObject, BigObject;

			// Strictly greater mass wins, so with equal masses A's group is merged into B's.
			if (ParentRigidbodyA.mass > ParentRigidbodyB.mass)
			{
				SmallObject = ParentRigidbodyB.transform;
				BigObject = ParentRigidbodyA.transform;
			}
			else
			{
				SmallObject = ParentRigidbodyA.transform;
				BigObject = ParentRigidbodyB.transform;
			}

			int NumChilds = SmallObject.transform.childCount;

			// Копирование ссылок сначала, так как в процессе переименовывания они могут меняться и сохранить ссылки не получится
			Transform[] SmallObjectChilds = new Transform[NumChilds];
			for (int i = 0; i < NumChilds; i++)
			{
				SmallObjectChilds[i] = SmallObject.transform.GetChild(i);
			}

			foreach (Transform child in SmallObjectChilds)
			{
				AddToGroup(child, BigObject.transform);
			}

			// The emptied root is destroyed only after all its children have moved, so none are
			// lost with it.
			Destroy(SmallObject.gameObject);
			// Modules in the enlarged group re-create their fixed joints against the new root.
			BigObject.BroadcastMessage("UpdateFixedJoint", SendMessageOptions.DontRequireReceiver);

			return;
		}

		// Если один из объектов не имеет родителя, добавить его в другой объект
		if (ParentRigidbodyA != null && ParentRigidbodyB == null)
		{
			AddToGroup(B, ParentRigidbodyA.transform);
			Debug.Log("ConnectObjects: One of the objects is single");
			return;
		}

		if (ParentRigidbodyA == null && ParentRigidbodyB != null)
		{
			AddToGroup(A, ParentRigidbodyB.transform);
			Debug.Log("ConnectObjects: One of the objects is single");
			return;
		}
	}

	/// <summary>
	/// Добавление существующего обьекта в группу
	/// </summary>
	public void AddToGroup(Transform AddedObject, Transform Group)
	{
		// Удаление ненужных компонентов из добавляемого обьекта
		if (AddedObject.GetComponent<Rigidbody>() != null)
		{
			// Gravity is removed only when the object had its own Rigidbody, meaning it was a
			// standalone body.
			Destroy(AddedObject.GetComponent<Rigidbody>());
			Destroy(AddedObject.GetComponent<Gravity>());
		}

		// Parents to Group.root rather than Group, so nested groups always collapse onto the top
		// root. The root's mass grows by the module's Mass; a root of 10 plus a module of 2 gives
		// 12.
		AddedObject.parent = Group.root;

		ModuleCore AddedModuleCore = AddedObject.GetComponent<ModuleCore>();
		if (AddedModuleCore != null)
		{
			Group.root.GetComponent<Rigidbody>().mass += AddedModuleCore.Mass;
		}
		else
		{
			Debug.LogError("Object have not ModuleCore Class, mass will not be added", AddedObject.gameObject);
		}
	}

	/// <summary>
	/// Makes an empty group at InPoint that moves only on XZ and turns only about Y, with no drag
	/// and no gravity.
	/// </summary>
	public Rigidbody CreateRigidbody(Vector3 InPoint)
	{
		GameObject NewRigidBodyGO = new GameObject("NewGroup");
		NewRigidBodyGO.transform.position = InPoint;
		Rigidbody NewRigidBody = NewRigidBodyGO.AddComponent<Rigidbody>();
		NewRigidBody.position = InPoint;
		NewRigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
		NewRigidBody.drag = 0f;
		NewRigidBody.angularDrag = 0f;

        NewRigidBody.useGravity = false;

		return NewRigidBody;
	}

	/// <summary>
	/// Server only. Modules[0] supplies the source ship's ObjectID, and modules travel as IDs
	/// relative to that ship. A new ObjectID and NetworkViewID are allocated once here, so all
	/// peers agree on them.
	/// </summary>
	public void DetachModules(List<ModuleCore> Modules)
	{
		if (!Network.isServer)
		{
			return;
		}
		int[] Ids = JointIntegrityChecker.ConvertModulesToIdArray(Modules);
		int SearchOnShipID = Modules[0].PartOf.GetComponent<ObjectID>().ID;
		int NewObjectID = IdAllocator.Global.Allocate();
		NetworkViewID NewNetworkViewID = Network.AllocateViewID();

		GetComponent<NetworkView>().RPC("DetachModulesRPC", RPCMode.All, Ids, SearchOnShipID, NewObjectID, NewNetworkViewID);
		
	}

	/// <summary>
	/// Runs on every peer. A temporary rigidbody first copies the old ship's pose, center of mass
	/// and velocities, because moving modules out changes the old ship's mass distribution. That
	/// copy later gives each piece its velocity.
	/// </summary>
	[RPC]
	public void DetachModulesRPC(int[] ModulesID, int SearchOnShipID, int NewObjectID, NetworkViewID NewNetworkViewID)
	{
		bool DebugMassCenter = false;

		ShipCore ShipContainedOldModules = NetworkUtility.FindObjectWithID(SearchOnShipID).GetComponent<ShipCore>();
		ModuleCore[] Modules = JointIntegrityChecker.ConvertIdArrayToModules(ModulesID, ShipContainedOldModules);

		Rigidbody ShipOldRigidbody = Modules[0].transform.root.GetComponent<Rigidbody>();

		GameObject NewObjectGameObject = new GameObject("Temp Object");
		Rigidbody NewObjectRigidbody = NewObjectGameObject.AddComponent<Rigidbody>();

		NewObjectRigidbody.transform.position = ShipOldRigidbody.position;
		NewObjectRigidbody.transform.rotation = ShipOldRigidbody.rotation;
		NewObjectRigidbody.centerOfMass = ShipOldRigidbody.centerOfMass;
		NewObjectRigidbody.velocity = ShipOldRigidbody.velocity;
		NewObjectRigidbody.angularVelocity = ShipOldRigidbody.angularVelocity;
		if (DebugMassCenter) GameUtility.Global.PlaceCube(ShipOldRigidbody.worldCenterOfMass, Color.blue, 0.5f);
		if (DebugMassCenter) GameUtility.Global.PlaceCube(ShipOldRigidbody.worldCenterOfMass + ShipOldRigidbody.GetComponent<Rigidbody>().velocity, Color.blue, 0.25f);

		Rigidbody NewShipRigidbody = Instantiate(EmptyShipRootPrefab, Modules[0].transform.position, Modules[0].transform.rotation);
		NewShipRigidbody.gameObject.name = "Ship (" + Modules.Length + ")";
		NewShipRigidbody.GetComponent<ObjectID>().ID = NewObjectID;
		NewShipRigidbody.GetComponent<NetworkView>().viewID = NewNetworkViewID;
		// The new ship inherits the old ship's display toggles, so split pieces look consistent
		// with the ship they left.
		NewShipRigidbody.GetComponent<ShipCore>().ShowConnectors = ShipOldRigidbody.GetComponent<ShipCore>().ShowConnectors;
		NewShipRigidbody.GetComponent<ShipCore>().ShowJoints = ShipOldRigidbody.GetComponent<ShipCore>().ShowJoints;
		NewShipRigidbody.GetComponent<ShipCore>().ShowStorages = ShipOldRigidbody.GetComponent<ShipCore>().ShowStorages;

		VisibleOnRadar OriginalShipRadar = ShipOldRigidbody.GetComponent<VisibleOnRadar>();
		if (OriginalShipRadar != null)
		{
			var NewRadar = NewShipRigidbody.gameObject.AddComponent<VisibleOnRadar>();
			NewRadar.OnRadars = new List<Radar>(OriginalShipRadar.OnRadars);
		}

		// Colliders stay off during reparenting and the part refresh, and are switched back on
		// only after the velocities are set.
		foreach (ModuleCore module in Modules)
		{
			Collider[] ColliderComponents = module.GetComponentsInChildren<Collider>();

			foreach (Collider collider in ColliderComponents)
			{
				collider.enabled = false;
			}

			module.transform.parent = NewShipRigidbody.transform;
		}

		// Тригер обновляет все части старого и нового корабля
		NewShipRigidbody.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);
		ShipOldRigidbody.BroadcastMessage("UpdateParts", SendMessageOptions.DontRequireReceiver);

		NewShipRigidbody.BroadcastMessage("UpdateFixedJoint", SendMessageOptions.DontRequireReceiver);
		ShipOldRigidbody.BroadcastMessage("UpdateFixedJoint", SendMessageOptions.DontRequireReceiver);

		// Both ships refresh their parts and fixed joints, and get an UpdatePartsActivator, so
		// each reflects its new set of modules.
		NewShipRigidbody.GetComponent<ShipCore>().UpdatePartsEntireTree();
		ShipOldRigidbody.GetComponent<ShipCore>().UpdatePartsEntireTree();

		NewShipRigidbody.gameObject.AddComponent<UpdatePartsActivator>();
		ShipOldRigidbody.gameObject.AddComponent<UpdatePartsActivator>();

		if (DebugMassCenter)
			GameUtility.Global.PlaceCube(ShipOldRigidbody.worldCenterOfMass, Color.yellow, 0.5f);

		if (DebugMassCenter) GameUtility.Global.PlaceCube(NewShipRigidbody.worldCenterOfMass, Color.green, 0.5f);

		// Передача вращения и скорости
		Vector3 ShipCenterPos = NewShipRigidbody.worldCenterOfMass - NewObjectRigidbody.transform.position;
		Vector3 NewVelocity = NewObjectRigidbody.GetRelativePointVelocity(ShipCenterPos);
		NewShipRigidbody.velocity = NewVelocity;

		if (DebugMassCenter) GameUtility.Global.PlaceCube(NewShipRigidbody.worldCenterOfMass + NewVelocity, Color.green, 0.25f);

		Vector3 OldShipCenterPos = ShipOldRigidbody.worldCenterOfMass - NewObjectRigidbody.transform.position;
		Vector3 HowOldShipMoving = NewObjectRigidbody.GetRelativePointVelocity(OldShipCenterPos);
		ShipOldRigidbody.velocity = HowOldShipMoving;
		if (DebugMassCenter) GameUtility.Global.PlaceCube(ShipOldRigidbody.worldCenterOfMass + HowOldShipMoving, Color.yellow, 0.25f);

		// Spin rate carries over unchanged to the new ship.
		NewShipRigidbody.angularVelocity = ShipOldRigidbody.angularVelocity;

		foreach (ModuleCore module in Modules)
		{
			Collider[] ColliderComponents = module.GetComponentsInChildren<Collider>();

			foreach (Collider collider in ColliderComponents)
			{
				collider.enabled = true;
			}
		}

            // The snapshot body is no longer needed once both ships have their velocities.
            Destroy(NewObjectGameObject);

		if (DebugMassCenter) Debug.Break();
	}

	/// <summary>
	/// Needs Ship. It drops the height, snaps in ship-local space to the half-unit grid, then moves
	/// a quarter cell back on X and Z. A point that snaps to (1.5, 0, 1.0) returns as (1.25, 0,
	/// 0.75) in ship space.
	/// </summary>
	public Vector3 WorldToGridPoint(Vector3 WorldPos)
	{
		WorldPos.y = 0f;

		Vector3 LocalPlacementPos = Ship.InverseTransformPoint(WorldPos);

		LocalPlacementPos = Utility.Vector3Round(LocalPlacementPos, 0.5f);

		// Коррекция центра клетки на четвертинку совпадения клетки модуля и грида
		LocalPlacementPos -= new Vector3(0.25f, 0f, 0.25f);

		return Ship.TransformPoint(LocalPlacementPos);
	}

	/// <summary>
	/// Mass-weighted average of world positions. Masses 1 at x = 0 and 3 at x = 4 give (0 + 12) / 4
	/// = 3.
	/// </summary>
	public static Vector3 GetCenterOfMass(ModuleCore[] Modules)
	{
		float TotalMass = 0f;
		Vector3 WeightCenterPos = Vector3.zero;

		foreach (ModuleCore TestModule in Modules)
		{
			TotalMass += TestModule.Mass;
			WeightCenterPos += TestModule.Mass * TestModule.transform.position;
		}

		return WeightCenterPos / TotalMass;
	}

	//Стыковка с Shipyard
	[RPC]
	public void RequestToBuildDockingPortToOtherDockingPort(int OtherDockingPortID, int PrefabID)
	{
		// The server allocates the root and module IDs once and broadcasts them, so every peer
		// builds the docked ship with matching IDs.
		int IDForRoot = IdAllocator.Global.Allocate();
		int IDForDockingport = IdAllocator.Global.Allocate();
		GetComponent<NetworkView>().RPC("BuildDockingPortToOtherDockingPort", RPCMode.All, OtherDockingPortID, PrefabID, IDForRoot, IDForDockingport);
		GameManager.Global.ReallocateSpecificObject(IDForRoot);
	}

	/// <summary>
	/// Every peer creates a root at the other port's pose and velocity, parents the new port to it,
	/// and links the two ports directly. It then hands the new port's collider to every radar on
	/// the other ship.
	/// </summary>
	[RPC]
	public void BuildDockingPortToOtherDockingPort(int OtherDockingPortID, int PrefabID, int IDForRoot, int IDForDockingport)
	{
		DockingPort OtherDockingPort = NetworkUtility.FindObjectWithID(OtherDockingPortID).GetComponent<DockingPort>();
		Rigidbody ShipRoot = Instantiate(EmptyShipRootPrefab, OtherDockingPort.transform.position, OtherDockingPort.transform.rotation);
		ShipRoot.velocity = OtherDockingPort.transform.root.GetComponent<Rigidbody>().velocity;
		ShipRoot.GetComponent<ObjectID>().ID = IDForRoot;

		ModuleCore DockingPortModule = Instantiate(SpawnWindow.Global.Objects[PrefabID], OtherDockingPort.transform.position, OtherDockingPort.transform.rotation);
		DockingPortModule.transform.parent = ShipRoot.transform;
		DockingPortModule.RemovePhysicalComponents();

		DockingPortModule.GetComponent<ObjectID>().ID = IDForDockingport;

		ShipRoot.GetComponent<ShipCore>().UpdateParts();


		// Для экономия времени вручную конектить (чтобы не нужно было ждать пока пройдут коллизии). Обязательно ручной конект для доков, 
		// иначе не срабатывает фиксид джоинт

		DockingPortModule.GetComponent<DockingPort>().ConnectToDockingPort(OtherDockingPort);

		Radar[] ExistedRadars = OtherDockingPort.transform.root.GetComponentsInChildren<Radar>();
		foreach (Radar NearRadar in ExistedRadars)
		{
			Collider DockingPortCollider = DockingPortModule.GetComponentInChildren<Collider>();
			NearRadar.DetectCollider(DockingPortCollider);
		}
	}
}
