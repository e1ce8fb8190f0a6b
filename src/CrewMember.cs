/*
 * Simulates one ship crew member: each frame it moves morale by duty status, fills or drains food
 * depending on whether its module supplied food, warns about or removes a starving member, and
 * recomputes build rate. Name, rank, duty and seat changes go to every peer as NetworkView RPCs
 * whose handlers apply them, and seats are resolved by module ObjectID. Save and Load pack the
 * state into an 11-slot array, and both rely on the same order.
 */
using UnityEngine;
using System.Collections;

public class CrewMember : MonoBehaviour {
    [Header("Location")]
    public CrewModule InCrewModule;
    public int OnSlot;


    [Header("Parameters")]
    public int Faction;
    public string Name;
    public string Rank;
    public float Health = 1f;
    public float LifeSupport = 1f;
    public float CurrentMorale;
    public bool OnDuty;

    //to calculate the blockdestruction rate
    public float BuildRate;

    [Header("Skills")]
    public int[] Level = new int[7];
    public float[] CurrentExperience = new float[7];
    public float[] ExperienceToNextLevel = new float[7];

    [Header("Food")]
    public float Food = 1f;
    public bool NoFoodMessageSent;




    void Awake()
    {
        for (int i = 0; i < 7; i++ )
        {
            ExperienceToNextLevel[i] = 100;
        }
    }

    void UpdateBuildRate()
    {
        // Worked example: Level[1] = 2 gives Leader 3, Multiplier 1.3 and BuildRate 3 × 1.3 × 5 =
        // 19.5; at level 0 the result is 5.5.
        float Leader = Level[1] + 1;

        float Multiplier = 1f + (Leader * 0.1f);

        BuildRate = Leader * Multiplier * 5;
    }

    // Update is called once per frame
    void Update () {

        if (OnDuty == true)
        {
            // Morale moves 2 per second and is clamped to 0..1, so a swing from one end to the
            // other takes half a second.
            CurrentMorale -= Time.deltaTime * 2;
        }
        else
        {
            CurrentMorale += Time.deltaTime * 2;
        }
        CurrentMorale = Mathf.Clamp01(CurrentMorale);

        //check living needs

        bool FoodConsume = InCrewModule.ConsumeFood();
        // That is 1/1800 per second, so a full food value of 1 runs out after 1800 seconds without
        // supply.
        float FoodCost = 1f / (60f * 30f); //30 minute for food depletion
        if (FoodConsume == true)
        {
            Food += FoodCost * Time.deltaTime;
        }
        else
        {
            Food -= FoodCost * Time.deltaTime;
        }
        Food = Mathf.Clamp01(Food);

        // This runs on every frame in which the module gave no food, so the warning is set again
        // each frame until food returns.
        if (FoodConsume == false)
        {
            string Message = LocalizationCore.GetTextByID(199) + ". " + Name + " " + LocalizationCore.GetTextByID(200);
            InCrewModule.moduleCore.SetWarningText(Message);
        }


        if (Food <= 0)
        {
            // Destroy is deferred to the end of the frame, so gameObject is still valid as the
            // notification target below, which only the member's own faction sees.
            GameObject.Destroy(gameObject);
            if (GameManager.Global.MyFactionID == Faction)
            {
                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(201), Name + " " + LocalizationCore.GetTextByID(202), 600f, gameObject);
            }
        }

