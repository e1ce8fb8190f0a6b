/*
 * Shows a ship's stored power as a bar and text, and feeds production and consumption graphs.
 * Update refreshes the bar and numbers every frame. FixedUpdate samples the graphs at
 * GraphUpdateInterval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerMonitorCP : MonoBehaviour {

	public ShipCore ConnectedShipCore;
	public Transform Bar;
	public Text Current, Max, Income, Outcome, Total;

	public float GraphXScale;
	public float GraphYScale;
	public int GraphLenght = 100;
	public float GraphUpdateInterval = 0.1f;

	public List<float> ConsumptionLog;
	public List<float> ProductionLog;
	
	public LineRenderer GraphConsumtion;
	public LineRenderer GraphProduction;
	public GraphRendererGUI GraphRendererGUIProduction;
	public GraphRendererGUI GraphRendererGUIConsumption;
	public float TimeToNextGraphUpdate;

	void Start()
	{
	}

	void FixedUpdate()
	{
		// Adding the interval rather than resetting the timer keeps the cadence steady. With a
		// 0.02 s fixed step and a 0.1 s interval, a sample is taken every 5 steps.
		TimeToNextGraphUpdate -= Time.deltaTime;
		if (TimeToNextGraphUpdate <= 0)
		{
			TimeToNextGraphUpdate += GraphUpdateInterval;
			if (ConnectedShipCore != null)
			{
				GraphRendererGUIProduction.AddValue(ConnectedShipCore.TotalProductionByGenerators);
				GraphRendererGUIConsumption.AddValue(ConnectedShipCore.TotalPowerConsumption);
			}
		}
	}

	void Update () 
	{
		if (ConnectedShipCore != null)
		{
			float Ratio = 0;
			// With zero capacity the ratio stays 0, so the bar is empty instead of dividing by
			// zero.
			if (ConnectedShipCore.MaximumPowerCapacity != 0)
			{
				Ratio = ConnectedShipCore.CurrentPowerCapacity / ConnectedShipCore.MaximumPowerCapacity;
			}
			Bar.localScale = new Vector3(Ratio,1,1);
			
			Current.text = Mathf.Round(ConnectedShipCore.CurrentPowerCapacity).ToString();
			Max.text = Mathf.Round(ConnectedShipCore.MaximumPowerCapacity).ToString();
			// Income, outcome and balance are rounded to one decimal by Utility.Round.
			Income.text = Utility.Round(ConnectedShipCore.TotalProductionByGenerators, 1).ToString();
			Outcome.text = Utility.Round(ConnectedShipCore.TotalPowerConsumption, 1).ToString();
			Total.text = Utility.Round(ConnectedShipCore.PowerBalance, 1).ToString();
		}
	}
}
