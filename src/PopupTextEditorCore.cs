/*
 * Creates popup text editors under Parent and keeps at most one: any existing editor is destroyed
 * before the new one is given its target object, message name and starting text.
 */
using UnityEngine;


public class PopupTextEditorCore : MonoBehaviour
{
    public static PopupTextEditorCore Global;

    public PopupTextEditor PopupTextEditorPrefab;
    public PopupTextEditor PopupTextEditorInstance;

    public Transform Parent;


    void Awake()
    {
        Global = this;
    }

    public void CreatePopupTextEditor(GameObject ForObject, string EventName, string DefaultText = "")
    {
        // Destroy previous editor
        if (PopupTextEditorInstance)
        {
            Destroy(PopupTextEditorInstance.gameObject);
            PopupTextEditorInstance = null;
        }

        // Create editor
        PopupTextEditorInstance =
            Instantiate(PopupTextEditorPrefab);

        PopupTextEditorInstance.transform.SetParent(Parent, false);
        PopupTextEditorInstance.EventObject = ForObject;
        PopupTextEditorInstance.EventName   = EventName;
        // The editor's Update checks this text every frame, so a non-empty default enables Apply
        // at once.
        PopupTextEditorInstance.inputField.text = DefaultText;
    }

}
