/*
 * Fills the static name and description tables for seven skills in Awake. A skill ID is the index
 * into both arrays, as SkillGUI and the crew slot types use it.
 */
using UnityEngine;

public class SkillsList : MonoBehaviour
{
    public static string[] Name;
    public static string[] Description;

    // Use this for initialization
    void Awake()
    {
        // Readers in Update rely on this Awake having run on an active SkillsList in the scene.
        Name = new string[7];
        Description = new string[7];
        Name[0] = "Pilot";
        Name[1] = "Engineer";
        Name[2] = "Gunner";
        Name[3] = "Combat";
        Name[4] = "Radar";
        Name[5] = "Miner";
        Name[6] = "Shield";

        Description[0] = "Unfinished skill";
        // The build rates are part of the text and are not read by any code here.
        Description[1] = "Engineers gain experience during construction, deconstruction or repairing modules.\n\nExperienced engineers can reduce energy costs and increase the speed of engineering works."
             + "\n\nBuild rates: \nLevel 0: 5.5" + 
                        " \nLevel 1: 12" +
                        " \nLevel 2: 19.5" +
                        " \nLevel 3: 28" +
                        " \nLevel 4: 37.5" +
                        " \nLevel 5: 48";

        Description[2] = "Unfinished skill";
        Description[3] = "Unfinished skill";
        Description[4] = "Unfinished skill";
        Description[5] = "Unfinished skill";
        Description[6] = "Unfinished skill";
    }
}
