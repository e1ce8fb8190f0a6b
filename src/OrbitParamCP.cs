/*
 * Shows the orbit parameters of one OrbitTrajectory. Start calls FixedUpdate once so the texts are
 * filled before the first physics step. FixedUpdate rewrites the values and destroys the panel
 * once the trajectory is gone. Update keeps the trajectory rendering and makes the pin toggle
 * match its DontRemoveOnDeselection flag.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class OrbitParamCP : MonoBehaviour {

	public OrbitTrajectory ConnectedTo;
	[Header ("GUI links")]
	public Text Trajectory;
	public Text Position;
	public Text Apoapsis;
	public Text Periapsis;
	public Text Eccentricity;
	public Text Period;
	public Text Velocity;
	public Text AngularVelocity;
	public Toggle PinButton;

	void Start()
	{
		FixedUpdate();
	}
	
	void Update () 
	{
		ConnectedTo.Render = true;
		// The toggle follows the trajectory's flag rather than the other way round; PinTrajectory
		// is what flips the flag.
		if (PinButton.isOn != ConnectedTo.DontRemoveOnDeselection)
		{
			PinButton.isOn = ConnectedTo.DontRemoveOnDeselection;
			ConnectedTo.DontRemoveOnDeselection = PinButton.isOn;
		}
	}
	
	void FixedUpdate () 
	{
		if (ConnectedTo == null)
		{
			Destroy(gameObject);
			return;
		}
		
		// Status 0, 1 and 2 set the label and colour; any other value leaves the previous text.
		if (ConnectedTo.OrbitStatus == 0) //Stable Orbit
		{
			Trajectory.text = "STABLE";
			Trajectory.color = GameGUI.Global.ColorGreen;
		}
		if (ConnectedTo.OrbitStatus == 1) //Descending Orbit
		{
			Trajectory.text = "DESCENDING";
			Trajectory.color = GameGUI.Global.ColorRed;
		}
		if (ConnectedTo.OrbitStatus == 2) //Escaping Otbit
		{
			Trajectory.text = "ESCAPING";
			Trajectory.color = GameGUI.Global.ColorYellow;
		}

		// Position is shown from the x and z coordinates only.
		Position.text = Math.Round(ConnectedTo.LocalBodyPosition.x).ToString() + ", "+Math.Round(ConnectedTo.LocalBodyPosition.z).ToString();
		Apoapsis.text = Math.Round(ConnectedTo.Apoapsis).ToString();
		Periapsis.text = Math.Round(ConnectedTo.Periapsis).ToString();
		Eccentricity.text = Math.Round(ConnectedTo.Eccentricity,3).ToString();
		// The period is rounded to an int before being formatted by Utility.IntToTime.
		Period.text = Utility.IntToTime(Mathf.RoundToInt(ConnectedTo.Period));
		Velocity.text = Math.Round(ConnectedTo.OrbitalVelocity,2).ToString();
		// Spin around y is converted from radians to degrees per second: 0.1 rad/s is shown as
		// 5.73.
		AngularVelocity.text = Math.Round(ConnectedTo.GetComponent<Rigidbody>().angularVelocity.y*Mathf.Rad2Deg,3).ToString();
	}

	/// <summary>
	/// Clears the trajectory's back-reference to this panel before destroying it.
	/// </summary>
	public void Close()
	{
		ConnectedTo.orbitParamCP = null;
		Destroy(gameObject);
	}

	public void PinTrajectory()
	{
		ConnectedTo.DontRemoveOnDeselection = !ConnectedTo.DontRemoveOnDeselection;
	}
}
