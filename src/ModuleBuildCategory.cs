/*
 * Category header: SwitchFold flips FoldState and shows Content only while it is true, and SetName
 * sets the header text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleBuildCategory : MonoBehaviour
{
	public Text Name;
	public GameObject Content;
	public bool FoldState;

	public void SwitchFold()
	{
		FoldState = !FoldState;
		Content.SetActive(FoldState);
	}

	public void SetName(string NewName)
	{
		Name.text = NewName;
	}
}
