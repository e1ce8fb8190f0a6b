/*
 * Tracks which module or planet the cursor hovers and which is selected, in static fields that
 * other code reads directly, and moves draggable handles under the cursor. CameraController calls
 * DoRayCast once per frame after positioning the camera. DoRayCast resolves clicks, recomputes
 * hover, raycasts again for drag handles, projects the cursor onto the y = 0 plane and applies any
 * drag. Update reads that state to drop selections that became invisible and to show either a
 * world-space box or a screen-following marker for hovered and selected objects.
 */
using UnityEngine;

public class SelectionManager : MonoBehaviour {


	public static SelectionManager Global;

	public static Transform Selected;
	public static GameObject SelectedObject;

	public static ModuleCore SelectedModuleCore;
	
	public static Transform HoverOn;
	public static ModuleCore HoverModuleCore;
	public static Planet HoveredPlanet;
	public static Planet SelectedPlanet;
	public Transform PlanetSelectionObject;

	bool ShowPlanetSelector;
	bool ShowPlanetSelectorPrev;


	Transform PreviousSelection;
	/// <summary>
	/// True for one DoRayCast call after Selected changes, then false again.
	/// </summary>
	public static bool SelectionChanged;
	/// <summary>
	/// Cursor position projected onto the y = 0 plane; dragged objects are moved to it.
	/// </summary>
	public static Vector3 CursorPos;
	public static RaycastHit CursorHit;
	public AudioClip SelectionSound;
	public static Ray CursorRay;
	public static bool HitSomething;
	
	public static RaycastHit GuiRaycastHit;
	public static bool GuiHit;
	public LayerMask IgnoredLayers;
	public DragableObject DraggedObject;
	public DragableObject HoveredObject;

	[Header("Selector frames")]
	public GameObjectActivator ActivatorHoverFrame;
	public GameObjectActivator ActivatorSelectedFrame;
	public GameObjectActivator ActivatorHoverGUI;
	public GameObjectActivator ActivatorSelectedGUI;

	void Awake()
	{
		Global = this;
		// These layers are excluded from the main cursor raycast through the inverted mask.
		IgnoredLayers = LayerMask.GetMask(new string[]{"TargetFinder", "ModulePreview", "Shield"});
	}
	
	public static void ClearSelection()
	{
		Selected = null;
		SelectedObject = null;
		SelectedModuleCore = null;
		SelectedPlanet = null;
	}

