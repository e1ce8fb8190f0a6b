/*
 * Every frame, sums the ContentVolume of each Storage under the root of ConnectedTo's hierarchy
 * into oxygen (content ID 10) and hydrogen (content ID 11) totals, and displays them rounded to
 * whole numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelMonitorCP : MonoBehaviour {

	public GameObject ConnectedTo;
	float HydrogenAmount = 0;
	float OxygenAmount = 0;
	public Text HydrogenAmountText;
	public Text OxygenAmountText;
	
	void Update ()
	{
		// The totals are reset every frame, so both show 0 when ConnectedTo is null.
		HydrogenAmount = 0;
		OxygenAmount = 0;
		if (ConnectedTo != null)
		{
			Storage[] FoundStorages = ConnectedTo.transform.root.GetComponentsInChildren<Storage>();
			foreach (Storage StorageI in FoundStorages)
			{
				if (StorageI.ContentID == 10)
				{
					OxygenAmount += StorageI.ContentVolume;
					
				}
				if (StorageI.ContentID == 11)
				{
					HydrogenAmount += StorageI.ContentVolume;
				}
			}
		}
		HydrogenAmountText.text = Mathf.Round(HydrogenAmount).ToString();
		OxygenAmountText.text = Mathf.Round(OxygenAmount).ToString();
	}
}
