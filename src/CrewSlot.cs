/*
 * One icon in a crew module panel, for slot Index: it shows the slot's skill title and the
 * occupant's name and rank, read again every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewSlot : MonoBehaviour
{
    public int Index;
    public CrewModulePanel ConnectedCrewModulePanel;

    private CrewMember crewMember;

    public Image Icon;
    public Text CrewMemberName;
    public Text CrewMemberRank;
    public Text Title;
    public GameObject CrewInfoBlock;

    // Use this for initialization
    void Start()
    {
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        crewMember = GetCrewMember();

        // A SlotType of -1 shows no title; any other value indexes SkillsList.Name.
        if (ConnectedCrewModulePanel.ConnectedCrewModule.SlotType[Index] == -1)
        {
            Title.text = string.Empty;
        }
        else
        {
            Title.text = SkillsList.Name[ConnectedCrewModulePanel.ConnectedCrewModule.SlotType[Index]];
        }

        CrewInfoBlock.SetActive(crewMember);

        if (crewMember)
        {
            Icon.color = new Color(0.0f, 0.6f, 1.0f);
            CrewMemberName.text = crewMember.Name;
            CrewMemberRank.text = crewMember.Rank;
        }
        else
        {
            Icon.color = new Color(0.2f, 0.2f, 0.2f);
        }
    }

    public CrewMember GetCrewMember()
    {
        // Read straight from the module on each call, so a move between slots shows up without the
        // icon being told.
        return ConnectedCrewModulePanel.ConnectedCrewModule.Slots[Index];
    }

    public void DisplayInfoPanel()
    {
        // Clicking the slot of the member already on display closes the panel.
        if (CrewMemberInfoPanel.Global.crewMember != crewMember)
        {
            CrewMemberInfoPanel.Global.crewMember = crewMember;
        }
        else
        {
            CrewMemberInfoPanel.Global.crewMember = null;
        }
    }
}