	/// <summary>
	/// Plays the selection sound even when Target is null and always clears the planet selection,
	/// so a caller that needs both must set SelectedPlanet afterwards.
	/// </summary>
	public void SelectObject(Transform Target)
	{
		Selected = Target;

		if (Selected != null)
		{
			SelectedObject = Selected.gameObject;
			SelectedModuleCore = Selected.GetComponentInParent<ModuleCore>();
		}
		else
		{
			SelectedObject = null;
			SelectedModuleCore = null;
		}

		AudioManager.Global.Play(SelectionSound, 0.5f);

		SelectedPlanet = null;
	}

	
	public void DoRayCast()
	{
		CursorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		HitSomething = Physics.Raycast(CursorRay, out CursorHit, Mathf.Infinity, ~IgnoredLayers.value);
		
		// Clicks are resolved against HoverOn and HoveredPlanet from the previous call, since both
		// are cleared and recomputed only afterwards. Over GUI, while a preview object exists or
		// while a drag handle is hovered, clicks are ignored and the hit is discarded, so nothing
		// is hovered.
		if(!GuiRaycaster.CursorOnGUI && EditorSystem.Global.PreviewObject == null && HoveredObject == null)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (HoverOn != null)
				{
					SelectObject(HoverOn);
				}

				// A click while both a module and a planet are hovered selects both, because
				// SelectObject has already cleared the planet.
				if (HoveredPlanet != null)
				{
					SelectedPlanet = HoveredPlanet;
					Debug.Log("Planet selected");
				}

				if (HoverOn == null && HoveredPlanet == null)
				{
					// Clicking empty space clears the whole selection.
					ClearSelection();
				}
			}
		}
		else
		{
			HitSomething = false;
		}

		HoverOn = null;
		HoverModuleCore = null;

		ShowPlanetSelector = false;
		HoveredPlanet = null;

		if(HitSomething)
		{
			ModuleCore CursorModule = CursorHit.collider.transform.GetComponentInParent<ModuleCore>();
			
			// Only modules that report themselves visible can be hovered.
			if(CursorModule != null && CursorModule.GetIsVisible())
			{
				HoverOn = CursorModule.transform;
				HoverModuleCore = CursorModule;
			}

			// Planet hover also needs orbital mechanics on, the game started and the hit collider
			// on layer 17; it turns on the planet selector too.
			if (GameManager.Global.OrbitalMechanics && GameManager.Global.GameStarted && CursorHit.collider.gameObject.layer == 17)
			{
				HoveredPlanet = CursorHit.collider.GetComponentInParent<Planet>();
				ShowPlanetSelector = true;
			}
		}
		
		// NameToLayer returns a layer index, held here in LayerMask variables; each .value is that
		// index, shifted into a bit for the handle raycast mask.
		LayerMask ModuleJointLayer = LayerMask.NameToLayer("ModuleJoint");
		LayerMask ConnectorLayer = LayerMask.NameToLayer("Connector");
		LayerMask GUILayer = LayerMask.NameToLayer("UI");
		
		GuiHit = Physics.Raycast(CursorRay, out GuiRaycastHit, Mathf.Infinity, (1 << ModuleJointLayer.value) | (1 << ConnectorLayer.value) | (1 << GUILayer.value));

		SelectionChanged = false;
		if(PreviousSelection != Selected)
		{
			PreviousSelection = Selected;
			SelectionChanged = true;
		}
		
		// The distance is height over the sine of the ray's angle below horizontal: at height 100
		// and 30 degrees below horizontal, Angle is 60, CursorAngle 30, and the length is 100 /
		// 0.5 = 200. The direction is rebuilt from the centred viewport position with x divided by
		// 1.2 and y by 2, then the point is flattened to y = 0.
		float CurrentHeight = Camera.main.transform.position.y;
		
		float Angle = Vector3.Angle (CursorRay.direction, Vector3.down);
		
		float CursorAngle = 90 - Angle;
		
		float NewSideLength = CurrentHeight/(Mathf.Sin(CursorAngle * Mathf.Deg2Rad));

		Vector2 GuiMousePos = GameUtility.GetMouseViewportPosCentered();
		
		CursorPos = Camera.main.transform.position + Camera.main.transform.TransformDirection(new Vector3 (GuiMousePos.x /1.2f, GuiMousePos.y /2f, 1)).normalized * NewSideLength;
		CursorPos.y = 0;
		
		if(HoverOn)
		{
			// DontRequireReceiver lets objects without a handler ignore these per-frame messages.
			HoverOn.BroadcastMessage("OnObjectHovered", SendMessageOptions.DontRequireReceiver);
		}
		
		if(Selected)
		{
			Selected.BroadcastMessage("OnObjectSelected", SendMessageOptions.DontRequireReceiver);
		}

		// Hover over a drag handle is recomputed on each call from the handle raycast.
		HoveredObject = null;
		
		if(GuiHit)
		{
			HoveredObject = GuiRaycastHit.collider.GetComponent<DragableObject>();
		}

		if(HoveredObject != null)
		{
			OnHoverInfoDisplayer.Global.SetText("LMB - Drag");
			if(Input.GetMouseButtonDown(0))
			{
				HoveredObject.DragPhase = true;
				DraggedObject = HoveredObject;
			}

		}

		// On each call, the dragged handle moves ConnectedObject to CursorPos, or in rotate mode
		// turns ConnectedObject's root to face it. When a NetworkView is present, the point is
		// sent to the server by RPC instead. Releasing the left button ends the drag.
		if(DraggedObject != null)
		{

			if(DraggedObject.RotateMode)
			{
				if(DraggedObject.transform.parent.GetComponent<NetworkView>() != null)
				{
					DraggedObject.transform.parent.GetComponent<NetworkView>().RPC("SetLookAt", RPCMode.Server, CursorPos);
				}
				else
				{
					DraggedObject.ConnectedObject.root.LookAt(CursorPos);
				}
			}
			else
			{
				if(DraggedObject.GetComponent<NetworkView>() != null)
				{
					DraggedObject.GetComponent<NetworkView>().RPC("SetPosition", RPCMode.Server, CursorPos);
				}
				else
				{
					DraggedObject.ConnectedObject.position = CursorPos;
				}

			}

			if (Input.GetMouseButtonUp(0))
			{
				DraggedObject.DragPhase = false;
				DraggedObject = null;
			}
		}

	}
	

	/// <summary>
	/// Drops the selection when its module stops being visible, unless it is a station or its root
	/// has VisibleOnRadar with ForRadar off.
	/// </summary>
	void Update () 
	{
		if(SelectedModuleCore != null)
		{
			bool IsStation = false;
			CoreAI ModuleCoreAI = SelectedModuleCore.GetComponent<CoreAI>();

			if(ModuleCoreAI != null)
			{
				if (ModuleCoreAI.isStation)
				{
					IsStation = true;
				}
			}

			bool IsPlanet = false;
			VisibleOnRadar ModuleCoreRadar = SelectedModuleCore.transform.root.GetComponent<VisibleOnRadar>();

			if (ModuleCoreRadar != null)
			{
				if (ModuleCoreRadar.ForRadar == false)
				{
					IsPlanet = true;
				}
			}
			
			if(!SelectedModuleCore.GetIsVisible() && !IsStation && !IsPlanet)
			{
				ClearSelection();
			}
		}

		// The selector is activated or deactivated only when the flag changes, then placed on the
		// hovered planet and scaled to its Radius plus 10.
		if(ShowPlanetSelectorPrev != ShowPlanetSelector)
		{
			ShowPlanetSelectorPrev = ShowPlanetSelector;
			PlanetSelectionObject.gameObject.SetActive(ShowPlanetSelector);
		}
		
		if(ShowPlanetSelector)
		{
			PlanetSelectionObject.position = HoveredPlanet.transform.position;
			PlanetSelectionObject.localScale = Vector3.one * (HoveredPlanet.Radius + 10f);
		}

		// All four markers are hidden first, so only the ones chosen below show this frame.
		ActivatorHoverFrame.Show = false;
		ActivatorSelectedFrame.Show = false;

		ActivatorHoverGUI.Show = false;
		ActivatorSelectedGUI.Show = false;

		if(Selected != null)
		{
			// Beyond 10 units from the camera, a screen-following GUI marker is used. Closer, a
			// world frame is placed at the bounds centre converted to world space and scaled to
			// twice the extents, which is the full box size.
			if(Vector3.Distance(Camera.main.transform.position, Selected.position) > 10)
			{
				ActivatorSelectedGUI.Target.GetComponent<ScreenFollow>().Target = Selected;
				ActivatorSelectedGUI.Show = true;
			}
			else
			{
				if(SelectedModuleCore != null)
				{
					ActivatorSelectedFrame.Target.transform.position = Selected.TransformPoint(SelectedModuleCore.bounds.center);
					ActivatorSelectedFrame.Target.transform.rotation = Selected.rotation;
					ActivatorSelectedFrame.Target.transform.localScale = SelectedModuleCore.bounds.extents * 2;
					ActivatorSelectedFrame.Show = true;
				}
			}
		}

		if(HoverOn != null)
		{
			// Hover follows the same 10-unit rule and also sets cursor type 1.
			if(Vector3.Distance(Camera.main.transform.position, HoverOn.position) > 10)
			{
				ActivatorHoverGUI.Target.GetComponent<ScreenFollow>().Target = HoverOn;
				ActivatorHoverGUI.Show = true;
			}
			else
			{
				ActivatorHoverFrame.Target.transform.position = HoverOn.TransformPoint(HoverOn.GetComponent<ModuleCore>().bounds.center);
				ActivatorHoverFrame.Target.transform.rotation = HoverOn.rotation;
				ActivatorHoverFrame.Target.transform.localScale = HoverOn.GetComponent<ModuleCore>().bounds.extents * 2;
				ActivatorHoverFrame.Show = true;
			}

			CursorManager.Global.CursorType = 1;
		}
	}
	

	/// <summary>
	/// In the scene view, draws a line from the camera to CursorPos and a flat 1 × 1 box there.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.DrawLine(Camera.main.transform.position, CursorPos);
		Gizmos.DrawWireCube(CursorPos, new Vector3(1, 0, 1));
	}
	
}
