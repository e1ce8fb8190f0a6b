/*
 * Keeps a warning label positioned above a module core on screen and destroys the label once the
 * core has stopped supplying WarningText and the one-second timer set by SetTextToDisplay has run
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleWarningGUI : MonoBehaviour
{

    public ModuleCore ConnectedModuleCore;
    public string TextToDisplay;

    float Timer;

    // Use this for initialization
    void Start()
    {
        Update();
    }

    public void SetTextToDisplay(string text)
    {
        TextToDisplay = text;
        Timer = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the countdown running while the game's time scale is paused or
        // slowed.
        Timer -= Time.unscaledDeltaTime;

        if (ConnectedModuleCore.WarningText == string.Empty && Timer <= 0)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = GameUtility.WorldToScreenPoint(ConnectedModuleCore.transform.position) + new Vector3(0, 40, 0);

        // Clearing the core's text each frame means the label survives only while something writes
        // WarningText again before the next Update.
        ConnectedModuleCore.WarningText = string.Empty;
    }
}
