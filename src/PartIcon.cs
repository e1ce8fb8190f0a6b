/*
 * Shows a single stored part's sprite and count; PartsStorageCP calls Set every frame.
 */
using UnityEngine;
using UnityEngine.UI;

// Button of one stored part in a PartsStorageCP
public class PartIcon : MonoBehaviour
{
	public PartsStorageCP ConnectedTo;
	public int PartID;
	public float PartCount;
	public Image Icon;
	public Text CountLabel;

	public void Set (int NewPartID, int NewCount)
	{
		PartID = NewPartID;
		PartCount = NewCount;
		// The sprite is looked up only when the ID falls inside the PartsList icon list.
		if (Icon != null && PartsList.Icon != null && PartID < PartsList.Icon.Count) Icon.sprite = PartsList.Icon[PartID];
		if (CountLabel != null) CountLabel.text = NewCount.ToString();
	}
}
