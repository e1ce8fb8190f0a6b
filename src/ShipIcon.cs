/*
 * Screen-space icon for one ship: each frame it follows the ship rigidbody's center of mass, takes
 * the faction colour of the ship's first module, shows the first command module's name while Left
 * Alt is held, and shows a quest marker when that module's QuestsHolder has available quests.
 * Press switches control to the ship when its first module is the player's and otherwise selects
 * that module. ConsistOfModules must hold at least one module once ConnectedShipCore is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipIcon : MonoBehaviour {
    public bool Show;

    public ShipCore ConnectedShipCore;

    public bool ShowName;
    /// <summary>
    /// Last applied label state, so SetActive is only called when Left Alt changes state.
    /// </summary>
    bool ShowNamePrev = false;

    public Text NameLabel;
    public Image ImageIcon;

    public GameObject QuestIndicator;

    bool DisplayQuestIndicator = false;

    // Use this for initialization
    void Start () {
        Update();
	}

    void OnEnable()
    {
        // Running Update on enable places and fills the icon at once instead of one frame late.
        Update();
    }

    void Update()
    {
        if (ConnectedShipCore == null)
            return;

        ShowName = Input.GetKey(KeyCode.LeftAlt);

        if (ShowNamePrev != ShowName)
        {
            ShowNamePrev = ShowName;
            NameLabel.gameObject.SetActive(ShowName);
        }

        int Fac = ConnectedShipCore.ConsistOfModules[0].Faction;
        // Out-of-range faction indices, such as a negative value, leave the icon's current colour
        // unchanged.
        if (Fac >= 0 && Fac < FactionManager.Global.Factions.Length)
        {
            ImageIcon.color = FactionManager.Global.Factions[Fac].color;
        }

        transform.position = GameUtility.WorldToScreenPoint(ConnectedShipCore.GetComponent<Rigidbody>().worldCenterOfMass);

        // Reset each frame; only the check below can turn the marker on.
        DisplayQuestIndicator = false;

        if (ConnectedShipCore.CommandModules != null && ConnectedShipCore.CommandModules.Length > 0)
        {
            CommandModule C = ConnectedShipCore.CommandModules[0];
            if (C != null)
            {
                QuestsHolder QH = C.GetComponent<QuestsHolder>();
                if (QH != null)
                    if (QH.AvailableQuests != null && QH.AvailableQuests.Count > 0)
                        DisplayQuestIndicator = true;
            }
        }
        // SetActive is only called when the wanted state differs from the current one.
        if (QuestIndicator.activeSelf != DisplayQuestIndicator)
            QuestIndicator.SetActive(DisplayQuestIndicator);

        //Update name
        if(ConnectedShipCore.CommandModules != null && ConnectedShipCore.CommandModules.Length != 0 && ConnectedShipCore.CommandModules[0] != null)
            NameLabel.text = ConnectedShipCore.CommandModules[0].Name;
        else
            NameLabel.text = "No name";
    }

    public void Press()
    {
        if (ConnectedShipCore.ConsistOfModules[0].isMine)
            ShipSwitcher.Global.SwitchTo(ConnectedShipCore.GetMainCommandModule());
        else
            SelectionManager.Global.SelectObject(ConnectedShipCore.ConsistOfModules[0].transform);
    }
}
