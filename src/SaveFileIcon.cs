/*
 * Shows one saved world in the selection list: UpdateUI fills in placeholders, and a click selects
 * the world by Name, then loads its .world file for details.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveFileIcon : MonoBehaviour
{
    public string Name;
    public Text GameTime;
    public Text NameText;
    public Text Version;
    public Text LastSaved;

    public void Click()
    {
        SelectWorldWindow.Global.SwitchSelectionTo(Name);
        UpdateUI2();
    }

    public void UpdateUI()
    {
        NameText.text = Name;
        GameTime.text = "--";
        Version.text = "--";
        LastSaved.text = "--";
        GameTime.text = "--";

    }

    public void UpdateUI2()
    {
        var saveData = FileBrowser.LoadFile("Saves/" + Name + ".world");
        // Slot 0 holds the version as a float, slot 2 the play time as a double, and slot 3 the
        // last-saved string.
        var data = (object[])saveData[0];
        GameTime.text = ((double)data[2]).ToString();
        Version.text = ((float)data[0]).ToString();
        LastSaved.text = (string)data[3];
        // Replaces the raw value set above, truncating the double to an int first.
        GameTime.text = Utility.IntToTime((int)((double)data[2])).ToString();
    }
}
