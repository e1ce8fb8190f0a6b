/*
 * Runs crew drag-and-drop and hover handling on the GUI, and creates crew members across the
 * network. Update reads what GuiRaycaster reports under the cursor, sets the hover info text,
 * toggles the info panel on right-click and moves a crew member between slots when the left button
 * drags it. A new member starts at RequestForNewCrewMember, which reaches the server; there
 * RequestForNewCrewMemberRPC allocates the IDs and a name and broadcasts CreateCrewMember, so
 * every peer builds the same object. Global is set in Awake and gives the other crew scripts their
 * access.
 */
using UnityEngine;

public class CrewCore : MonoBehaviour
{
    public static CrewCore Global;

    public CrewMember CrewMemberPrefab;

    [Header("Drag and Drop")]
    public CrewMember HoveredCrewMember;
    public CrewSlot HoveredCrewSlot;
    public CrewMember GrabbedCrewMember;
    public CrewSlot DraggedCrewSlotIcon;
    public AudioClip GrabAudio;
    public AudioClip DropAudio;

    [Header("GUI")]
    public bool DisplayGUI = false;
    public Transform RootForPanels;
    public CrewModulePanel CrewModulePanelPrefab;
    public CrewSlot CrewSlotPrefab;
    public CrewMemberInfoPanel crewMemberInfoPanel;

    // Use this for initialization

    void Awake()
    {
        Global = this;
    }

    // Update is called once per frame
    void Update()
    {

        if (ShipSwitcher.Global.ActiveShipCore != null)
        {
        }

        // Hover state is rebuilt from scratch every frame, so it is null whenever the cursor is
        // off a crew slot.
        HoveredCrewMember = null; // Clear pointer
        HoveredCrewSlot = null;

        if (GuiRaycaster.CursorOn != null) // Cursor currently hovers some GUI element?
        {
            HoveredCrewSlot = GuiRaycaster.CursorOn.GetComponent<CrewSlot>(); // Hovers crew slot?
            if (HoveredCrewSlot != null)
            {
                HoveredCrewMember = HoveredCrewSlot.GetCrewMember(); // Get crew member
            }
        }

        if (GuiRaycaster.CursorOn)
        {
            SkillGUI skillGUI = GuiRaycaster.CursorOn.GetComponent<SkillGUI>();

            if (skillGUI)
            {
                OnHoverInfoDisplayer.Global.Text = SkillsList.Description[skillGUI.ID];
            }
        }

        if (HoveredCrewMember != null && Input.GetMouseButtonDown(1))
        {
            // Right-clicking the member already shown closes the panel; any other member replaces
            // it.
            if (CrewMemberInfoPanel.Global.crewMember != HoveredCrewMember)
            {
                CrewMemberInfoPanel.Global.crewMember = HoveredCrewMember;
            }
            else
            {
                CrewMemberInfoPanel.Global.crewMember = null;
            }
        }

        if (HoveredCrewMember && Input.GetMouseButtonDown(0))
        {
            GrabbedCrewMember = HoveredCrewMember;

            // The dragged icon is a copy of the hovered slot, placed under the root of that slot's
            // hierarchy.
            DraggedCrewSlotIcon = Instantiate(HoveredCrewSlot);
            DraggedCrewSlotIcon.transform.SetParent(HoveredCrewSlot.transform.root, false);

            AudioManager.Global.Play(GrabAudio, 1.0f);
        }

        if (GrabbedCrewMember)
        {
            // The drop is handled before the general release below, which clears
            // GrabbedCrewMember; in the reverse order a release over a slot would never move
            // anyone.
            if (HoveredCrewSlot && Input.GetMouseButtonUp(0))
            {
                GrabbedCrewMember.MoveTo(HoveredCrewSlot.ConnectedCrewModulePanel.ConnectedCrewModule, HoveredCrewSlot.Index);

                GrabbedCrewMember = null; // Relase crew member

                AudioManager.Global.Play(DropAudio, 1.0f);
            }

            if(DraggedCrewSlotIcon)
            {
                // The icon trails the cursor by 20 pixels right and 20 down.
                DraggedCrewSlotIcon.transform.position = Input.mousePosition + new Vector3(20.0f, -20.0f, 0.0f);
            } 

            // Any release ends the drag, including one away from a slot, which leaves the crew
            // member where it was.
            if (Input.GetMouseButtonUp(0))
            {
                GrabbedCrewMember = null; // Relase crew member

                if (DraggedCrewSlotIcon)
                {
                    Destroy(DraggedCrewSlotIcon.gameObject);
                    DraggedCrewSlotIcon = null;
                }
            }
        }
    }

