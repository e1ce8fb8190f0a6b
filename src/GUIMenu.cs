/*
 * Switches menu screens so that at most one GUI listed in Menu is active at a time. It also sets
 * up the server options for single-player or multiplayer. Awake publishes the instance in Global.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIMenu : MonoBehaviour {

	public static GUIMenu Global;
	
	[Tooltip("В этот лист должны быть добавлены все GUI которые должны отключать при включении какого-то другого GUI")]
	public List<GameObject> Menu;
	public GameObject[] MultiplayerFields;
	public Toggle PublicServerToggle;
	public InputField MaxPlayersInputField;
	
	public void Awake () { Global = this; }

	public void CloseConnectionWindow()
    {
		OpenMenu(this.gameObject);
	}

    /// <summary>
    /// Deactivates every entry in Menu, then activates OpenedObject; a null argument leaves all of
    /// them closed.
    /// </summary>
    public void OpenMenu(GameObject OpenedObject)
    {
		for (int i = 0; i < Menu.Count;i++){Menu[i].SetActive(false);}
		if (OpenedObject != null) {OpenedObject.SetActive(true);}
	}

	public void OpenUrl(string URL)
	{
		Application.OpenURL(URL);
	}

	/// <summary>
	/// True means single-player: the server is made private, max players is set to 1 and the
	/// multiplayer fields are hidden. False makes it public with 64 players and shows the fields.
	/// </summary>
	public void OpenMenuForSingleplayer(bool NewState)
	{
		if (NewState)
		{
		    PublicServerToggle.isOn = false;
		    MaxPlayersInputField.text = "1";
		}
		else
		{
		    PublicServerToggle.isOn = true;
		    MaxPlayersInputField.text = "64";
		}

        for (int i = 0; i < MultiplayerFields.Length;i++)
        {
            MultiplayerFields[i].SetActive(!NewState);
        }
	}
}
