/*
 * Panel that lists the hotkeys of the selected HotkeyController, one FunctionHotkey row per
 * action.
 */
using UnityEngine;
using System.Collections.Generic;

public class HotkeyControllerCP : ControlPanel {
	
	private HotkeyController PrevHotkeyController;
	private HotkeyController hotkeyController;

	public FunctionHotkey FunctionPrefab;
	public List<FunctionHotkey> CreatedFunctionPrefabs;

	void Update(){
		ConnectToSelected(typeof(HotkeyController));

		// When nothing is selected, hotkeyController keeps the last controller, so the rows stay.
		if(ConnectedTo != null)
			hotkeyController = (HotkeyController)ConnectedTo;

		if(PrevHotkeyController != hotkeyController){
			PrevHotkeyController = hotkeyController;
			Regenerate();
		}
	}

	/// <summary>
	/// Destroys the previous rows, then creates one row per action under Root, with Index set to
	/// the action's position in Actions.
	/// </summary>
	void Regenerate(){
		for(int i=0;i<CreatedFunctionPrefabs.Count;i++){
			Destroy(CreatedFunctionPrefabs[i].gameObject);
		}
		CreatedFunctionPrefabs = new List<FunctionHotkey>();

		for(int i=0;i<hotkeyController.Actions.Length;i++){
			FunctionHotkey newPrefab;
			newPrefab = Instantiate(FunctionPrefab);
			newPrefab.transform.SetParent(Root.transform, false);
			newPrefab.ConnectedTo = hotkeyController;
			newPrefab.Name.text = hotkeyController.Actions[i].Name;
			newPrefab.Index = i;

			CreatedFunctionPrefabs.Add(newPrefab);
		}
	}
}
