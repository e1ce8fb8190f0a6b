/*
 * Forwards a click to the owning dropdown with the index that DropDownButton.Regenerate assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownOption : MonoBehaviour
{
	public DropDownButton ConnectedButton;
	public int Index;
	public Text NameLabel;

	public void Click()
	{
		ConnectedButton.SetState(Index);
	}
}
