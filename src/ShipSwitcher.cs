/*
 * Keeps the player faction's lists of command modules and crew, and binds the camera, direction
 * pointer, input, weapon and monitor singletons to one active command module. GetAllShips fills
 * the lists from the scene and selects the first entry. Next and Previous step through the list
 * with wrap-around. SwitchTo does the binding and records the list index. Update prunes destroyed
 * entries, handles hotkeys, and rebinds when the active module's root ShipCore changes.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShipSwitcher : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach the switcher through this.
    /// </summary>
    public static ShipSwitcher Global;

    public AudioClip SwitchSound;
    public ShipsListGUI shipsListGUI;

    [Header("Ship and Crew list")]
    public List<CrewMember> AllCrewMembers;
    public List<CommandModule> AllCommandModules;

    [Header("Active ship")]
    public ShipCore ActiveShipCore;
    public CommandModule ActiveComModule;
    public int CurrentShipIndex;

    [Header("Links")]
    public ShipDirectionPointer DirPointer;
    public PowerMonitorCP PowerMonitor;
    public FuelMonitorCP FuelMonitor;
    public FoodMonitor foodMonitor;

    void Awake()
    {
        Global = this;    
    }


    /// <summary>
    /// Looks at the root ShipCore of Target and returns true when any of its ConnectedParts is the
    /// active ShipCore, so a part joined to the active ship counts as active too.
    /// </summary>
    public bool isThisActiveShip(Transform Target)
    {
        foreach (ShipCore core in Target.root.GetComponent<ShipCore>().ConnectedParts)
        {
            if (core == ActiveShipCore)
                return true;
        }
        return false;

    }

    public void ShowHPBars()
    {
        Debug.Log("Show damaged module on active ship");
        if (ActiveShipCore != null)
        {
            foreach (ShipCore part in ActiveShipCore.ConnectedParts)
            {
                foreach (ModuleCore M in part.ConsistOfModules)
                {
                    // Only modules whose hit-point factor differs from exactly 1 get a
                    // TakingDamage call, with a zero amount.
                    if (M.hitPoints.Factor != 1)
                    {
                        M.hitPoints.TakingDamage(0, false, 0);
                    }
                }
            }

        }
        else
        {
            Debug.Log("No active ship");
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Show HP bars")))
        {
            ShowHPBars();
        }

        if (ActiveShipCore != null)
        {
            // Recolors the active ship's orbit line every frame when an OrbitTrajectory with a
            // renderer is present.
            OrbitTrajectory O = ActiveShipCore.GetComponent<OrbitTrajectory>();
            if (O != null && O.OrbitRenderer != null)
            { 
                O.OrbitRenderer.color = GameGUI.Global.ColorBlue;              
            }
        }

        //  Remove null command modules
        for(int i = 0;i < AllCommandModules.Count; i++)
        {
            // Destroyed Unity objects compare equal to null, so modules that were destroyed are
            // dropped here.
            if (AllCommandModules[i] == null)
                AllCommandModules.RemoveAt(i);
        }

        //  Remove null crew members
        for (int i = 0; i < AllCrewMembers.Count; i++)
        {
            if (AllCrewMembers[i] == null)
                AllCrewMembers.RemoveAt(i);
        }

        //  Debug switcher
        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Previous ship"))) { Previous(); }
        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Next ship"))) { Next(); }

        //  Always bind control to selected com module
        if ((ActiveComModule != null) && (ActiveComModule.transform.root.GetComponent<ShipCore>() != ActiveShipCore))
        {
            // When the active module's root ShipCore differs from the cached ActiveShipCore, for
            // example after the module was moved under another root, SwitchTo rebinds every link
            // to the new ship.
            SwitchTo(ActiveComModule);
        }
    }

    public void GetAllShips(bool CreateShipIfListEmpty = false)
    {
        Debug.Log("Find all ships of my faction: " + GameManager.Global.MyFactionID);
        //  Gets all commandmodules
        AllCrewMembers = new List<CrewMember>();
        // Rebuilds both lists from every matching object in the scene, keeping only those of
        // GameManager's faction.
        CrewMember[] Crew = FindObjectsOfType<CrewMember>();
        foreach (CrewMember M in Crew)
        {
            if (M.Faction == GameManager.Global.MyFactionID)
                    AllCrewMembers.Add(M);            
        }

        AllCommandModules = new List<CommandModule>();
        CommandModule[] CM = FindObjectsOfType<CommandModule>();
        foreach (CommandModule M in CM)
        {
            if (M.moduleCore.Faction == GameManager.Global.MyFactionID)
            {
                AllCommandModules.Add(M);
                Debug.Log("ComModule added");
            }
        }

        //  Set active first command module
        if (AllCommandModules.Count > 0)
            SwitchTo(0);

        // This runs after the lists are built and the first module is selected. A request for a
        // new ship is sent only when the caller asked for one and no command module was found.
        if (CreateShipIfListEmpty)
        {
            Debug.Log("GetAllShips was invoked with CreateShipIfListEmpty mode");
            //  Make a ship for player if no other command modules left
            if (AllCommandModules.Count == 0)
            {
                Debug.Log("Have no any ships, sending request to create one");
                PlayerRespawner.Global.CreateNewShip();
            }
        }
    }

    public void AddShipInTheList(CommandModule commandModule)
    {

        // A duplicate is not added, only logged; the ships GUI is regenerated in both cases.
        if (AllCommandModules.IndexOf(commandModule) == -1)
        {
            AllCommandModules.Add(commandModule);
            Debug.Log("New command module added in the ship list", commandModule.gameObject);
        }
        else
        {
            Debug.LogWarning("This command module already exist in the list: " + commandModule.Name, commandModule.gameObject);
        }
        shipsListGUI.Regenerate();
    }

    public void RemoveShipFromTheList(CommandModule commandModule)
    {
        // List.Remove ignores a module that is not in the list; the GUI is rebuilt either way.
        AllCommandModules.Remove(commandModule);
        Debug.Log("Command module removed from the ship list: " + commandModule.Name);
        shipsListGUI.Regenerate();
    }

    [RPC]
    public void AssignNewShip(NetworkViewID NewShipID)
    {
        //  Spawn on client side by server request
        GameObject NewShip = NetworkView.Find(NewShipID).transform.root.gameObject;

        // Called by RPC. The view's root object is the new ship, and the first CommandModule among
        // its children is appended without a duplicate check and made active.
        CommandModule CM = NewShip.GetComponentInChildren<CommandModule>();
        AllCommandModules.Add(CM);
        SwitchTo(CM);
    }

    /// <summary>
    /// Setup variables and connect all debug module to the command module other ship
    /// </summary>
    /// <param name="commandModule"></param>
    public void SwitchTo(CommandModule commandModule)
    {
        if (commandModule == null)
        {
            // A null module clears every link and sets CurrentShipIndex to -1, so the next call to
            // Next lands on index 0.
            CameraController.Global.SetTarget(null);
            DirPointer.Target = null; UserInputs.Global.ConnectedTo = null; WeaponInput.Global.ConnectedWeaponManager = null;
            PowerMonitor.ConnectedShipCore = null;
            FuelMonitor.ConnectedTo = null;
            foodMonitor.ConnectedTo = null;
            ActiveShipCore = null; ActiveComModule = null;
            CurrentShipIndex = -1;
            return;
        }

        CameraController.Global.SetTarget(commandModule.transform);
        DirPointer.Target = commandModule.transform;

        //  Debug modules update communication with shipcore module
        UserInputs.Global.Assign(commandModule.GetComponentInChildren<EngineController>());
        // Each consumer is fed from the module's own children or its root object, so all links
        // point at the same ship.
        WeaponInput.Global.ConnectedWeaponManager = commandModule.GetComponentInChildren<WeaponManager>();
        PowerMonitor.ConnectedShipCore = commandModule.transform.root.GetComponent<ShipCore>();
        FuelMonitor.ConnectedTo = commandModule.transform.root.gameObject;
        foodMonitor.ConnectedTo = commandModule.GetComponentInChildren<ResourceManager>();

        // The index recorded below is -1 when the module is not in AllCommandModules, so Next then
        // starts from 0.
        ActiveComModule = commandModule;
        ActiveShipCore = commandModule.transform.root.GetComponent<ShipCore>();

        //  Remember index
        CurrentShipIndex = AllCommandModules.IndexOf(commandModule);

        GameGUI.Global.UpdateOverlayButtons();
    }

    /// <summary>
    /// Overload 'SwitchTo' with int Index
    /// </summary>
    /// <param name="Index"></param>
    public void SwitchTo(int Index)
    {
        Debug.Log("Switch to ship: " + Index);
        // Index must lie within AllCommandModules; out-of-range values throw from the list
        // indexer.
        SwitchTo(AllCommandModules[Index]);
    }

    /// <summary>
    /// Do switch relatively to current index
    /// </summary>
    public void Next()
    {
        if (AllCommandModules.Count == 0)
            return;

        // With CurrentShipIndex at -1, NextIndex is 0, the first ship.
        int NextIndex = CurrentShipIndex + 1;

        Debug.Log("Switch to next ship " + CurrentShipIndex + " -> " + NextIndex);

        // Wraps past the end back to 0; for example, with 3 ships index 2 goes to 0. An empty list
        // switches nothing.
        if (NextIndex > AllCommandModules.Count - 1)
            NextIndex = 0;

        SwitchTo(NextIndex);
        // The switch sound plays only after a switch, not for an empty list.
        AudioManager.Global.Play(SwitchSound, 1);
    }

    /// <summary>
    /// Do switch relatively to current index
    /// </summary>
    public void Previous()
    {
        if (AllCommandModules.Count == 0)
            return;

        // From -1 this gives -2, which the wrap below turns into the last entry.
        int PrevIndex = CurrentShipIndex - 1;
        // Wraps below 0 to the last entry; with 3 ships index 0 goes to 2. An empty list switches
        // nothing.
        if (PrevIndex < 0)
            PrevIndex = AllCommandModules.Count - 1;

        SwitchTo(PrevIndex);
        AudioManager.Global.Play(SwitchSound, 1);
    }

    //  End of the class
}
