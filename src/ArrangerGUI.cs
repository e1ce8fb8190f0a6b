/*
 * Each frame, moves every listed transform to the end of its sibling order, so later entries draw
 * above earlier ones.
 */
using UnityEngine;

public class ArrangerGUI : MonoBehaviour
{
	public Transform[] ListGUI;

	void Update()
	{
		foreach (Transform gui in ListGUI)
		{
			gui.SetAsLastSibling();
		}
	}
}
