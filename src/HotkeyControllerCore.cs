/*
 * Coordinates hotkeys globally. Each frame it sets Active on every HotkeyController in the parts
 * connected to the active ship and shows hover help for hotkey rows. It also runs the rebinding
 * that FunctionHotkey.ChangeHotkey starts by setting ChangeKeyFor and ChangeKeyForIndex.
 */
using UnityEngine;

public class HotkeyControllerCore : MonoBehaviour {

	public static HotkeyControllerCore Global;

	public HotkeyController ChangeKeyFor;
	public int ChangeKeyForIndex;

	public GameObject PressNewKeyLabel;

	// Use this for initialization
	void Awake () {
		Global = this;
	}
	
	// Update is called once per frame
	void Update () {
		// When control is disabled or no ship is active, no controller is activated, so no hotkeys
		// fire that frame.
		if(ShipSwitcher.Global.ActiveShipCore != null && InputEditor.Global.DisableControl == false)
		{
			foreach(ShipCore ship in ShipSwitcher.Global.ActiveShipCore.ConnectedParts)
			{
				if(ship != null)
				{
					HotkeyController[] controllers = ship.GetComponentsInChildren<HotkeyController>();
					foreach(HotkeyController controller in controllers)
					{
						controller.Active = true;
					}
				}
			}
		}

		// The object converts to true when ChangeKeyFor is set, so the prompt shows only while a
		// rebind is waiting.
		PressNewKeyLabel.SetActive(ChangeKeyFor);
	
		if(GuiRaycaster.CursorOn != null)
		{
			FunctionHotkey FH = GuiRaycaster.CursorOn.GetComponent<FunctionHotkey>();
			if(FH != null){

				OnHoverInfoDisplayer.Global.Text = FH.ConnectedTo.Actions[FH.Index].Description;
				OnHoverInfoDisplayer.Global.SetText("<b><i>" + LocalizationCore.GetTextByID(169) + "</i></b>");

				// Holding the right mouse button over a hotkey button starts a rebind for it, from the
				// frame after the press, which OnGUI reads as a cancel.
				if(Input.GetMouseButton(1) && !Input.GetMouseButtonDown(1))
				{
					FH.ChangeHotkey();
				}
			}
		}
	}
	void OnGUI(){
		if(ChangeKeyFor != null)
		{
			bool Ctrl = Input.GetKey(KeyCode.LeftControl);
			bool Shift = Input.GetKey(KeyCode.LeftShift);
			bool Alt = Input.GetKey(KeyCode.LeftAlt);

			// The binding is taken on release of a non-modifier key, together with whichever
			// left-side modifiers are held then. For example, holding Left Ctrl and releasing S
			// gives Ctrl+S.
			if(Input.GetKeyUp(Event.current.keyCode))
			{
				if(Event.current.keyCode != KeyCode.LeftControl && Event.current.keyCode != KeyCode.LeftShift && Event.current.keyCode != KeyCode.LeftAlt)
				{
					// Skipping one frame keeps the controller from acting on the key that was just
					// bound.
					ChangeKeyFor.SkipOneFrame = true;
					ChangeKeyFor.Actions[ChangeKeyForIndex].Hotkey.Ctrl = Ctrl;
					ChangeKeyFor.Actions[ChangeKeyForIndex].Hotkey.Shift = Shift;
					ChangeKeyFor.Actions[ChangeKeyForIndex].Hotkey.Alt = Alt;
					ChangeKeyFor.Actions[ChangeKeyForIndex].Hotkey.keyCode = Event.current.keyCode;
					ChangeKeyFor = null;
					Debug.Log("New hotkey assigned");
				}
			}
			if(Input.GetMouseButtonDown(1))
			{
				// Cancelling also clears the old binding, leaving the action with no key.
				ChangeKeyFor.Actions[ChangeKeyForIndex].Hotkey.Clear();
				ChangeKeyFor =  null;
			}
		}
	}
}
