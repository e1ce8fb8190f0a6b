/*
 * Acts as a one-shot text prompt: Apply sends the entered text by SendMessage to EventName on
 * EventObject and then destroys the prompt, while Discard only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupTextEditor : MonoBehaviour
{
    public GameObject EventObject;
    public InputField inputField;
    public Button ApplyButton;

    public string EventName = "OnPopupTextEditorApply";


    void Update()
    {
        ApplyButton.interactable = (inputField.text != string.Empty);

        // Enter submits only non-empty text, matching the Apply button's state.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            if (inputField.text != string.Empty)
                Apply();
        }
    }

    public void Apply()
    {
        EventObject.SendMessage(EventName, inputField.text);

        Destroy(gameObject);
    }

    public void Discard()
    {
        Destroy(gameObject);
    }
}
