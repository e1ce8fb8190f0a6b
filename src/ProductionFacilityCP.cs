/*
 * Each frame, connects to the selected ProductionFacility and shows its active state and the
 * progress of its current cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionFacilityCP : ControlPanel {

	private ProductionFacility productionFacility;
	public Toggle ActiveToggle;
	public RectTransform ProgressBar;

	void Update () 
	{
		ConnectToSelected(typeof(ProductionFacility));

		if (ConnectedTo != null)
		{
			productionFacility = (ProductionFacility)ConnectedTo;

			// The toggle is resynced from the facility on each left click.
			if (Input.GetMouseButtonDown(0)){ActiveToggle.isOn = productionFacility.Active;}
			// Progress is Timer over TimeNeeded: 3 of 12 seconds gives a quarter-width bar.
			ProgressBar.localScale = new Vector3(productionFacility.Timer / productionFacility.TimeNeeded,1,1);
		}
	}

	/// <summary>
	/// Forwarded to the facility's own SetActive method.
	/// </summary>
	public void SetActive(bool NewValue)
	{
		productionFacility.SetActive(NewValue);
	}
}
