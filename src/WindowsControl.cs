/*
 * Shows, hides or destroys the window objects passed in, and exposes the instance that ran Start
 * last through Global.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowsControl : MonoBehaviour 
{
	public static WindowsControl Global;
	void Start()
	{
		// Global stays null until Start runs.
		Global = this;
	}
	public void WindowsOpen(GameObject OpenedWindows)
	{
		OpenedWindows.SetActive(true);
	} //void
	public void WindowsClose(GameObject ClosedWindows)
	{
		ClosedWindows.SetActive(false);
	}//void
	public void DestroyWindows(GameObject DestroyedObject)
	{
		Destroy(DestroyedObject);
	}
	
}