    public void RequestForNewCrewMember(CrewModule InsideModule, int InSlot, int ForFaction)
    {
        Debug.Log("CREW: Send request for new crew member to server");

        // An InSlot of -1 asks for the first free slot; if the module is full, the request is
        // dropped with a warning.
        if (InSlot == -1) InSlot = InsideModule.GetFreeSlot(); // Search for free slot if InSlot == -1
        if (InSlot == -1) // No free space for an additioal crew members
        {
            Debug.LogWarning("There is no free space for additional crew members", InsideModule.gameObject);
            return;
        }

        int ModuleID = InsideModule.GetComponent<ObjectID>().ID;

        // The server handles the request directly; a client forwards it to the server by RPC.
        if (Network.isServer)
        {
            RequestForNewCrewMemberRPC(ModuleID, InSlot, ForFaction);
        }
        else
        {
            GetComponent<NetworkView>().RPC("RequestForNewCrewMemberRPC", RPCMode.Server, ModuleID, InSlot, ForFaction);
        }
    }

    /// <summary>
    /// Runs on the server: it checks the slot and allocates a new object ID, a NetworkViewID and a
    /// name. It sends all of them to every peer, so each one creates an identical crew member.
    /// </summary>
    [RPC]
    public void RequestForNewCrewMemberRPC(int ModuleID, int InSlot, int ForFaction)
    {
        CrewModule crewModule = NetworkUtility.FindObjectWithID(ModuleID)?.GetComponent<CrewModule>();
        if (crewModule == null || crewModule.Slots == null || InSlot < 0 || InSlot >= crewModule.Slots.Length)
        {
            Debug.LogWarning("CREW: Invalid module or slot in crew member request. ModuleID: " + ModuleID + " Slot: " + InSlot);
            return;
        }

        int ObjectID = IdAllocator.Global.Allocate();
        NetworkViewID networkViewID = Network.AllocateViewID();
        string Name = NameGenerator.GenerateName();

        GetComponent<NetworkView>().RPC("CreateCrewMember", RPCMode.All, ModuleID, InSlot, ObjectID, networkViewID, ForFaction, Name);
    }

    // Only send by server
    [RPC]
    public void CreateCrewMember(int moduleID, int slotID, int objectID, NetworkViewID networkViewID, int factionID, string Name)
    {
        // Every peer repeats the slot check before spawning, so a bad module or slot is logged and
        // skipped before any slot is indexed.
        Debug.Log("CREW: New crew member created by server. Slot: " + slotID + " ObjectID: " + objectID + " NetworkViewID: " + networkViewID);

        // Find module core
        CrewModule crewModule = NetworkUtility.FindObjectWithID(moduleID)?.GetComponent<CrewModule>();
        if (crewModule == null || crewModule.Slots == null || slotID < 0 || slotID >= crewModule.Slots.Length)
        {
            Debug.LogWarning("CREW: Invalid module or slot for new crew member. ModuleID: " + moduleID + " Slot: " + slotID);
            return;
        }

        // Spawn prefab of crew member object
        CrewMember NewCrewMember = Instantiate(CrewMemberPrefab, crewModule.transform.position, crewModule.transform.rotation);
        NewCrewMember.transform.parent = crewModule.transform;

        // Setup spawned crew member
        NewCrewMember.GetComponent<ObjectID>().ID = objectID;
        NewCrewMember.GetComponent<NetworkView>().viewID = networkViewID;
        NewCrewMember.Name = Name;
        NewCrewMember.Faction = factionID;

        // Insert the crew member into free slot
        crewModule.Slots[slotID] = NewCrewMember;

        NewCrewMember.InCrewModule = crewModule;
        NewCrewMember.OnSlot = slotID;

        // Add crew member to local pool if they form same faction as local player
        if(factionID == GameManager.Global.MyFactionID)
        {
            // Only members of the local player's faction join AllCrewMembers, but every peer still
            // places the member in its module slot.
            ShipSwitcher.Global.AllCrewMembers.Add(NewCrewMember);
        }
        
        // The ShipCore on the module's root is told to recount its crew after the slot changes.
        crewModule.transform.root.GetComponent<ShipCore>().UpdateCrewOnBoard();
    }

    /// <summary>
    /// Opens the info panel and moves it beside the cursor, but assigns a crew member only when one
    /// is hovered.
    /// </summary>
    public void DisplayInfoPanel(CrewSlot ForCrewSlot)
    {
        crewMemberInfoPanel.gameObject.SetActive(true);

        if (HoveredCrewMember != null)
        {
            crewMemberInfoPanel.crewMember = HoveredCrewMember;
            crewMemberInfoPanel.transform.position = Input.mousePosition + new Vector3(20.0f, -20.0f, 0.0f);
        }
    }

    /// <summary>
    /// Creates a crew member locally, with no object ID, view ID, name or faction set, and places
    /// it in the given slot. CrewModule.Load uses it and then loads saved data into the new member.
    /// </summary>
    public void CreateEmptyCrewMember(CrewModule InsideModule, int slotID)
    {
        CrewMember NewCrewMember = Instantiate(CrewMemberPrefab, InsideModule.transform.position, InsideModule.transform.rotation);
        NewCrewMember.transform.parent = InsideModule.transform;
        InsideModule.Slots[slotID] = NewCrewMember;
        NewCrewMember.InCrewModule = InsideModule;
        NewCrewMember.OnSlot = slotID;
    }
}
