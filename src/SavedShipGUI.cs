/*
 * One saved-ship button: Click passes its file name to ShipSaver, raises LoadPhase and shows a
 * notice, and Delete removes the file through FileBrowser.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavedShipGUI : MonoBehaviour
{
	public string AssignedFileName;

	[Header("GUI Links")]
	public Text Name;
	public Image Screenshot;




	public void Click()
	{
		ShipSaver.Global.LoadName = AssignedFileName;
		ShipSaver.Global.LoadPhase = true;
		NotificationManager.Global.MakeNotification(string.Empty,
			LocalizationCore.GetTextByID(396), 8f);
	}




	public void Delete()
	{
		FileBrowser.DeleteShipFile(AssignedFileName);
	}
}
