/*
 * Shows a tooltip for the GUI element held in ConnectedTo, but only after the cursor has stayed
 * within 8 pixels of one spot for GameSettings.Global.TipsDisplayDelay seconds. Each frame Update
 * copies the element's title, hotkey and description into the three texts and hides any that are
 * empty. It then places the panel next to the cursor on the side facing the screen centre, using
 * GetScreenSector. Awake publishes the instance in the static Global so other code can set
 * ConnectedTo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInfoDisplayer : MonoBehaviour {

    public static ButtonInfoDisplayer Global;
    public GuiRaycastReceiver ConnectedTo;
    public RectTransform Root;
    public Text Name;
    public Text Hotkey;
    public Text Description;
    /// <summary>
    /// Seconds the cursor has stayed near PrevMousePos; reset to zero whenever the cursor moves
    /// more than 8 pixels away.
    /// </summary>
    float AppearingDelay = 0;
    Vector3 PrevMousePos;

    void Awake()
    {
        Global = this;
    }
	
	// Update is called once per frame
	void Update () 
    {
        bool Trigger = false;

        bool ShowName = false;
        bool ShowHotkey = false;
        bool ShowDescription = false;

        
        float Distance = Vector3.Distance(Input.mousePosition, PrevMousePos);
        if (Distance > 8)
        {
            PrevMousePos = Input.mousePosition;
            AppearingDelay = 0;
        }

        AppearingDelay += Time.deltaTime;

        if (AppearingDelay >= GameSettings.Global.TipsDisplayDelay)
        {
            // Unity's object-to-bool conversion is true only when ConnectedTo is assigned and not
            // destroyed.
            Trigger = ConnectedTo;
        }

	    if (ConnectedTo != null)
        {
            if (ConnectedTo.Title != string.Empty)
            {
                ShowName = true;

                // Capitalises only the first letter: a title of "lASER" becomes "L" + "aser" =
                // "Laser".
                string TitleFirst = ConnectedTo.Title.Substring(0, 1).ToUpper();
                string TitleRest = ConnectedTo.Title.Substring(1).ToLower();

                

                Name.text = TitleFirst + TitleRest;
            }
            if (ConnectedTo.Key != KeyCode.None)
            {
                ShowHotkey = true;
                Hotkey.text = "Hotkey: "+ConnectedTo.Key.ToString();
            }
            if (ConnectedTo.Description != string.Empty)
            {
                ShowDescription = true;
                Description.text = ConnectedTo.Description;
            }
        }

        // The panel is shown only if the delay has passed and at least one of the three sections
        // has content.
        Trigger = Trigger && (ShowName || ShowHotkey || ShowDescription);

        if (Trigger)
        {
            Vector4 SectorPos = GetScreenSector();
            // The panel is moved 10 pixels toward the screen centre, and the pivot is flipped so
            // the panel extends toward the centre rather than off screen.
            Root.position = Input.mousePosition + new Vector3(10 * SectorPos.x, 10 * SectorPos.y, 0);
            Root.pivot = new Vector2(SectorPos.z, SectorPos.w);
        }

        // SetActive is called only when the state changes, not every frame.
        if (Root.gameObject.activeSelf != Trigger) { Root.gameObject.SetActive(Trigger); }

        if (Name.gameObject.activeSelf != ShowName) { Name.gameObject.SetActive(ShowName);}
        if (Hotkey.gameObject.activeSelf != ShowHotkey) { Hotkey.gameObject.SetActive(ShowHotkey);}
        if (Description.gameObject.activeSelf != ShowDescription) { Description.gameObject.SetActive(ShowDescription);}
	}

    /// <summary>
    /// Returns in x and y the sign of the direction from the cursor toward the screen centre, and
    /// in z and w a pivot. For a cursor at (1500, 200) on a 1920x1080 screen: XPos = 540 becomes -1
    /// and YPos = -340 becomes 1. XMultiplier is 1 and YMultiplier is 0, giving (-1, 1, 1, 0), so
    /// the panel sits up and to the left with a bottom-right pivot.
    /// </summary>
    public Vector4 GetScreenSector()
    {
        float XPos = Input.mousePosition.x;
        float YPos = Input.mousePosition.y;

        XPos -= Screen.width / 2;
        YPos -= Screen.height / 2;

        XPos = -Mathf.Sign(XPos);
        YPos = -Mathf.Sign(YPos);

        float XMultiplier = 0;
        float YMultiplier = 0;

        if (-XPos > 0) {XMultiplier = 1;}
        if (-YPos > 0) { YMultiplier = 1; }

        return new Vector4(XPos, YPos, XMultiplier, YMultiplier);
    }
}
