/*
 * Draws one hotkey row for an action of a HotkeyController and runs that action on click, or every
 * frame while held for repeating actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class FunctionHotkey : MonoBehaviour {

	public HotkeyController ConnectedTo;
	public int Index;

	public bool Holded;

	public Text Name;
	public Text Key;
	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	void Update () {

		// An unbound key gives an empty name, so the label then shows only the action name.
		string Key = ConnectedTo.Actions[Index].Hotkey.GetName();
		if(Key != string.Empty)
		{
			Key = " <color=#f2c31f>(" + InputEditor.Global.ConvertKeyCodeName(Key) + ")</color>";
		}
		Name.text = ConnectedTo.Actions[Index].Name + Key;

		// Holded repeats the action every frame until the left mouse button is released.
		if(Holded){
			ConnectedTo.CallFunctionWithIndex(Index);
			if(Input.GetMouseButtonUp(0))
				Holded = false;
		}
	}
	public void CallFunction(){
		ConnectedTo.CallFunctionWithIndex(Index);
	}

	public void OnPointerDown(){
		if(ConnectedTo.Actions[Index].Repeating && Input.GetMouseButtonDown(0))
			Holded = true;
	}

	public void ChangeHotkey(){
		HotkeyControllerCore.Global.ChangeKeyFor = ConnectedTo;
		HotkeyControllerCore.Global.ChangeKeyForIndex = Index;
		Debug.Log("Begin change hotkey");
	}
}
