/*
 * Button for one entry of SpawnWindow.Global.Objects. AssignID fills the name and icon from that
 * entry, and a click starts building it unless Locked is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleBuildButton : MonoBehaviour
{
	public int ModuleID;

	public Text Name;
	public Image IconTexture;
	public Image LockIcon;

	public bool Locked;

	public void OnPointerClick()
	{
		if(!Locked)
		{
			SpawnWindow.Global.StartBuild(ModuleID);
		}
	}

	public void AssignID(int ID)
	{
		ModuleID = ID;
		Name.text = SpawnWindow.Global.Objects[ID].name;

		// The sprite uses a fixed 256 by 256 rect from the texture's lower-left corner.
		IconTexture.sprite = Sprite.Create(SpawnWindow.Global.Objects[ID].IconTexture, new Rect(0,0,256,256), new Vector2(0,0));

		// When no sprite results, the text name is shown in place of the image.
		if(IconTexture.sprite == null)
		{
			Name.gameObject.SetActive(true);
			IconTexture.gameObject.SetActive(false);
		}
	}
}
