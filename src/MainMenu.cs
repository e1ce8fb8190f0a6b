/*
 * Runs the main and in-game menus. Once the game has started, Escape toggles the in-game menu,
 * swapping the menu canvas with the game UI. Save and exit lets the server save the world and tell
 * clients by RPC that it is leaving. Then the local side disconnects, reloads the scene and clears
 * the pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	public static MainMenu Global;
	public bool ShowMenu = false;
	public GameObject[] Screens;
	public GameObject ExitConfirmationScreen;
	public GameObject RootMainMenu;
	public GameObject RootIngameMenu;

	[Header ("GUI Links")]
	public Text ExitGameButton;
	public GameObject ServerDisconnectedLabel;
	public GameObject MainScreen;
	public GameObject Options;

	void Awake()
	{
		Global = this;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Global.GameStarted)
		{
			SwitchIngameMenu();
			Debug.Log("Menu switched");
		}
    }
    /// <summary>
    /// The menu canvas and the game UI are always set to opposite states, and only the in-game root
    /// is shown.
    /// </summary>
    public void SwitchIngameMenu()
    {
        ShowMenu = !ShowMenu;
        GameManager.Global.CanvasMenu.SetActive(ShowMenu);
        GameManager.Global.CanvasGameUI.SetActive(!ShowMenu);
        RootMainMenu.SetActive(false);
        RootIngameMenu.SetActive(true);
    }
    /// <summary>
    /// Closing the menu also unpauses the game if it was paused.
    /// </summary>
    public void ContinueGame()
    {
        ShowMenu = false;
        GameManager.Global.CanvasMenu.SetActive(ShowMenu);
        GameManager.Global.CanvasGameUI.SetActive(!ShowMenu);
        if (PauseController.Global.GamePaused)
        {
            PauseController.Global.SwitchPause();
        }
    }
    public void Exit()
    {
		Debug.Log("Quit");
		// In the editor this only logs; in a built player it kills the process.
		if (!Application.isEditor){System.Diagnostics.Process.GetCurrentProcess().Kill();}
    }
    public void ReloadScene()
    {
        // Reloading the current scene resets the game to its starting state.
        Application.LoadLevel(Application.loadedLevel);
    }
    public void SaveAndExit()
    {
		// Only the server saves the world and notifies the other peers.
		if (Network.isServer)
		{
            SaveLoadCore.Global.SaveFromMenu(WorldCreator.Global.WorldName);
			GetComponent<NetworkView>().RPC("SendThatServerDisconnected", RPCMode.Others, new object[] {});
		}


        // Disconnect waits up to 200 milliseconds for pending messages before closing.
        Network.Disconnect(200);
        ReloadScene();
        PauseController.Global.SetPauseTo(false);
    }
    public void ExitWithoutSave()
    {
        Network.Disconnect(200);
        ReloadScene();
        PauseController.Global.SetPauseTo(false);
    }

	public void OpenOptions()
	{
		Debug.Log("Open Options");
		MainScreen.SetActive(false);
		Options.SetActive(true);
	}
	public void CloseOptions()
	{
		Debug.Log("Close Options");
		MainScreen.SetActive(true);
		Options.SetActive(false);
	}
	
	/// <summary>
	/// Invoked on clients by the server's SaveAndExit; disconnects, reloads the scene and activates
	/// the server-disconnected label.
	/// </summary>
	[RPC]
	public void SendThatServerDisconnected()
	{
		Network.Disconnect();
		ReloadScene();
		ServerDisconnectedLabel.SetActive(true);
	}
}
