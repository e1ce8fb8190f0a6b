/*
 * Generates, saves and loads a station's delivery quests. GenerateSomeQuests builds a random list
 * from divisible solid resources. Save flattens each quest into an object[], and Load rebuilds the
 * list from that same layout.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Missions a station offers: deliveries of a resource for a reward in credits.
/// </summary>
public class QuestsHolder : MonoBehaviour
{
    [System.Serializable]
    public class Quest
    {
        public int ResourceID;
        public float Amount;
        public float Reward;
    }

    public List<Quest> AvailableQuests;
    public object[] DataToLoad;

    public void GenerateSomeQuests()
    {
        List<int> Resources = new List<int>();
        foreach (int ID in ResourcesList.Global.GetIDOfResourcesWithType(ContentTypes.Solid))
            if (!ResourcesList.Global.AllResources[ID].Indivisible)
                Resources.Add(ID);

        AvailableQuests = new List<Quest>();
        // The integer Random.Range excludes its maximum, so 1 to 3 quests are made; the loop stops
        // early if no resource qualifies.
        int Count = Random.Range(1, 4);
        for (int i = 0; i < Count && Resources.Count > 0; i++)
        {
            Quest NewQuest = new Quest();
            NewQuest.ResourceID = Resources[Random.Range(0, Resources.Count)];
            // Rounds to a multiple of 50: 437 → 8.74 → 9 → 450.
            NewQuest.Amount = Mathf.Round(Random.Range(100f, 1000f) / 50) * 50;
            // The reward is the market value plus 50%, so 450 units at price 2 pay 1350.
            NewQuest.Reward = Mathf.Round(NewQuest.Amount * ResourcesList.Global.AllResources[NewQuest.ResourceID].Price * 1.5f);
            AvailableQuests.Add(NewQuest);
        }
    }

    public object Save()
    {
        object[] Data = new object[AvailableQuests == null ? 0 : AvailableQuests.Count];
        for (int i = 0; i < Data.Length; i++)
            Data[i] = new object[] { AvailableQuests[i].ResourceID, AvailableQuests[i].Amount, AvailableQuests[i].Reward };
        return Data;
    }

    public void Load(object[] Data)
    {
        // The list is reset before the null check, so null data leaves no quests.
        AvailableQuests = new List<Quest>();
        if (Data == null) return;
        foreach (object Item in Data)
        {
            object[] QuestData = (object[])Item;
            Quest LoadedQuest = new Quest();
            LoadedQuest.ResourceID = (int)QuestData[0];
            LoadedQuest.Amount = (float)QuestData[1];
            LoadedQuest.Reward = (float)QuestData[2];
            AvailableQuests.Add(LoadedQuest);
        }
    }
}
