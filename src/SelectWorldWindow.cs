/*
 * Drives the world save and load window. Regenerate lists each .world file under Saves as a toggle
 * icon, SwitchSelectionTo records the chosen name, and SetSaveMode switches between the save block
 * and the load details. Saving asks for confirmation when the file already exists and then calls
 * SaveLoadCore.SaveFromMenu. Loading starts the game directly when the window was opened from the
 * main menu; otherwise it leaves a loader object holding the file name and reloads the scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SelectWorldWindow : MonoBehaviour 
{
	public static SelectWorldWindow Global;

	public string[] Worlds;
	/// <summary>
	/// An empty string means nothing is selected, and Update then hides the load details and the
	/// load button.
	/// </summary>
	public string SelectedFile;

	public bool SaveMode;
	public bool OpenedFromMainMenu = false;

	public GameObject SaveBlock;
	public InputField InputFieldSaveFileName;
	public GameObject OpenFolderButton;

	[Header("UI Links")]
	public GameObject LoadSettingWindow;
	public Text WorldNameWindow;
	public SaveFileIcon IconPrefab;
	public Transform IconGroup;
	public ToggleGroup toggleGroup;

	[Header("Context Buttons")]
	public GameObject LoadButton;
	public GameObject DeleteButton;

	[Header("Delete confirmation")]
	public Text DeletedWorldName;

	private string FileNameToRewrite;

	public GameObject OverwriteFileWindow;
	public Text OverwriteFileNameLabel;

	public CreateNewWorldWindow createNewWorldWindow;




	private void Awake()
	{
		Global = this;
	}




	private void Start()
	{
		Regenerate();

		OpenFolderButton.SetActive(false);
		// if editor or standalone platform
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			OpenFolderButton.SetActive(true);
		}
	}




	private void Update()
	{
		if (SelectedFile == string.Empty)
		{
			LoadSettingWindow.SetActive(false);
			LoadButton.SetActive(false);
		}
		else
		{
			// In save mode the load panel is left as SetSaveMode set it.
			if (!SaveMode)
			{
				WorldNameWindow.text = SelectedFile;
				LoadSettingWindow.SetActive(true);
				LoadButton.SetActive(true);
			}
			
		}
		
	}




	private void UpdateButtonsVisiblity()
	{
		DeleteButton.SetActive(SelectedFile != string.Empty);
	}


	public void Regenerate()
	{
		Worlds = FileBrowser.GetAllNames("Saves", ".world");
		
		foreach (Transform child in IconGroup)
		{
			Destroy(child.gameObject);
		}

		for (int i = 0; i < Worlds.Length; i++)
		{
			SaveFileIcon saveIcon = Instantiate(IconPrefab);
			saveIcon.transform.SetParent(IconGroup, false);
			// Sharing one ToggleGroup keeps at most one world selected at a time.
			saveIcon.GetComponentInChildren<Toggle>().group = toggleGroup;
			saveIcon.Name = Worlds[i];
			saveIcon.UpdateUI();
		}
	}





	public void Delete()
	{
		if (SelectedFile != string.Empty)
		{
			FileBrowser.DeleteFile(SelectedFile);
			SelectedFile = string.Empty;
			UpdateButtonsVisiblity();
		
			Regenerate();
		}
	}




	public void Back()
	{
		gameObject.SetActive(false);
		if (OpenedFromMainMenu)
		{
			GUIMenu.Global.Menu[0].SetActive(true);
		}
		else
		{
			GUIMenu.Global.Menu[12].SetActive(true);
		}
	}




	public void SwitchSelectionTo(string NewSelection)
	{
		SelectedFile = NewSelection;
		if (SaveMode)
		{
			InputFieldSaveFileName.text = NewSelection;
		}
		UpdateButtonsVisiblity();
	}




	public void Save()
	{
		bool FileExists = File.Exists("Saves/" + InputFieldSaveFileName.text + ".world");
		// The name is stored so that the overwrite confirmation, which calls SaveWithOverride
		// later, saves under the name checked here even if the field changes in between.
		FileNameToRewrite = InputFieldSaveFileName.text;

		if (FileExists)
		{	
			OverwriteFileWindow.SetActive(true);
			OverwriteFileNameLabel.text = FileNameToRewrite;
		}
		else
		{
			SaveWithOverride();
		}
	}




	public void SaveWithOverride()
	{
		SaveLoadCore.Global.SaveFromMenu(FileNameToRewrite);
		Regenerate();
		Back();
	}




	private System.Collections.IEnumerator PerformLoad()
	{
		if (OpenedFromMainMenu)
		{
			Debug.Log("Loading label displayed");
			GameGUI.Global.LoadingScreen.SetActive(true);
			// The loading screen stays up for a second before the load starts.
			yield return new WaitForSeconds(1f);
			createNewWorldWindow.LoadGame();
			gameObject.SetActive(false);
		}
		else
		{
			// The loader is created before the scene reload and marked DontDestroyOnLoad, so it
			// survives the reload carrying SelectedFile.
			StartDelayedLoader();
			GameGUI.Global.LoadingScreen.SetActive(true);
			yield return new WaitForSeconds(1f);
			MainMenu.Global.ReloadScene();
		}
	}




	public void Load()
	{
		// The coroutine is started by name, so the method must keep the name PerformLoad.
		StartCoroutine("PerformLoad");
	}




	private void StartDelayedLoader()
	{
		GameObject loader = new GameObject("Delayed Loader");
		DelayedFileLoader delayedLoader = loader.AddComponent<DelayedFileLoader>();
		DontDestroyOnLoad(loader);

		delayedLoader.FileNameToLoad = SelectedFile;
	}




	public void OpenFolderWithSaveFiles()
	{
		Debug.Log("OpenFolderWithSaveFiles ()");
		string SavefilePath = Application.dataPath.Replace("/", "\\");
		System.Diagnostics.Process.Start("explorer.exe", SavefilePath + "\\..\\Saves");
	}




	public void SendDeletedWorldName()
	{
		DeletedWorldName.text = SelectedFile;
	}




	public void SetSaveMode(bool NewValue)
	{
		SaveMode = NewValue;
		SaveBlock.SetActive(SaveMode);
		LoadSettingWindow.SetActive(!SaveMode);
	}
}
