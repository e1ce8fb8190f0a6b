using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets a UI element be switched by a hotkey and holds its hint texts, which can be localized.
/// </summary>
public class GuiRaycastReceiver : MonoBehaviour
{
    // Código que se aplica en los objetos de la interfaz para que puedan activarse
    // con una tecla y localizar los textos

    [HeaderAttribute("Function")]
    public string Name;
    public KeyCode Key;
    [HeaderAttribute("Localization")]
    public string Title;
    public string Description;

    [HeaderAttribute("Buttons")]
    public bool ToggleMode;
    public bool Active;
    public GameObject EventObject;
    public string EventMessage;
    public GameObject ToggleGraphic;
    public Toggle toggle;
    public Button button;
    // If the string has been localized write an ID here
    public int TitleTextID = -1;
    public int DescriptionTextID = -1;

    void Start() {
        UpdaeteLocalization();
    }

    public void UpdaeteLocalization()
    {
        if (TitleTextID != -1)
        {
            Title = LocalizationCore.GetTextByID(TitleTextID);
        }
        if (DescriptionTextID != -1)
        {
            Description = LocalizationCore.GetTextByID(DescriptionTextID);
        }
    }

    void Update()
    {
        // A named binding is read every frame, so rebinding in InputEditor takes effect at once
        // and overrides Key.
        if (Name != string.Empty) {
            Key = InputEditor.Global.GetKeyCodeByName(Name);
        }

        if (Key != KeyCode.None) {
            if (Input.GetKeyDown(Key)) {
                if (toggle != null) {
                    // The hotkey only flips Toggle elements.
                    toggle.isOn = !toggle.isOn;
                }
            }
        }
    }
}
