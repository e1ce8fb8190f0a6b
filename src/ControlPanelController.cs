/*
 * Each frame, Root is shown only while something is selected. When the selection changes,
 * moduleInterfaceGUI is pointed at the selection's ModuleInterface and regenerated, or hidden and
 * cleared if there is none.
 */
using UnityEngine;

public class ControlPanelController : MonoBehaviour 
{
	public GameObject Root;
	public ModuleInterfaceGUI moduleInterfaceGUI;

	// Update is called once per frame
	void Update () 
	{
		Root.SetActive(SelectionManager.Selected);

		if (SelectionManager.SelectionChanged && SelectionManager.Selected != null)
		{
			var ModuleInterface = SelectionManager.Selected.GetComponentInChildren<ModuleInterface> ();

			if (ModuleInterface != null) 
			{
				moduleInterfaceGUI.gameObject.SetActive (true);
				moduleInterfaceGUI.ConnectedTo = ModuleInterface;
				moduleInterfaceGUI.Regenerate ();
			}
			else 
			{
				moduleInterfaceGUI.gameObject.SetActive (false);
				moduleInterfaceGUI.ConnectedTo = null;
			}
		}
	}
}
