/*
 * Drives the in-game HUD each frame from shared singletons: Update reads the current selection and
 * active ship, then shows, hides or positions the capture radius, docking label and lights, enemy
 * indicator, orbit button, velocity label and large grid. The other methods handle buttons and
 * keys: they toggle windows, forward overlay switches to the active ship, and open orbit or
 * save/load panels. Credits and reputation arrive through server RPCs sent to every peer, and each
 * peer applies only the values for its own faction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class GameGUI : MonoBehaviour
{
    public static GameGUI Global;

    public ShipNameChanger  shipNameChanger;

    public PolarGrid        PolarGridPrefab;

    public CanvasScaler[]   CanvasScalers;

    public GameObject       ShipsListWindow;
    public SelectWorldWindow    SaveLoadWindow;

    public GameObject   LoadingScreen;

    [Header("Left buttons")]
    public Toggle    Inventory;
    public Toggle    Crew;
    public Toggle    Connectors;
    public Toggle    Joints;
    public Toggle    CenterOfMass;
    public Toggle    Stabilizer;

    [Header("Ship icons")]
    public ShipIcon ShipIconPrefab;
    public Transform ShipIconsRoot;
    public Transform CanvasRoot;

    public GameObject HelpWindow;

    public PlanetGUI planetGUI;

    public Text PlayerMoneyText;

    public OrbitParamCP OrbitParamPanelPrefab;
    public GameObject ShowOrbitParamButton;


    /// <summary>
    /// When true, Update opens an orbit panel for the active ship on each frame in which that
    /// ship's core has no OrbitTrajectory component.
    /// </summary>
    public bool ShowOrbitParamForActiveShip = false;

    [Header("Docking")]
    public GameObject DockingLabelRoot;
    public Text DockingLabelText;

    public Transform DockingLights;
    public AnimationCurve BlinkingLightsCurve;


    public SimpleTradePanel simpleTradePanel;

    [Header("Utility")]
    public Color ColorBlue;
    public Color ColorGreen;
    public Color ColorYellow;
    public Color ColorRed;
    public Color ColorGrey;


    public GameObject BuildButton;
    public GameObject DeconstructButton;


    public GameObject GridRoot;
    public GameObject GridLarge;


    public GameObject[] CanvasObjects;


    [Header("PointLabel")]
    public PointLabel PointLabelPrefab;
    public Transform PointLabelHolder;

    [Header("Center of Thrust")]
    public GameObject CenterOfThrustRoot;
    public Text       CenterOfThrustPosX;
    public Text       CenterOfThrustPosY;

    [Header("Next level")]


    public Text ReputationForNextLevel;

    [Header("Quests")]
    public QuestCircleDisplayer QuestCircleDisplayerPrefab;
    public GameObject AcceptedMissionsWindow;

    [Header("Target of Ships")]
    private int PreviousCount = 0;
    public GameObject EnemyShipsIndicator;
    public Text EnemyShipsCount;


    [Header("Linear velocity")]
    public Text VelocityLabel;


    [Header("Station capture")]
    public Transform      CaptureRadiusCircle;

    public GameObject CaptureStationButton;
    public CapturingStationGUI CapturingStationGUIPrefab;
    /// <summary>
    /// Last state pushed to CaptureStationButton; Update compares against it so SetActive is called
    /// only on a change.
    /// </summary>
    private bool NeedToDisplayCaptureButtonPrev = false;


    public Transform CaptureRadiusCirclePrefab;


    public CommandModule SelectedCommandModule;

    [Header("Module Warnings GUI")]
    public ModuleWarningGUI ModuleWarningGUIPrefab;
    public Transform ModuleWarningGUIHolder;

    [Header("Grid")]
    public float      GridLargeThreshold = 1000;

    /// <summary>
    /// Script components into the GameObject
    /// </summary>
    void Awake()
    {
        GameGUI.Global = this;
    }

    /// <summary>
    /// Command which runs when first initialized, but after Awake
    /// </summary>
	void Start () 
    {
        // Update moves this circle every frame without a null check, so it depends on this
        // instance existing.
        CaptureRadiusCircle =
            Instantiate(CaptureRadiusCirclePrefab);

        CaptureRadiusCircle.gameObject.name =
            "Capture radius for selected station";
	}

    public void SetGrid(bool NewValue)
    {
        GridRoot.SetActive(NewValue);
    }

    /// <summary>
    /// Finds the smallest LevelThreshold strictly above the current reputation, then lists every
    /// spawnable object with exactly that threshold. Example: with reputation 40 and thresholds 30,
    /// 50, 50 and 80, MinRepFound is 50, so the label shows 10 and names both objects at 50. If no
    /// threshold is above reputation, MinRepFound stays infinite and no names are listed.
    /// </summary>
    public void UpdateReputationGUI()
    {
        Debug.Log("Update reputation GUI");

        int ObjectID = -1;
        float MinRepFound = Mathf.Infinity;

        for (int i = 0; i < SpawnWindow.Global.Objects.Length; i++)
        {
            if (SpawnWindow.Global.Objects[i].LevelThreshold > 
                GameManager.Global.Reputation &&
                SpawnWindow.Global.Objects[i].LevelThreshold < MinRepFound)
            {
                ObjectID = i;
                MinRepFound = SpawnWindow.Global.Objects[i].LevelThreshold;
            }
        }

        float MinRep = MinRepFound - GameManager.Global.Reputation;

        List<int> RepWhole = new List<int>();

        string StringNewShipsIncoming = string.Empty;

        for (int i = 0; i < SpawnWindow.Global.Objects.Length; i++)
        {
            if (
                SpawnWindow.Global.Objects[i].LevelThreshold ==
                MinRepFound
            )
            {
                RepWhole.Add(i);

                // Each matching object's name goes on its own line below the count.
                StringNewShipsIncoming += "\n" +
                    SpawnWindow.Global.Objects[i].name;
            }
        }


        ReputationForNextLevel.text = LocalizationCore.GetTextByID(636) +
            ": " + Mathf.Round(MinRep) + StringNewShipsIncoming;
    }

    /// <summary>
    /// Command which runs every frame
    /// </summary>
	void Update () 
    {
        // A GUI element under the cursor that carries a ModuleWarningGUI has its warning text
        // passed to the hover displayer.
        if (GuiRaycaster.CursorOn != null)
        {
            ModuleWarningGUI warning = GuiRaycaster.CursorOn.GetComponent<ModuleWarningGUI>();

            if (warning != null)
            {
                OnHoverInfoDisplayer.Global.SetText(warning.TextToDisplay);
            }
        }


        // Initially deload
        CaptureRadiusCircle.transform.position = new Vector3(20000, 20000, 20000);

        // The circle was just parked far away; it comes back only when the selection is a neutral
        // station.
        bool NeedToDisplayCaptureRadius = false;

        if (SelectionManager.SelectedModuleCore != null)
        {
            // A selected core with no PartOf has no command module.
            SelectedCommandModule = null;
            if (SelectionManager.SelectedModuleCore.PartOf != null)
            {
                SelectedCommandModule = SelectionManager.SelectedModuleCore.
                    PartOf.GetMainCommandModule();
            }

            // All four checks must pass before the circle is centred on the station's command
            // module and the capture button is enabled below.
            if (SelectedCommandModule != null &&
                SelectedCommandModule.coreAI != null &&
                SelectedCommandModule.coreAI.isStation &&
                SelectedCommandModule.moduleCore.Faction == 3 // only neutrals
            )
            {
                CaptureRadiusCircle.transform.position =
                    SelectedCommandModule.transform.position;

                NeedToDisplayCaptureRadius = true;
            }
        }

        // The simple trader works on the selected module: its parts storage, storage or crew module.
        Transform Selected = SelectionManager.Selected;
        // The ternaries avoid calling GetComponentInChildren with no selection; each field is null
        // when nothing is selected or the selection lacks that component.
        simpleTradePanel.SelectedPartsStorage = Selected ? Selected.GetComponentInChildren<PartsStorage>() : null;
        simpleTradePanel.SelectedStorage = Selected ? Selected.GetComponentInChildren<Storage>() : null;
        simpleTradePanel.SelectedCrewModule = Selected ? Selected.GetComponentInChildren<CrewModule>() : null;

        // The button is touched only when the wanted state differs from the previous frame's.
        if (NeedToDisplayCaptureButtonPrev != NeedToDisplayCaptureRadius)
        {
            NeedToDisplayCaptureButtonPrev = NeedToDisplayCaptureRadius;

            CaptureStationButton.SetActive(
                NeedToDisplayCaptureRadius);
        }

        // Staff for orbital mechanics
        if (GameManager.Global.OrbitalMechanics)
        {
            // The planet panel is visible only while a planet is selected.
            planetGUI.gameObject.SetActive(SelectionManager.SelectedPlanet);

            // Set corresponding planet for displaying
            planetGUI.ConnectedPlanet =
                SelectionManager.SelectedPlanet;
        }

        // Below GridLargeThreshold the large grid is hidden by zero scale rather than
        // deactivation. At or above it, the grid is scaled to 20000 on every axis.
        if (Camera.main.transform.position.y < GridLargeThreshold)
             GridLarge.transform.localScale = Vector3.zero;
        else GridLarge.transform.localScale = new Vector3(20000,20000,20000);

        // Only if ship active
        if (GameManager.Global.GameStarted &&
            ShipSwitcher.Global.ActiveComModule != null)
        {
            // Control Ship switcher visibility
            ShipIconsRoot.gameObject.SetActive(
                Camera.main.orthographicSize > 20);

            // Show linear velocity for ship 
            if (!GameManager.Global.OrbitalMechanics)
            {
                // Shows the magnitude of the ship root's Rigidbody velocity times ten, rounded to
                // a whole number; a speed of 1.26 becomes 12.6 and shows as 13.
                VelocityLabel.text = System.Math.Round(
                                        (double)(ShipSwitcher.Global.ActiveComModule.transform.root.
                                        GetComponent<Rigidbody>().velocity.magnitude) * 10,
                                            0).ToString();
            }

            // Help window
            if (Input.GetKeyDown(KeyCode.F1))
            {
                SwitchHelp();
            }

            // Obtain docking data
            DockingHubAI DockingToHub = ShipSwitcher.Global.ActiveComModule.DockingToHub;
            int LocalDockingPortID = ShipSwitcher.Global.ActiveComModule.DockingToPortID;

            // Calculate docking time and display it
            if (ShipSwitcher.Global.ActiveComModule.DockingState == 0)
            {
                // DockingState 0 shows the label. A PositionInQueue other than -1 means the ship
                // is waiting in a queue, so only the queue text is shown and the lights keep their
                // last state.
                DockingLabelRoot.SetActive(true);

                if (ShipSwitcher.Global.ActiveComModule.PositionInQueue != -1)
                {
                    DockingLabelText.text =
                        LocalizationCore.GetTextByID(481) + "\n" +
                        LocalizationCore.GetTextByID(482) + " " +
                        ShipSwitcher.Global.ActiveComModule.PositionInQueue;
                }
                else
                {
                    // Otherwise the hub's docking task for this port supplies the remaining time.
                    // It is cast to int before formatting, so 12.9 becomes 12.
                    float WholeBuildTime =
                        DockingToHub.DockingTasks[LocalDockingPortID].GetTimeForDocking();

                    DockingLabelText.text = LocalizationCore.GetTextByID(480) +
                        "\n" +
                        Utility.IntToTime((int)WholeBuildTime);

                    DockingLights.gameObject.SetActive(true);

                    // Set docking lights position above dock port
                    DockingLights.position = DockingToHub.DockingTasks[LocalDockingPortID].dockingPort.transform.position -
                        new Vector3(0, 0.5f, 0);
                    // The lights sit half a unit below the port and copy its rotation.
                    DockingLights.rotation = DockingToHub.DockingTasks[LocalDockingPortID].dockingPort.transform.rotation;
                }
            }
            else
            {
                // Deactivate docking notification label
                DockingLabelRoot.SetActive(false);
                // Deactivate docking lights as they aren't needed
                DockingLights.gameObject.SetActive(false);
            }

            // Activate the orbit calculations button only if something is selected
            if (SelectionManager.Selected != null)
            {
                // The orbit button is offered only when the selected object's root carries a
                // Gravity component.
                Gravity comp = SelectionManager.Selected.root.GetComponent<Gravity>();

                if (comp != null)
                {
                    ShowOrbitParamButton.SetActive(true);
                }
                else
                {
                    ShowOrbitParamButton.SetActive(false);
                }
            }
            else
            {
                ShowOrbitParamButton.SetActive(false);
            }

            // Zero hides the indicator; any other count shows it as "x" plus the number, such as
            // "x3".
            if (PreviousCount != ShipSwitcher.Global.ActiveComModule.TargetOfShips.Count)
            {
                PreviousCount = ShipSwitcher.Global.ActiveComModule.TargetOfShips.Count;

                if (PreviousCount != 0)
                {
                    EnemyShipsIndicator.SetActive(true);
                    EnemyShipsCount.text = "x" + PreviousCount;
                }
                else
                {
                    EnemyShipsIndicator.SetActive(false);
                }
            }

            // Show specified ORBIT PARAM UI
            if (ShowOrbitParamForActiveShip)
            {
                // The panel is opened only while the active ship core has no OrbitTrajectory
                // component.
                OrbitTrajectory traj = ShipSwitcher.Global.ActiveShipCore.GetComponent<OrbitTrajectory>();
                if (traj == null)
                {
                    ShowOrbitParamFor(ShipSwitcher.Global.ActiveShipCore.transform);
                }
            }
        }


        // Staff for new GUI
        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Show Storages")))
        {
            // These key handlers run whether or not a game has started or a ship is active.
            Inventory.isOn = !Inventory.isOn;
        }

        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Show Connectors")))
        {
            Connectors.isOn = !Connectors.isOn;
        }

        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Show Joints")))
        {
            Joints.isOn = !Joints.isOn;
        }
    }

    /// <summary>
    /// Asks the planet held in the active ship's Gravity.InPlanetSoI to display its polar grid;
    /// stars are skipped.
    /// </summary>
    public void SwitchRadialGridForNearestPlanet()
    {
        Debug.Log("SwitchRadialGridForNearestPlanet ()");

        if (ShipSwitcher.Global.ActiveShipCore != null)
        {
            Gravity CurrentShipGravity = ShipSwitcher.Global.ActiveShipCore.GetComponent<Gravity>();
            Planet NearestPlanet = CurrentShipGravity.InPlanetSoI;

            // Return if it is not a planet
            if (NearestPlanet.isStar) return;

            NearestPlanet.DisplayPolarGrid();
        }
    }

    /// <summary>
    /// Selects the first entry of the active ship's TargetOfShips list; the count check prevents
    /// indexing an empty list.
    /// </summary>
    public void SelectTargetingShip()
    {
        if (ShipSwitcher.Global.ActiveComModule != null &&
            ShipSwitcher.Global.ActiveComModule.TargetOfShips.Count != 0)
        {
            SelectionManager.Global.SelectObject(
                ShipSwitcher.Global.ActiveComModule.TargetOfShips[0].transform);
        }
    }

    /// <summary>
    /// Copies the active ship core's overlay flags into the four toggles so the buttons match that
    /// ship.
    /// </summary>
    public void UpdateOverlayButtons()
    {
        Inventory.isOn    = ShipSwitcher.Global.ActiveShipCore.ShowStorages;
        Crew.isOn         = ShipSwitcher.Global.ActiveShipCore.ShowCrew;
        Connectors.isOn   = ShipSwitcher.Global.ActiveShipCore.ShowConnectors;
        Joints.isOn       = ShipSwitcher.Global.ActiveShipCore.ShowJoints;
    }

    /// <summary>
    /// The SetShow methods pass toggle values to the active ship core, which must exist when they
    /// are called.
    /// </summary>
    public void SetShowStorages(bool NewValue)
    {
        ShipSwitcher.Global.ActiveShipCore.SetShowStorages(NewValue);
    }

    public void SetShowJoints(bool NewValue)
    {
        ShipSwitcher.Global.ActiveShipCore.SetShowJoints(NewValue);
    }

    public void SetShowConnectors(bool NewValue)
    {
        ShipSwitcher.Global.ActiveShipCore.SetShowConnectors(NewValue);
    }

    public void SetShowCrew(bool NewValue)
    {
        ShipSwitcher.Global.ActiveShipCore.SetShowCrew(NewValue);
    }


    public void ShowOrbitParamForSelected()
    {
        Debug.Log("Button pressed: Show Orbit Param For Selected");
        ShowOrbitParamFor(SelectionManager.Selected);
    }

    /// <summary>
    /// Works as a toggle. If the root object's trajectory already has an open panel, that panel is
    /// closed and null is returned. Otherwise a new panel is placed under CanvasRoot, linked both
    /// ways with the trajectory, and its transform is returned.
    /// </summary>
    public Transform ShowOrbitParamFor(Transform Target)
    {
        GameObject selectedObject = Target.root.gameObject;

        OrbitTrajectory traj = SelectedObjectOrbit.GetOrbitTrajectory(selectedObject);

        if (traj.orbitParamCP != null)
        {
            traj.orbitParamCP.Close();


            return null;
        }

        // Display UI
        OrbitParamCP panel = Instantiate(OrbitParamPanelPrefab);
        // Passing false keeps the prefab's local layout instead of its world position.
        panel.transform.SetParent(CanvasRoot, false);

        panel.ConnectedTo = traj;

        traj.orbitParamCP = panel;

        Debug.Log("Show orbit parameters window for " + Target.root.name, panel.gameObject);

        return panel.transform;
    }

    /// <summary>
    /// Only closes an existing panel; it does nothing when the root has no trajectory or no open
    /// panel.
    /// </summary>
    public void HideOrbitParamFrom(Transform Target)
    {
        OrbitTrajectory traj = Target.root.GetComponent<OrbitTrajectory>();

        if (traj != null && traj.orbitParamCP != null)
        {
            traj.orbitParamCP.Close();
        }
    }

    public void SwitchHelp()
    {
        Debug.Log("Help window switched");
        HelpWindow.SetActive(!HelpWindow.activeSelf);
    }



    /// <summary>
    /// Sets only the parent of the new label and leaves its position to the caller.
    /// </summary>
    public PointLabel CreatePointLabel()
    {
        PointLabel NewPointLabel =
            Instantiate(PointLabelPrefab);
        NewPointLabel.transform.SetParent(PointLabelHolder, false);

        return NewPointLabel;
    }

    public void ToggleAcceptedMissions()
    {
        AcceptedMissionsWindow.SetActive(
            !AcceptedMissionsWindow.activeSelf);
    }

    public void SwitchShipsList()
    {
        Debug.Log("Ships list switched");
        ShipsListWindow.SetActive(!ShipsListWindow.activeSelf);
    }

    /// <summary>
    /// The three menu openers differ only in save or load mode, OpenedFromMainMenu, and which
    /// GUIMenu entry is hidden: 12 in game, 0 from the main menu. Regenerate runs last, after the
    /// mode flags are set.
    /// </summary>
    public void OpenSaveMenuFromIngameMenu()
    {
        Debug.Log("OpenSaveMenuFromIngameMenu ()");

        SaveLoadWindow.gameObject.SetActive(true);

        SaveLoadWindow.SetSaveMode(true);
        SaveLoadWindow.OpenedFromMainMenu = false;

        // Disable ingame menu
        GUIMenu.Global.Menu[12].SetActive(false);

        SaveLoadWindow.Regenerate();
    }

    public void OpenLoadMenuFromIngameMenu()
    {
        Debug.Log("OpenLoadMenuFromIngameMenu ()");

        SaveLoadWindow.gameObject.SetActive(true);

        SaveLoadWindow.SetSaveMode(false);
        SaveLoadWindow.OpenedFromMainMenu = false;

        // Disable ingame menu
        GUIMenu.Global.Menu[12].SetActive(false);

        SaveLoadWindow.Regenerate();
    }

    public void OpenLoadMenuFromMainMenu()
    {
        Debug.Log("OpenLoadMenuFromMainMenu ()");

        SaveLoadWindow.gameObject.SetActive(true);

        SaveLoadWindow.SetSaveMode(false);
        SaveLoadWindow.OpenedFromMainMenu = true;

        // Disable ingame menu
        GUIMenu.Global.Menu[0].SetActive(false);

        SaveLoadWindow.Regenerate();
    }

    /// <summary>
    /// Only the server broadcasts, so on clients this call does nothing. RPCMode.All also runs
    /// SetCreditsLocally on the server itself.
    /// </summary>
    public void SetCreditsLocallyRPC(int ForFactionID, float NewValue)
    {
        if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("SetCreditsLocally",
                                            RPCMode.All,
                                            ForFactionID, NewValue);
        }
    }


    [RPC]
    public void SetCreditsLocally(int ForFactionID, float NewValue)
    {
        // Every peer receives the call but applies it only for its own faction, so one broadcast
        // updates the right player.
        if (GameManager.Global.MyFactionID == ForFactionID)
        {
            Debug.Log("My credits set to: " + NewValue);
            GameManager.Global.Credits = NewValue;

            // The value is rounded only for display, so 1234.6 shows as 1235 while Credits keeps
            // the exact value.
            string NewMoneyValue = Mathf.Round(NewValue).ToString() +
                " " + LocalizationCore.GetTextByID(581);

            // Update UI
            PlayerMoneyText.text = NewMoneyValue;
        }
    }


    /// <summary>
    /// Uses the same server-only broadcast as credits; applying reputation also refreshes the
    /// next-level label.
    /// </summary>
    public void SetReputationLocallyRPC(int ForFactionID, float NewValue)
    {
        if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("SetReputationLocally",
                                            RPCMode.All,
                                            ForFactionID, NewValue);
        }
    }


    [RPC]
    public void SetReputationLocally(int ForFactionID, float NewValue)
    {
        if (GameManager.Global.MyFactionID == ForFactionID)
        {
            Debug.Log("My reputation set to: " + NewValue);

            GameManager.Global.Reputation = NewValue;

            // Update UI
            UpdateReputationGUI();
        }
    }
}
