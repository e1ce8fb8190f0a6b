/*
 * Each frame, connects to the selected PowerGenerator; the toggle is used to turn it on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerGeneratorCP : ControlPanel {

	public PowerGenerator powerGenerator;
	public Toggle ActiveToggle;

	void Update () 
	{
		ConnectToSelected(typeof(PowerGenerator));

		if (ConnectedTo != null)
		{
			powerGenerator = (PowerGenerator)ConnectedTo;

			// The toggle is resynced from the generator on each left click, so it reflects changes
			// made elsewhere.
			if (Input.GetMouseButtonDown(0)){ActiveToggle.isOn = powerGenerator.Active;}
		}
	}

	/// <summary>
	/// Called by the toggle; writes to the generator connected in the last Update.
	/// </summary>
	public void SetActive(bool NewValue)
	{
		powerGenerator.Active = NewValue;
	}
}
