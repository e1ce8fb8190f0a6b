/*
 * Shows one skill of a crew member, chosen by ID, with its level, experience and a progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillGUI : MonoBehaviour
{
    public CrewMember crewMember;
    public int ID;

    [Header("GUI")]
    public Text Name;
    public Text Level;
    public Text CurrentExperience;
    public Text ExperienceToNextLevel;
    public RectTransform ProgressBar;

    // Update is called once per frame
    void Update()
    {
        if (crewMember != null)
        {
            Name.text = SkillsList.Name[ID];
            Level.text = crewMember.Level[ID].ToString();
            CurrentExperience.text = crewMember.CurrentExperience[ID].ToString("0");
            ExperienceToNextLevel.text = crewMember.ExperienceToNextLevel[ID].ToString("0");
            // Progress is the share of the way to the next level: 30 of 120 experience scales the
            // bar to 0.25.
            float Progress = crewMember.CurrentExperience[ID] / crewMember.ExperienceToNextLevel[ID];
            ProgressBar.localScale = new Vector3(Progress, 1.0f, 1.0f);
        }
    }
}
