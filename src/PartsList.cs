/*
 * Builds static parallel tables of part data in Awake, where index k in Name, Mass, Volume,
 * BuildTime, RequiresElement and RequiresCount describes the same part. Icon is the
 * inspector-assigned IconSet, so its sprites are matched to parts by the same index. After the
 * entries are added, every Mass is replaced by twice its Volume, and every required count is
 * divided by 10.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PartsList : MonoBehaviour
{
    public static List<string> Name;
    public static List<Sprite> Icon;

    public static List<float> Mass;
    public static List<float> Volume;
    public static List<float> BuildTime;
    /// <summary>
    /// RequiresElement[k][a] pairs with RequiresCount[k][a], so the two inner arrays must have
    /// equal length.
    /// </summary>
    public static List<int[]> RequiresElement;
    public static List<float[]> RequiresCount;


    public List<Sprite> IconSet;

    /// <summary>
    /// Each Awake replaces the static lists with new ones, so entries are never appended twice.
    /// </summary>
    void Awake()
    {
        Name = new List<string>();
        // Icon refers to the same list instance as IconSet, not to a copy.
        Icon = IconSet;

        Mass = new List<float>();
        Volume = new List<float>();
        BuildTime = new List<float>();
        RequiresElement = new List<int[]>();
        RequiresCount = new List<float[]>();

        #region Resources
        Name.Add("Metal Plate");
        Mass.Add(2);
        Volume.Add(4f);
        BuildTime.Add(5f);
        RequiresElement.Add(new int[] { 4, 5 });
        RequiresCount.Add(new float[] { 3f, 5f });

        Name.Add("Armored Plate");
        Mass.Add(3);
        Volume.Add(3.5f);
        BuildTime.Add(15f);
        RequiresElement.Add(new int[] { 0, 4, 5, 7 });
        RequiresCount.Add(new float[] { 1f, 5f, 3f, 4f });

        Name.Add("Fasteners Kit");
        Mass.Add(0.6f);
        Volume.Add(1.5f);
        BuildTime.Add(6f);
        RequiresElement.Add(new int[] { 4, 5, 7 });
        RequiresCount.Add(new float[] { 2f, 2f, 3f });

        Name.Add("Metal Tube");
        Mass.Add(1);
        Volume.Add(9);
        BuildTime.Add(5f);
        RequiresElement.Add(new int[] { 4, 5 });
        RequiresCount.Add(new float[] { 1f, 4f });
        
        Name.Add("Wires");
        Mass.Add(0.1f);
        Volume.Add(3f);
        BuildTime.Add(2f);
        RequiresElement.Add(new int[] { 8 });
        RequiresCount.Add(new float[] { 3f });

        Name.Add("Magnet");
        Mass.Add(0.3f);
        Volume.Add(2f);
        BuildTime.Add(8f);
        RequiresElement.Add(new int[] { 6, 9 });
        RequiresCount.Add(new float[] { 3f, 4f });
        
        Name.Add("Motor");
        Mass.Add(1f);
        Volume.Add(10f);
        BuildTime.Add(10f);
        RequiresElement.Add(new int[] { 6, 8, 9 });
        RequiresCount.Add(new float[] { 3f, 4f, 2f });
        
        Name.Add("Battery");
        Mass.Add(0.6f);
        Volume.Add(5f);
        BuildTime.Add(5f);
        RequiresElement.Add(new int[] { 6, 7 });
        RequiresCount.Add(new float[] { 5f, 3f });

        Name.Add("Capacitor");
        Mass.Add(0.3f);
        Volume.Add(4f);
        BuildTime.Add(10f);
        RequiresElement.Add(new int[] { 1, 6 });
        RequiresCount.Add(new float[] { 3, 4f });

        Name.Add("Superconductor");
        Mass.Add(0.1f);
        Volume.Add(3);
        BuildTime.Add(15f);
        RequiresElement.Add(new int[] { 4, 8, 9 });
        RequiresCount.Add(new float[] { 1f, 5f, 4f });

        Name.Add("Computer Plate");
        Mass.Add(0.5f);
        Volume.Add(2f);
        BuildTime.Add(14f);
        RequiresElement.Add(new int[] { 1, 2, 8 });
        RequiresCount.Add(new float[] { 1f, 5f, 1f });

        Name.Add("Light Projectiles");
        Mass.Add(0.01f);
        Volume.Add(0.2f);
        BuildTime.Add(0.4f);
        RequiresElement.Add(new int[] { 4, 5 });
        RequiresCount.Add(new float[] { 0.1f, 0.1f });

        Name.Add("Food Rations");
        Mass.Add(0.05f);
        Volume.Add(0.1f);
        BuildTime.Add(0f);
        // Empty requirement arrays mean the part needs nothing, and the scaling loop below skips
        // them.
        RequiresElement.Add(new int[] { });
        RequiresCount.Add(new float[] { });

        Name.Add("Rockets");
        Mass.Add(170f);
        Volume.Add(95f);
        BuildTime.Add(30f);
        RequiresElement.Add(new int[] { });
        RequiresCount.Add(new float[] { });
        #endregion

        // For example, Metal Plate ends with Mass 4 × 2 = 8 instead of 2, and its counts 3 and 5
        // become 0.3 and 0.5.
        for (int k = 0; k < RequiresCount.Count; k++)
        {
            Mass[k] = Volume[k] * 2;
            for (int a = 0; a < RequiresCount[k].Length; a++)
            {
                RequiresCount[k][a] /= 10f;
            }
        }
    }
}
