/*
 * Drives the build menu: one button per module prefab in Objects, sorted into category panels and
 * locked by reputation outside sandbox mode. The window opens for the active ship's engineering
 * bay, for a selected faction-2 shipyard through EditorSystem, or freely in sandbox mode. Update
 * hides it again when none of these applies. The buttons are generated the first time the window
 * is shown, and hovering one feeds its prefab to ModuleInfoPanel.
 */
using UnityEngine;
using UnityEngine.UI;


public class SpawnWindow : MonoBehaviour
{
	public static SpawnWindow Global;
	public EngineeringBay engineeringBay;
	public bool ListGenerated;
	public bool Show;
	public GameObject RootGUI;

	[Header ("Categories")]
	public ModuleBuildCategory[] Categories;
	public Color[] CategoryColor;

	[Header ("Modules")]
	public ModuleBuildButton IconPrefab;
	public ModuleBuildButton[] GeneratedButtons;
	public ModuleCore[] Objects;
	ModuleBuildButton PrevHoveredModuleBuildButton;

	void Awake ()
	{
		Global = this;
		// Each prefab's PrefabID is its index in Objects, the same index that buttons carry as
		// ModuleID and that StartBuild receives.
		for (int it = 0; it < Objects.Length; it++) {
			Objects [it].GetComponent<ModuleCore> ().PrefabID = it;
            Objects[it].GetComponent<ModuleCore>().CurBuildPoints = Objects[it].GetComponent<ModuleCore>().MaxBuildPoints;
        }
	}

	public void UpdateNamesLocalization ()
	{
	}



	void Start ()
	{
		for (int i = 0; i < Objects.Length; i++) {
			Objects [i].GetComponent<ModuleCore> ().CalculatePrice ();
			Objects [i].GetComponent<ModuleCore> ().UpdateModuleInfo ();
		}
	}

	public void Switch ()
	{
		Show = !Show;
		UpdateButtonsVisibility ();
		if (!Show) {
            // Closing the window always clears any NPC shipyard construction.
            EditorSystem.Global.ConstructionByNPCShipyard = null;
        }
	}

	public void SetShow (bool NewState)
	{
		Debug.Log ("Build Window closed by X button");
		Show = NewState;
		engineeringBay = null;
        if (NewState == false)
        {
            EditorSystem.Global.ConstructionByNPCShipyard = null;
        }
	}

	public void SwitchForEngineeringBay (EngineeringBay ForEngineeringBay)
	{
		if (ForEngineeringBay == null) {
			Debug.LogError ("Can't be bull");
			return;
		}
		// Calling again for the bay that is already open closes the menu, while a different bay
		// takes it over.
		if (engineeringBay != ForEngineeringBay) {
			Debug.Log ("Open build menu for: " + ForEngineeringBay, ForEngineeringBay.gameObject);
			engineeringBay = ForEngineeringBay;
			Show = true;
		} else {
			Debug.Log ("Build menu already opened for: " + ForEngineeringBay + ", close it", ForEngineeringBay.gameObject);
			engineeringBay = null;
			Show = false;
		}
	}

	public void TryToSwitchBuildMenu ()
	{
		Debug.Log ("TryToSwitchBuildMenu ()");
        if (SelectionManager.Selected != null)
        {
            // A selected object whose root holds a faction-2 engineering bay takes priority, and
            // the menu opens for that shipyard instead of the player's ship.
            EngineeringBay ClickedShipyard = SelectionManager.Selected.root.GetComponentInChildren<EngineeringBay>();
            if (ClickedShipyard != null)
            {
                if (ClickedShipyard.moduleCore.Faction == 2)
                {
                    EditorSystem.Global.ConstructionByNPCShipyard = ClickedShipyard;
                    Global.Switch();
                    engineeringBay = null;
                    return;
                }
            }
        }
		// Outside sandbox mode, the active ship needs its own engineering bay; otherwise a
		// notification is shown.
		if (GameManager.Global.SandboxMode == false) {
			if (ShipSwitcher.Global.ActiveShipCore != null) {
				EngineeringBay EngineeringBayOnBoard = ShipSwitcher.Global.ActiveShipCore.GetComponentInChildren<EngineeringBay> ();
				if (EngineeringBayOnBoard != null) {
					SwitchForEngineeringBay (EngineeringBayOnBoard);
                    EditorSystem.Global.ConstructionByNPCShipyard = null;
                } else {
					NotificationManager.Global.MakeNotification (LocalizationCore.GetTextByID (197), LocalizationCore.GetTextByID (198), 3, null);
				}
			}
		} else {
			Switch ();
            EditorSystem.Global.ConstructionByNPCShipyard = null;
        }

		UpdateButtonsVisibility ();
	}

