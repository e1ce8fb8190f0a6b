/*
 * Bookmark entry that is labelled with WorldName on Start. When clicked, it becomes the selected
 * bookmark and copies its server details into the Bookmarks form fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class FavoriteServerIcon : MonoBehaviour 
{
	public string IP;
	public string Port;
	public string Password;
	public string WorldName;
	public string Indificator;

	public Text IconName;

	void Start()
	{
		IconName.text = WorldName;
	}

	public void Click()
	{
		// IP and Port are joined with no separator.
		Indificator = IP + Port;
		Bookmarks.Global.Selected = this;
		AcceptValue();
	}

	public void AcceptValue()
	{
		Bookmarks.Global.IPText.text = IP;
		Bookmarks.Global.PortText.text = Port;		
		Bookmarks.Global.PasswordText.text = Password;
		Bookmarks.Global.WorldNameText.text = WorldName;
		
		Bookmarks.Global.DeleteWorldName.text = WorldName;
	}
}
