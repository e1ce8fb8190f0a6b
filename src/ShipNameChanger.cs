/*
 * Renames a command module from a text field: Apply passes the text to ChangeFor.SetShipName when
 * a target is set and then hides this window, while Discard only hides it.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShipNameChanger : MonoBehaviour
{
    public static ShipNameChanger Global;

    public CommandModule ChangeFor;

    public InputField NewNameInputField;
    public Button ApplyButton;


    void Awake()
    {
        Global = this;
    }

	void Update () 
    {
        // Activate Apply button if user type in something
        if (NewNameInputField.text.Length == 0)
        {
            ApplyButton.interactable = false;
        }
        else
        {
            ApplyButton.interactable = true;
        }


        // Attempt to confirm on pressing Enter key
        if (Input.GetKeyUp(KeyCode.Return))
        {
            Apply();
        }
    }

    public void Apply()
    {
        // Enter calls Apply without checks, so this test of the button's state is what blocks
        // empty names.
        if (!ApplyButton.interactable) return;

        if (ChangeFor != null)
        {
            Debug.Log("New ship name confirmed");
            ChangeFor.SetShipName(NewNameInputField.text);
        }

        gameObject.SetActive(false);
    }

    public void Discard()
    {
        gameObject.SetActive(false);
    }
}
