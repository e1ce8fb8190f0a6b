/*
 * Runs the direct-connect server screen: the input boxes, a list of favourite servers shown as
 * toggle icons, and the values from the last session, all kept in one binary file. Start loads
 * that file, filling the boxes and building one icon per saved server, or falls back to defaults.
 * Every saved entry, favourite or last session, is an object array of IP, port, password and world
 * name strings in that order. Selecting an icon opens the properties window, where EditServerInfo
 * and SaveServerInfo switch editing on and off and write changes back to the entry matched by IP
 * plus port. Nothing reaches disk until Save runs.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class Bookmarks : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts reach the most recently woken instance.
	/// </summary>
	public static Bookmarks Global;

	[Header("GUI")]
	public InputField IPBox;
	public InputField PortBox;
	public InputField PasswordBox;
	public InputField WorldNameBox;
	public Button AddToFavoritesButton;
	public Button JoinButton;
	public Button EditServerButton;
	public Button SaveServerButton;

	[Header("Server Propertis")]
	public GameObject ServerWindow;
	public InputField IPText;
	public InputField PortText;
	public InputField PasswordText;
	public InputField WorldNameText;
	public Text DeleteWorldName;

	public Transform MainHost;
	public ToggleGroup MainToggle;
	public Transform ServerPrefab;
	public FavoriteServerIcon Selected;

	[Header("Save Info")]
	public object[] LastSession = new object[4];
	/// <summary>
	/// One four-string array per favourite, in the same layout as LastSession.
	/// </summary>
	public List<object[]> Servers = new List<object[]>();

	void Awake() {
		Global = this;
	}

	void Start() {
		Load();
	}

	void Update() {
		JoinButton.interactable = CheckBoxValue();
		AddToFavoritesButton.interactable = CheckBoxValue(true);
		
		// The properties window is shown exactly while an icon is selected.
		if (Selected != null) {
			ServerWindow.SetActive(true);
		}else{
			ServerWindow.SetActive(false);
		}
	}
	
	public void Join() {
		Debug.Log("Join button pressed in direct IP connection window");
		// The port box must parse as an integer here, because int.Parse throws otherwise.
		GameManager.Global.ConnectToIPCoroutine(IPBox.text, int.Parse(PortBox.text), PasswordBox.text);
	}

	public void EditServerInfo() {
		SaveServerButton.interactable = true;
		EditServerButton.interactable = false;
		
		IPText.interactable = true;
		PortText.interactable = true;
		PasswordText.interactable = true;
		WorldNameText.interactable = true;
	}

	public void SaveServerInfo() {						
		SaveServerButton.interactable = false;
		EditServerButton.interactable = true;
		
		IPText.interactable = false;
		PortText.interactable = false;
		PasswordText.interactable = false;
		WorldNameText.interactable = false;

		// The icon label changes even if no entry matches below.
		Selected.IconName.text = WorldNameText.text;

		foreach (object[] info in Servers) {
			if ((string)info[0] + (string)info[1] == Selected.Indificator) {
				Selected.IP = IPText.text;
				Selected.Port = PortText.text;
				Selected.Password = PasswordText.text;
				Selected.WorldName = WorldNameText.text;
				Selected.Indificator = Selected.IP + Selected.Port;

				
				info[0] = IPText.text;
				info[1] = PortText.text;
				info[2] = PasswordText.text;
				info[3] = WorldNameText.text;
			// Only the first matching entry is updated.
			return;
			}
		}
	}

	public bool CheckBoxValue(bool CheckFavorite = false) {
		// An IP of exactly one space counts as empty, but longer runs of whitespace do not.
		if (IPBox.text.Length == 0 || IPBox.text == " ") {
			return false;
		}
		if (PortBox.text.Length == 0 || PortBox.text == "0") {
			return false;
		}
		
		// The world name is required only when CheckFavorite is true.
		if ((WorldNameBox.text.Length == 0 || WorldNameBox.text == " ") && CheckFavorite) {
			return false;
		}
		return true;
	}

	public void AddToFavourites() {
		// The icon and its list entry are added together, which keeps them paired until
		// DeleteFromFavourites removes both.
		Transform fav = Instantiate(ServerPrefab);
		fav.SetParent(MainHost, false);
		fav.GetComponent<Toggle>().group = MainToggle;
		
		FavoriteServerIcon fsi = fav.GetComponent<FavoriteServerIcon>();
		fsi.IP = IPBox.text;
		fsi.Port = PortBox.text;
		fsi.Password = PasswordBox.text;
		fsi.WorldName = WorldNameBox.text;
		
		object[] info = new object[]{IPBox.text, PortBox.text, PasswordBox.text, WorldNameBox.text};
		Servers.Add(info);
	}
	
	public void LoadToFavourites() {
		if (Servers.Count > 0) {
			// Builds one icon per saved entry and reads the strings back in the order
			// AddToFavourites stored them.
			for (int i = 0; i < Servers.Count; i++) {
				Transform fav = Instantiate(ServerPrefab);
				fav.SetParent(MainHost, false);
				fav.GetComponent<Toggle>().group = MainToggle;

				FavoriteServerIcon fsi = fav.GetComponent<FavoriteServerIcon>();

				object[] info = Servers[i];
				
				fsi.IP = (string)info[0];
				fsi.Port = (string)info[1];
				fsi.Password = (string)info[2];
				fsi.WorldName = (string)info[3];
			}
		}
	}
	
	public void DeleteFromFavourites() {
		foreach (object[] info in Servers) {
			if ((string)info[0] + (string)info[1] == Selected.Indificator) {
				// Returning straight after Remove stops the foreach from advancing over a modified
				// list, which List<T> rejects with an exception.
				Servers.Remove(info);
				Destroy(Selected.gameObject);
				return;
			}
		}
	}

	public void Default() {
		LastSession[0] = "127.0.0.1";
		LastSession[1] = "25555";
		LastSession[2]= string.Empty;
		LastSession[3] = "My server";
	}
	
	public void SaveLastSession() {
		LastSession[0] = IPBox.text;
		LastSession[1] = PortBox.text;
		LastSession[2] = PasswordBox.text;
		LastSession[3] = WorldNameBox.text;
	}
	
	public void LoadLastSession() {
		IPBox.text = (string)LastSession[0];
		PortBox.text = (string)LastSession[1];
		PasswordBox.text = (string)LastSession[2];
		WorldNameBox.text = (string)LastSession[3];
	}
	
	public void Save() {
		FileBrowser.CheckDirectory();
		// Copies the current box values into LastSession, so the file holds what is on screen.
		SaveLastSession();

		// The two-element envelope is LastSession, then Servers; Load depends on this exact length
		// and order.
		object[] info = new object[2];
		info[0] = LastSession;
		info[1] = Servers;

		BinarySaver.Save(info, "./Saves/BookMarks.Marks");
	}
	
	public void Load() { 
		FileBrowser.CheckDirectory();

		object[] info = BinarySaver.Load("./Saves/BookMarks.Marks") as object[];
		// A null result, or an array whose length is not 2, falls back to defaults.
		if (info != null && info.Length == 2) {
			LastSession = (object[])info[0];
			Servers = (List<object[]>)info[1];
			
			LoadLastSession();
			LoadToFavourites();
		}else{
			// Defaults must be written before LoadLastSession, which casts every slot to string.
			Default();
			LoadLastSession();
		}
	}
}
