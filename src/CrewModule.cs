/*
 * Holds a module's crew slots and slot types, opens or closes its screen panel, draws from a
 * storage listed by its ModuleCore's PartOf, and saves and loads its crew. CrewSlot reads Slots
 * and SlotType by the same index, as parallel arrays.
 */
using UnityEngine;

public class CrewModule : MonoBehaviour
{
    public CrewMember[] Slots;
    public int[] SlotType;

    public CrewModulePanel ConnectedCrewModulePanel;

    public ModuleCore moduleCore;

    public Storage StorageWithFood;

    // Use this for initialization
    void Awake()
    {
        moduleCore = GetComponentInParent<ModuleCore>();
    }

    // Update is called once per frame
    void Update()
    {
        if (moduleCore.Built == false) return;
    }

    /// <summary>
    /// Repeated calls with the same value change nothing, and at most one panel exists per module.
    /// </summary>
    public void SetShowUI(bool NewValue)
    {
        if (NewValue == true)
        {
            if (ConnectedCrewModulePanel == null)
            {
                ConnectedCrewModulePanel = Instantiate(CrewCore.Global.CrewModulePanelPrefab);
                ConnectedCrewModulePanel.ConnectedCrewModule = this;
                ConnectedCrewModulePanel.transform.SetParent(CrewCore.Global.RootForPanels, false);
            }
        }
        else
        {
            if (ConnectedCrewModulePanel != null)
            {
                Destroy(ConnectedCrewModulePanel.gameObject);
                ConnectedCrewModulePanel = null;
            }
        }
    }

    public Storage FindStorageWithFood()
    {
        // Returns the first storage whose ContentID is 19, or null when none is listed.
        foreach (Storage storage in moduleCore.PartOf.Storages)
            if (storage.ContentID == 19) return storage;
        return null;
    }
    public void UpdateParts()
    {
        StorageWithFood = FindStorageWithFood();
    }

    public bool ConsumeFood()
    {
        bool Result = false;

        if (StorageWithFood == null)
        { 
            StorageWithFood = FindStorageWithFood();
        }

        if (StorageWithFood != null)
        {
            // The draw is deltaTime/600 per frame, so one unit lasts 600 seconds; at 60 frames per
            // second each frame removes about 0.0000278.
            Result = StorageWithFood.Modify(-Time.deltaTime * 0.0016666667f, true); // Check if there is enough food
            if (Result == false) // If there aren't enough food, re-Find storage
            {
                // When the cached storage refuses the amount, the search runs again and the draw
                // is retried once on whichever storage is found first.
                StorageWithFood = FindStorageWithFood();
                if (StorageWithFood != null)
                     Result = StorageWithFood.Modify(-Time.deltaTime * 0.0016666667f, true); // And check again
            }
        }
       
        return Result;
    }

    public int GetFreeSlot()
    {
        for (int i = 0; i < Slots.Length; i++)
            if (Slots[i] == null) return i;
        return -1; // No free slot
    }

    public object[] Save()
    {
        // The saved array has one entry per slot, with null for an empty slot, so Load can map the
        // entries back by index.
        object[] Data = new object[Slots.Length];

        for (int i = 0; i < Slots.Length; i++)
        {
            if (Slots[i] != null)
            {
                Data[i] = Slots[i].Save();
            }
        }
        
        return Data;
    }

    public void Load(object[] LoadData, int Faction = -1)
    {
        for (int i = 0; i < Slots.Length; i++)
        {
            // Slots past the end of LoadData are left as they are; a null entry empties its slot.
            if (LoadData.Length > i)
            {
                if (LoadData[i] != null)
                {
                    CrewCore.Global.CreateEmptyCrewMember(this, i);
                    Slots[i].Load((object[])LoadData[i], Faction);
                }
                else
                    Slots[i] = null;
            }
        }
    }
}
