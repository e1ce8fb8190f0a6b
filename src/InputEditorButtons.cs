using UnityEngine;
using UnityEngine.UI;

public class InputEditorButtons : MonoBehaviour
{
    public Text ButtonsText;

    /// <summary>
    /// Indexes both Hotkeys and HotkeysNames, so it must be valid in each.
    /// </summary>
    public int ID;

    public void Request()
    {
        InputEditor.Global.RequestToEditHotkey(ID);
    }

    public void UpdateText()
    {
        string name3 = InputEditor.Global.Hotkeys[ID].ToString();
        name3 = InputEditor.Global.ConvertKeyCodeName(name3);
        ButtonsText.text = InputEditor.Global.HotkeysNames[ID] + ": <color=" + "#71B2D8" + ">" + name3 + "</color>";
    }
}
