/*
 * Keeps the game's rebindable controls as two parallel lists, one of action names and one of
 * KeyCodes, where a shared index ties a name to its key. On start it fills in the defaults, lays
 * any saved hotkeys file over them and spawns one options button per entry. A button calls
 * RequestToEditHotkey with its index, and OnGUI then writes the next pressed key into that slot.
 * Update works out DisableControl every frame, and while it is set GetKeyCodeByName returns
 * KeyCode.None, so gameplay ignores keys before the game starts, while a key prompt is up or while
 * a text field has focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputEditor : MonoBehaviour
{
	public static InputEditor Global;
	/// <summary>
	/// Recomputed every frame in Update; it is true only while the selected UI object is an active
	/// InputField.
	/// </summary>
	public static bool InputFieldFocused;

	public GameObject OptionsPanel;
	public GameObject PressEnyKey;
	/// <summary>
	/// Index into Hotkeys of the entry waiting for a new key; a negative value means no rebinding
	/// is in progress, and OnGUI sets it to -1 when a prompt ends.
	/// </summary>
	public int ChangingID;
	/// <summary>
	/// Vertical scroll for the current GUI event, already scaled by ScrollWheelSensitivity; it is
	/// zero outside scroll events.
	/// </summary>
	public float ScrollWheelDelta;



	[Header("Control Conditions")]
	public bool DisableControl;
	public bool GameStarted;
	public bool ChatActive;
	public bool HotkeyChanging;
	public bool ShipNameChanging;
	public bool PopupTextEditorActive;
	public GameObject ShipNameChanger;



	[Header("Hotkeys")]
	public List<string> HotkeysNames;
	public List<KeyCode> Hotkeys;



	[Header("GUI")]
	public List<Transform> Buttons;
	public Transform ButtonsPrefab;



	[Header("Scroll Wheel")]
	public float ScrollWheelSensitivity = 0.05f;




	private void Awake()
	{
		Global = this;
	}




	private void Start()
	{
		// Defaults are set first so that a saved file with fewer entries than the current list
		// leaves the missing slots at their default keys, because LoadHotkeys overwrites only the
		// indexes it reads.
		DefaultHotkeys();

		if (BinarySaver.Load("./Saves/Configuration.hotkeys") != null)
		{
			LoadHotkeys();
		}
		else
		{
			DefaultHotkeys();
			// With no saved file, the defaults are written out so the next start finds a file to
			// load.
			SaveHotkeys();
		}

		// Buttons are spawned after the lists are final, because each button reads its key text
		// while it is created.
		SpawnButtons();
	}




	private void Update()
	{
		InputFieldFocused = false;
		if (EventSystem.current.currentSelectedGameObject != null &&
			EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() != null &&
			EventSystem.current.currentSelectedGameObject.activeInHierarchy)
		{
			InputFieldFocused = true;
		}

		GameStarted = GameManager.Global.GameStarted;
		HotkeyChanging = HotkeyControllerCore.Global.PressNewKeyLabel.activeInHierarchy;
		// For example, with the game started, no key prompt showing and a chat field focused,
		// DisableControl is true.
		DisableControl = !GameStarted || HotkeyChanging || InputFieldFocused;
	}




	private void OnGUI()
	{
		// A rebind stays pending across GUI passes until a real key press arrives, and the prompt
		// object is kept visible meanwhile.
		if (ChangingID >= 0)
		{
			PressEnyKey.SetActive(true);
			// Only a pass that carries the pressed key counts: layout and repaint passes and mouse
			// clicks have no keyCode.
			if (Input.anyKeyDown && Event.current.keyCode != KeyCode.None)
			{
				// Escape ends the prompt without changing the binding; any other key is stored in
				// the slot and the button's label is refreshed.
				if (!Input.GetKeyDown(KeyCode.Escape) && !Input.GetKeyDown(KeyCode.None))
				{
					Hotkeys[ChangingID] = Event.current.keyCode;
					Buttons[ChangingID].GetComponent<InputEditorButtons>().UpdateText();
				}

				PressEnyKey.SetActive(false);
				// Reset to -1 in both cases, so later key presses are not captured.
				ChangingID = -1;
			}
		}

		// Cleared on every GUI event, so only the scroll event's own pass carries a value; for a
		// delta.y of 3 and a sensitivity of 0.05 it is 0.15.
		ScrollWheelDelta = 0;

		Event current = Event.current;
		if (current.type == EventType.ScrollWheel)
		{
			ScrollWheelDelta = current.delta.y * ScrollWheelSensitivity;
		}
	}




	public void RequestToEditHotkey(int ID)
	{
		ChangingID = ID;
	}




	private void SpawnButtons()
	{
		for (int i = 0; i < Hotkeys.Count; i++)
		{
			// Button i gets ID i, so button indexes line up with Hotkeys only when Buttons starts
			// empty.
			Buttons.Add(Instantiate(ButtonsPrefab));
			Buttons[i].SetParent(OptionsPanel.transform, false);
			Buttons[i].GetComponent<InputEditorButtons>().ID = i;
			Buttons[i].GetComponent<InputEditorButtons>().UpdateText();
		}
	}




	// Hotkeys GUI update
	public void RefreshButtons()
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			Buttons[i].GetComponent<InputEditorButtons>().UpdateText();
		}
	}




	public KeyCode GetKeyCodeByName(string Name)
	{
		// While controls are disabled every lookup reports no key, so callers comparing against
		// input see nothing bound.
		if (DisableControl)
		{
			return KeyCode.None;
		}

		// Unknown names also yield KeyCode.None, the same value used for actions left unbound by
		// default.
		int ID = HotkeysNames.IndexOf(Name);
		if (ID == -1)
		{
			return KeyCode.None;
		}

		return Hotkeys[ID];
	}



	// saves hotkeys
	public void SaveHotkeys()
	{
		Debug.Log("Hotkeys saved");
		FileBrowser.CheckDirectory();

		string Output = string.Empty;
		foreach (var code in Hotkeys)
		{
			// Each key is written as its integer enum value followed by a space, so keys with
			// values 119 and 97 give "119 97 " with a trailing space.
			Output += (int)code + " ";
		}

		FileBrowser.CheckDirectory();
		BinarySaver.Save(Output, "./Saves/Configuration.hotkeys");
	}




	// loads hotkeys
	public void LoadHotkeys()
	{
		Debug.Log("Settings: Hotkeys loaded");

		FileBrowser.CheckDirectory();

		// decode raw data
		string RawData = BinarySaver.Load("./Saves/Configuration.hotkeys").ToString();
		// Splitting "119 97 " on spaces yields "119", "97" and an empty last element, which the
		// loop bound of Length-1 skips.
		string[] ValuesArray = RawData.Split(' ');

		List<KeyCode> TempHotkeys = new List<KeyCode>();

		// convert loaded hotkeys from raw to KeyCode's
		for (int i = 0; i < ValuesArray.Length-1; i++)
		{
			// Every entry is parsed before any slot is touched, so a non-numeric entry throws here
			// and leaves Hotkeys unchanged.
			TempHotkeys.Add((KeyCode)int.Parse(ValuesArray[i]));
		}

		// overwrite hotkeys
		for (int i = 0; i < TempHotkeys.Count; i++)
		{
			// Only as many slots as the file holds are replaced; the rest keep their current keys.
			Hotkeys[i] = TempHotkeys[i];
		}
	}



	public void DefaultHotkeys()
	{
		Debug.Log("Settings: Hotkeys set to default");
		// The lists are rebuilt from scratch, and the order of the adds fixes each action's index,
		// which buttons and the saved file rely on, so new actions belong at the end.
		Hotkeys = new List<KeyCode>();
		HotkeysNames = new List<string>();

		Hotkeys.Add(KeyCode.W);
		HotkeysNames.Add("Up");

		Hotkeys.Add(KeyCode.A);
		HotkeysNames.Add("Left");
		
		Hotkeys.Add(KeyCode.S);
		HotkeysNames.Add("Down");
		
		Hotkeys.Add(KeyCode.D);
		HotkeysNames.Add("Right");
		
		Hotkeys.Add(KeyCode.Q);
		HotkeysNames.Add("Left Shift");
		
		Hotkeys.Add(KeyCode.E);
		HotkeysNames.Add("Right Shift");
		
		Hotkeys.Add(KeyCode.B);
		HotkeysNames.Add("Build Menu");
		
		Hotkeys.Add(KeyCode.R);
		HotkeysNames.Add("Lock RCS");
		
		Hotkeys.Add(KeyCode.T);
		HotkeysNames.Add("Focus view");
		
		Hotkeys.Add(KeyCode.Z);
		HotkeysNames.Add("Rotate locker");
		
		Hotkeys.Add(KeyCode.X);
		HotkeysNames.Add("Deconstruction");
		
		Hotkeys.Add(KeyCode.C);
		HotkeysNames.Add("Show Connectors");
		
		Hotkeys.Add(KeyCode.F);
		HotkeysNames.Add("Show Storages");
		
		Hotkeys.Add(KeyCode.V);
		HotkeysNames.Add("Show Joints");
		
		Hotkeys.Add(KeyCode.LeftControl);
		HotkeysNames.Add("Rotate build");
		
		Hotkeys.Add(KeyCode.G);
		HotkeysNames.Add("Show velocity");
		
		Hotkeys.Add(KeyCode.N);
		HotkeysNames.Add("Reset pan");
		
		Hotkeys.Add(KeyCode.Return);
		HotkeysNames.Add("Chat");
		
		Hotkeys.Add(KeyCode.Comma);
		HotkeysNames.Add("Zoom in");
		
		Hotkeys.Add(KeyCode.Period);
		HotkeysNames.Add("Zoom out");

		// KeyCode.None leaves an action unbound until the player assigns it a key.
		Hotkeys.Add(KeyCode.None);
		HotkeysNames.Add("Previous ship");

		Hotkeys.Add(KeyCode.None);
		HotkeysNames.Add("Next ship");

		Hotkeys.Add(KeyCode.None);
		HotkeysNames.Add("Camera Pan");
		
		Hotkeys.Add(KeyCode.None);
		HotkeysNames.Add("Camera Rotate");

		Hotkeys.Add(KeyCode.F11);
		HotkeysNames.Add("Turn off GUI");

		Hotkeys.Add(KeyCode.H);
		HotkeysNames.Add("Show HP bars");

		Hotkeys.Add(KeyCode.None);
		HotkeysNames.Add("Stabilize orbit");
	}



	/// <summary>
	/// Turns a KeyCode name into a shorter label for the options buttons; "Alpha5" becomes "5", and
	/// names not listed, such as "W", come back unchanged.
	/// </summary>
	public string ConvertKeyCodeName(string OriginalName)
	{
		if (OriginalName == "Return")
		{
			OriginalName = "Enter";
		}

		if (OriginalName == "Comma")
		{
			OriginalName = "<";
		}

		if (OriginalName == "Period")
		{
			OriginalName = ">";
		}

		if (OriginalName == "LeftControl")
		{
			OriginalName = "Left control";
		}

		// numbers
		if (OriginalName == "Alpha0")
		{
			OriginalName = "0";
		}

		if (OriginalName == "Alpha1")
		{
			OriginalName = "1";
		}

		if (OriginalName == "Alpha2")
		{
			OriginalName = "2";
		}

		if (OriginalName == "Alpha3")
		{
			OriginalName = "3";
		}

		if (OriginalName == "Alpha4")
		{
			OriginalName = "4";
		}

		if (OriginalName == "Alpha5")
		{
			OriginalName = "5";
		}

		if (OriginalName == "Alpha6")
		{
			OriginalName = "6";
		}

		if (OriginalName == "Alpha7")
		{
			OriginalName = "7";
		}

		if (OriginalName == "Alpha8")
		{
			OriginalName = "8";
		}

		if (OriginalName == "Alpha9")
		{
			OriginalName = "9";
		}

		return OriginalName;
	}
}
