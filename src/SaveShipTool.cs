/*
 * Fills a list with one button per ship file found under Saves/Ships, showing the PNG screenshot
 * of the same name when one loads, and can open that folder in Windows Explorer.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveShipTool : MonoBehaviour
{
	public static SaveShipTool Global;

	public Transform GroupRoot;
	public SavedShipGUI SavedShipGUIPrefab;




	private void Awake()
	{
		Global = this;
	}




	private void Start()
	{
		RegenerateButtons();
	}




	public void OpenShipsFolder()
	{
		Debug.Log("OpenShipsFolder ()");

		// dataPath uses forward slashes, so they are swapped for backslashes before the path goes
		// to Explorer, and "\..\Saves\Ships" steps from the data folder up to its parent.
		string SavefilePath = Application.dataPath.Replace("/", "\\");
		System.Diagnostics.Process.Start("explorer.exe", SavefilePath + "\\..\\Saves\\Ships");
	}




	public void RegenerateButtons()
	{
		foreach (Transform child in GroupRoot)
		{
			// Old buttons are destroyed before rebuilding, so repeated calls do not stack
			// duplicates.
			Destroy(child.gameObject);
		}

		string[] Files = FileBrowser.GetAllNames("Saves/Ships", ".ship");

		for (int i = 0; i < Files.Length; i++)
		{
			SavedShipGUI savedShip = Instantiate(SavedShipGUIPrefab);
			savedShip.transform.SetParent(GroupRoot, false);

			savedShip.AssignedFileName = Files[i];
			savedShip.Name.text = Files[i];

			string PathToScreenshot = "Saves/Ships/" + Files[i] + ".png";
			Texture2D ScreenshotTexture = FileBrowser.LoadTexture2DFromFile(PathToScreenshot);
			if (ScreenshotTexture != null)
			{
				savedShip.Screenshot.gameObject.SetActive(true);
				Sprite NewScreenshot = Sprite.Create(ScreenshotTexture,
					new Rect(0, 0, ScreenshotTexture.width, ScreenshotTexture.height),
					new Vector2(0.5f, 0f), 1f);
				savedShip.Screenshot.sprite = NewScreenshot;
			}
		}
	}
}
