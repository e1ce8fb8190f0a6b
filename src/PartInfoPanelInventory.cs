/*
 * Tooltip for the part in partIcon. While it is set, Root follows the cursor and is moved to draw
 * above its siblings. It then shows the part's name with count, and its unit and total volume and
 * mass from PartsList.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartInfoPanelInventory : MonoBehaviour
{
	public static PartInfoPanelInventory Global;
	public PartIcon partIcon;
	public Transform Root;
	public Text Name;
	public Text Volume;
	public Text Mass;

	void Awake ()
	{
		Global = this;
	}

	void Update ()
	{
		Root.gameObject.SetActive(partIcon);

		if(partIcon != null)
		{
			Root.position = Input.mousePosition + new Vector3(20,-20,0);
			Root.SetAsLastSibling();

			int PartID = partIcon.PartID;
			float PartCount = partIcon.PartCount;

			string UnitMass = PartsList.Mass[PartID].ToString();
			// Totals are unit value times count, e.g. mass 2 with count 3 shows "2 (6)  T".
			string TotalMass = (PartsList.Mass[PartID] * PartCount).ToString();
			string UnitVolume = PartsList.Volume[PartID].ToString();
			string TotalVolume = (PartsList.Volume[PartID] * PartCount).ToString();

			Name.text = PartsList.Name[PartID]+" ("+PartCount.ToString()+")";
			Volume.text = UnitVolume+" ("+TotalVolume+")  m3";
			Mass.text = UnitMass+" ("+TotalMass+")  T";
		}
	}
}
