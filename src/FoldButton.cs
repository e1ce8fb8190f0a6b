/*
 * Flips Folded, then hides the listed objects when folded and shows them otherwise, and shows the
 * matching icon; the inspector value of Folded takes effect only on the first Switch.
 */
using UnityEngine;

public class FoldButton : MonoBehaviour
{
	public bool Folded;
	public GameObject[] Objects;

	public GameObject FoldedIcon;
	public GameObject UnfoldedIcon;

	public void Switch()
	{
		Folded = !Folded;
		foreach (var element in Objects)
		{
			element.SetActive(!Folded);
		}
		FoldedIcon.SetActive(Folded);
		UnfoldedIcon.SetActive(!Folded);
	}
}
