/*
 * Rebuilds a station's quest list as Text lines under ContentGroup, one line per quest in
 * ConnectedTo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Mission list of the selected station: one line per available quest.
/// </summary>
public class QuestsPanel : MonoBehaviour
{
    public QuestsHolder ConnectedTo;
    public Text QuestLinePrefab;
    public Transform ContentGroup;
    public List<Text> CreatedLines;

    public void Generate()
    {
        // The lines from the previous call are destroyed first, so calling this repeatedly does
        // not pile them up.
        foreach (Text Line in CreatedLines)
            Destroy(Line.gameObject);
        CreatedLines = new List<Text>();

        if (ConnectedTo.AvailableQuests == null) return;
        foreach (QuestsHolder.Quest Quest in ConnectedTo.AvailableQuests)
        {
            Text NewLine = Instantiate(QuestLinePrefab);
            NewLine.transform.SetParent(ContentGroup, false);
            // Builds the line as the resource name, the amount, the reward and then a localized
            // word.
            NewLine.text = ResourcesList.Global.GetName(Quest.ResourceID) + " x" + Quest.Amount + " - " + Quest.Reward + " " + LocalizationCore.GetTextByID(581);
            CreatedLines.Add(NewLine);
        }
    }
}
