/*
 * Binds a UI button to one hotkey slot by ID: a click asks the shared InputEditor to edit that
 * slot, and UpdateText redraws the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputEditorButtons : MonoBehaviour
{
    public Text ButtonsText;

    public int ID;

    public void Request()
    {
        InputEditor.Global.RequestToEditHotkey(ID);
    }

    public void UpdateText()
    {
        // ID indexes both Hotkeys and HotkeysNames, so it must be in range for each.
        string KeyName = InputEditor.Global.Hotkeys[ID].ToString();
        KeyName = InputEditor.Global.ConvertKeyCodeName(KeyName);
        ButtonsText.text = InputEditor.Global.HotkeysNames[ID] + ": <color=" + "#71B2D8" + ">" + KeyName + "</color>";
    }
}
