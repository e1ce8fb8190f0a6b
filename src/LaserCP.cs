/*
 * Each frame, connects to the selected Laser through ConnectToSelected and copies its charging
 * time, maximum distance, damage and power consumption into the text fields without formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserCP : ControlPanel {

	public Text ChargingTime;
	public Text MaxDistance;
	public Text Damage;
	public Text PowerConsumption;
	private Laser laser;
	
	void Update () 
	{
		ConnectToSelected(typeof(Laser));

		if (ConnectedTo != null)
		{
			laser = (Laser)ConnectedTo;
			ChargingTime.text = laser.ChargingTime.ToString();
			MaxDistance.text = laser.MaxDistance.ToString();
			Damage.text = laser.Damage.ToString();
			PowerConsumption.text = laser.PowerConsumption.ToString();
			
		}
	}
}
