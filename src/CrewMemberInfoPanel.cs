/*
 * Shows the details of one crew member in a panel that is visible exactly while crewMember is set;
 * name, rank, stat bars and skill entries are refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewMemberInfoPanel : MonoBehaviour
{
    public static CrewMemberInfoPanel Global;

    public CrewMember crewMember;
    public GameObject Root;

    [Header("GUI")]
    public Text Name;
    public Text Rank;
    [Header("Stats")]
    public RectTransform HealthBar;
    public Text HealthPercent;
    public RectTransform FoodBar;
    public Text FoodPercent;
    public RectTransform MoraleBar;
    public Text MoralePercent;
    public SkillGUI[] skillGUIs;

    // Use this for initialization
    void Awake()
    {
        Global = this;
    }

    // Update is called once per frame
    void Update()
    {
        // A destroyed crew member also converts to false here, so the panel hides when its member
        // is gone.
        Root.SetActive(crewMember);

        if (crewMember)
        {
            Name.text = crewMember.Name;
            Rank.text = crewMember.Rank;
            // Stats are used as fractions of 1: a Health of 0.756 scales the bar to 75.6% of its
            // width and reads 76%.
            HealthBar.localScale = new Vector3(crewMember.Health, 1, 1);
            HealthPercent.text = Mathf.Round(crewMember.Health * 100.0f).ToString() + "%";
            FoodBar.localScale = new Vector3(crewMember.Food, 1, 1);
            FoodPercent.text = Mathf.Round(crewMember.Food * 100.0f).ToString() + "%";
            MoraleBar.localScale = new Vector3(crewMember.CurrentMorale, 1, 1);
            MoralePercent.text = Mathf.Round(crewMember.CurrentMorale * 100.0f).ToString() + "%";

            for (int f = 0; f < skillGUIs.Length; f++)
            {
                // Each SkillGUI gets its array position as its skill ID, so skillGUIs must be
                // ordered like the SkillsList arrays.
                skillGUIs[f].ID = f;
                skillGUIs[f].crewMember = crewMember;
            }
        }
    }

    public void Clear()
    {
        crewMember = null;
        // Update runs at once so that Root is hidden in the same frame.
        Update();
    }

    public void EditName()
    {
        crewMember.BeginChangeName();
    }

    public void EditRank()
    {
        crewMember.BeginChangeRank();
    }
}