	void Update ()
	{
        // Show is cleared every frame unless a shipyard, a bay or sandbox mode keeps the window
        // open.
        if (EditorSystem.Global.ConstructionByNPCShipyard == null && engineeringBay == null && !GameManager.Global.SandboxMode)
        {
            Show = false;
        }

        if (engineeringBay != null)
        {
            engineeringBay.ShowRadiusCircle = true;
        }

		if (Input.GetKeyDown (InputEditor.Global.GetKeyCodeByName ("Build Menu"))) {
			TryToSwitchBuildMenu ();
		}
		if (RootGUI.activeSelf != Show) {
			RootGUI.SetActive (Show);
		}
		if (Show) {
			// The list is generated on first show only, guarded by ListGenerated.
			if (ListGenerated == false) {
				ListGenerated = true;
				GenerateList ();
				UpdateButtonsVisibility ();
			}
		}

		ModuleBuildButton NewHovered = null;
		if (GuiRaycaster.CursorOn != null) {
			NewHovered = GuiRaycaster.CursorOn.GetComponentInParent<ModuleBuildButton> ();
		}
		// The info panel is updated only when the hovered button changes.
		if (PrevHoveredModuleBuildButton != NewHovered) {
			PrevHoveredModuleBuildButton = NewHovered;
			if (NewHovered != null) {
				ModuleInfoPanel.Global.ConnectedModule = Objects [NewHovered.ModuleID];
				ModuleInfoPanel.Global.RegenerateValueLines ();
			} else {
				ModuleInfoPanel.Global.ConnectedModule = null;
			}
		}
	}

	public void StartBuild (int ModuleID)
	{
		// Weapons go through WeaponAttacher and other modules through EditorSystem.
		if (Objects [ModuleID].IsWeapon == false) {
			EditorSystem.Global.BeginBuild (ModuleID);
		} else {
			WeaponAttacher.Global.BeginAttach (ModuleID);
		}
	}

	public void GenerateList ()
	{
		float OldSizeX = RootGUI.GetComponent<RectTransform> ().sizeDelta.x;
		// The window height is set to 70% of the screen; for example, 1080 pixels gives 756.
		RootGUI.GetComponent<RectTransform> ().sizeDelta = new Vector2 (OldSizeX, Screen.height * 0.7f);
		
		GeneratedButtons = new ModuleBuildButton[Objects.Length];
		for (int i = 0; i < Objects.Length; i++) {
			GeneratedButtons [i] = Instantiate (IconPrefab);
			int CategoryId = Objects [i].GetComponent<ModuleCore> ().Category;
			Transform GenerateIn = Categories [CategoryId].Content.transform;
			GeneratedButtons [i].transform.SetParent (GenerateIn, false);
			GeneratedButtons [i].AssignID (i);
		}
		UpdateButtonsVisibility ();
	}

	public void UpdateButtonsVisibility ()
	{
		for (int i = 0; i < GeneratedButtons.Length; i++) {
			bool NewState = true;
			ModuleCore M = Objects [GeneratedButtons [i].ModuleID];

			// A module stays locked while reputation is at or below its threshold, so reputation 5
			// against threshold 5 is locked; sandbox mode unlocks everything.
			if (GameManager.Global.Reputation <= M.LevelThreshold) {
				NewState = false;
			}
			if (GameManager.Global.SandboxMode) {
				NewState = true;
			}
			// Hidden and station-part buttons are deactivated here, and this method doesn't
			// reactivate them.
			if (M.HideInBuildList) {
				GeneratedButtons [i].gameObject.SetActive (false);
			}
			if (M.IsStationPart) {
				GeneratedButtons [i].gameObject.SetActive (false);
			}
			if (NewState) {
				GeneratedButtons [i].LockIcon.gameObject.SetActive (false);
				GeneratedButtons [i].IconTexture.color = Color.white;
				GeneratedButtons [i].Locked = false;
			} else {
				GeneratedButtons [i].LockIcon.gameObject.SetActive (true);
				GeneratedButtons [i].IconTexture.color = new Color (1, 1, 1, 0.25f);
				GeneratedButtons [i].Locked = true;
			}
		}
	}
}