        UpdateBuildRate();

    }

    public void AddExperience(int ID, float Amount)
    {
        // At most one level is gained per call: with a threshold of 100, adding 250 leaves 150
        // experience, a threshold of 140 and one extra level.
        CurrentExperience[ID] += Amount;
        if (CurrentExperience[ID] >= ExperienceToNextLevel[ID])
        {
            CurrentExperience[ID] -= ExperienceToNextLevel[ID];
            ExperienceToNextLevel[ID] *= 1.4f;
            Level[ID] += 1;
        }
    }

    public void SendChangeStatus()
    {
        GetComponent<NetworkView>().RPC("ChangeStatus", RPCMode.All);
    }

    [RPC]
    void ChangeStatus()
    {
        // This toggles rather than sets, so each broadcast flips duty on every peer and two sends
        // cancel out.
        OnDuty = !OnDuty;
    }

    bool ConsumeFood()
    {
        // Takes one food part from the first PartsStorage under the root that can supply it, and
        // returns false if none could.
        PartsStorage[] Storages = transform.root.GetComponentsInChildren<PartsStorage>();
        foreach (PartsStorage storage in Storages)
        {
            int Amount = storage.Remove(12/*food part*/, 1, true);
            if(Amount==1)
            {
                return true;
            }
        }

        return false;
    }

    public void MoveTo(CrewModule module, int slot)
    {

        CrewMember CrewToSwap = module.Slots[slot];

        int InCrewModuleID = module.GetComponent<ObjectID>().ID;
        // Both IDs are read before any RPC because AssignTo rewrites InCrewModule and OnSlot.
        int OwnerCrewModuleID = InCrewModule.GetComponent<ObjectID>().ID;

        if (CrewToSwap != null)
        {
            Debug.Log(Name + " and " + CrewToSwap.Name + " is swapped");
            // Swap: the occupant takes this member's old module and slot, then this member takes
            // the target slot.
            CrewToSwap.GetComponent<NetworkView>().RPC("AssignTo",RPCMode.All, OwnerCrewModuleID, OnSlot);
            GetComponent<NetworkView>().RPC("AssignTo", RPCMode.All, InCrewModuleID, slot);
        }
        else
        {
            Debug.Log(Name+" moved to module "+ InCrewModuleID +", slot "+slot, gameObject);
            GetComponent<NetworkView>().RPC("EmptyCrewSlot", RPCMode.All, OwnerCrewModuleID, OnSlot);
            GetComponent<NetworkView>().RPC("AssignTo", RPCMode.All, InCrewModuleID, slot);
        }

    }

    static CrewModule FindCrewModule(int moduleID)
    {
        var found = NetworkUtility.FindObjectWithID(moduleID);
        return found != null ? found.GetComponent<CrewModule>() : null;
    }

    static bool IsSlotInRange(ICollection slots, int slot)
    {
        // A null collection and an out-of-range index both give false, so the RPC handlers ignore
        // bad input instead of throwing.
        return slots != null && slot >= 0 && slot < slots.Count;
    }

    [RPC]
    void AssignTo(int moduleID, int slot)
    {
        CrewModule target = FindCrewModule(moduleID);
        if (target == null || !IsSlotInRange(target.Slots, slot))
        {
            return;
        }

        // Parenting with worldPositionStays false, then zeroing local position and rotation, snaps
        // the member onto the module's origin.
        transform.SetParent(target.transform, false);
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;

        target.Slots[slot] = this;
        InCrewModule = target;
        OnSlot = slot;

        target.transform.root.GetComponent<ShipCore>().UpdateCrewOnBoard();
    }

    [RPC]
    void EmptyCrewSlot(int moduleID, int SlotID)
    {
        CrewModule EmptySlotOn = FindCrewModule(moduleID);
        if (EmptySlotOn == null || !IsSlotInRange(EmptySlotOn.Slots, SlotID))
        {
            return;
        }
        EmptySlotOn.Slots[SlotID] = null;

        EmptySlotOn.transform.root.GetComponent<ShipCore>().UpdateCrewOnBoard();
     }

    public void SetName(string NewName)
    {
        GetComponent<NetworkView>().RPC("SetNameRPC", RPCMode.All, NewName);
    }

    [RPC]
    void SetNameRPC(string NewName)
    {
        Debug.Log(Name + " changes name to " + NewName, gameObject);
        Name = NewName;
    }

    public void SetRank(string NewRank)
    {
        GetComponent<NetworkView>().RPC("SetRankRPC", RPCMode.All, NewRank);
    }

    [RPC]
    public void SetRankRPC(string NewRank)
    {
        Debug.Log(Name + " changes rank to " + NewRank, gameObject);
        Rank = NewRank;
    }

    public void BeginChangeName()
    {
        PopupTextEditorCore.Global.CreatePopupTextEditor(gameObject, "SetName",Name);
    }

    public void BeginChangeRank()
    {
        PopupTextEditorCore.Global.CreatePopupTextEditor(gameObject, "SetRank", Rank);
    }

    public object[] Save()
    {
        // The order here must match the casts in Load; the skill arrays are stored as references,
        // not copies.
        object[] Info = new object[11];

        Info[0] = Name;
        Info[1] = CurrentMorale;
        Info[2] = Health;
        Info[3] = Food;
        Info[4] = LifeSupport;
        Info[5] = Faction;
        Info[6] = Level;
        Info[7] = CurrentExperience;
        Info[8] = ExperienceToNextLevel;
        Info[9] = Rank;
        Info[10] = GetComponent<ObjectID>().ID;

        return Info;
    }

    public void Load(object[] LoadInfo, int OverrideFaction=-1)
    {
        Name = (string)LoadInfo[0];
        CurrentMorale  = (float)LoadInfo[1];
        Health = (float)LoadInfo[2];
        Food = (float)LoadInfo[3];
        LifeSupport = (float)LoadInfo[4];
        Faction = (int)LoadInfo[5];
        // -1 keeps the saved faction, and any other value replaces it.
        if (OverrideFaction != -1)
        {
            Faction = OverrideFaction;
        }
        // The loaded arrays replace those built in Awake, so their lengths and thresholds come
        // from the save.
        Level = (int[])LoadInfo[6];
        CurrentExperience =(float[])LoadInfo[7];
        ExperienceToNextLevel=(float[])LoadInfo[8];
        Rank=(string)LoadInfo[9];
        GetComponent<ObjectID>().ID = (int)LoadInfo[10];
    }
}
