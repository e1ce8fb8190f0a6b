/*
 * Drives a session from the main menu into a running game: it hosts a new or saved world, joins a
 * server by address, and swaps the menu canvas for the in-game GUI. A host calls InitializeServer,
 * builds or loads the world, sets its faction, then ends in ActivateGameGUI and the Steam listing.
 * A joining client connects and calls RequestForWorld. The server answers with the serialized
 * world through LoadWorldFromServer, and the client then asks for fresh view IDs and reports
 * completion. The server pauses the game for everyone while ConnectingClients is non-empty and
 * resumes when the last entry reports in. Other scripts reach it through the static Global set in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Steamworks;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so anything reading it before this Awake runs sees null.
    /// </summary>
    public static GameManager Global;
    //static for optimization
    public static float deltaTime;

    public LayerMask ProjectileLayerMask;
    public LayerMask GasCollectorLayerMask;
    public int ShieldLayerID;

    public GUITexture BlackScreen;
    /// <summary>
    /// Set only by ActivateGameGUI; it gates GameTime, the lost-server check below and the track
    /// timer in MusicManager.
    /// </summary>
    public bool GameStarted;
    public bool AudioEnable;

    [Header("Settings")]
    public bool SandboxMode;
    /// <summary>
    /// Seconds of play, advanced in Update only after the game starts and while not paused;
    /// ActivateGameGUI treats 10 or less as a fresh world.
    /// </summary>
    public double GameTime;

    [Header("Player Stats")]
    public int MyFactionID;
    public float Credits;
    public float Reputation;
    public bool TestClient;

	[Header("Game Version")]
	public float Version;
    public Text VersionLabel;

    [Header("GUI")]
    public GameObject CanvasGameUI;
    public GameObject CanvasMenu;
    public InputField IpBox;
    public InputField PortBox;
    public InputField PasswordBox;

    bool ShowMenu;
    public GameObject LoadScreen;
    public GameObject BehindNATWaringWindow;
    public GameObject ServerDisconnectedWindow;
    public GameObject ConnectingWindow;
    public Text ConnectingText;

    public Transform NetworkPosDebugPrefabA;
    public Transform NetworkPosDebugPrefabB;

    public SteamServer GloabalSteamServer;

    public string GameWorldName;
    public int GamePort;
    public string GamePassword;
    public int GamePlayerCount;
    public bool PublicServer;
    public GameObject MainMenuScene;

    [Header("Cameras")]
    public CameraController MainCamera;
    public Camera BackgroundCamera;
    public Transform CameraHolder;

    [Header("Aerodynamic mode")]
    public GameObject OrbitalGridButton;
    public GameObject StabilizeOrbitButton;
    public GameObject ShipVelocityPanel;
    public TrajectorySimulationTimeMarker TrajectoryTimeMarkerPrefab;
    public Transform TrajectoryTimeMarkerRoot;

    [Header("Connecting clients")]
    public List<ConnectingClient> ConnectingClients;
    public GameObject ConenctingClientsListRoot;
    public Text ConenctingClientsListText;

    /// <summary>
    /// These hold the join target between ConnectToIPCoroutine and the delayed step of
    /// JoinSequence.
    /// </summary>
    string TempConnectToIP;
    int TempConnectToPort;
    string TempConnectPassword;

	public NetworkView networkView;

    #region Settings

    public float EnemyDifficultyLevel = 0.2f; //From 0 to 1
    public float CollisionDamageFactor = 1f; //From 0 to 1
    public bool OrbitalMechanics = true;
    public bool OrbitalMode = true;

    #endregion

    void Awake()
    {
        Global = this;

        CanvasMenu.SetActive(true);
        CanvasGameUI.SetActive(false);

        // With Version 0.5 the label reads "v 0.5 Alpha".
        VersionLabel.text = "v " + Version + " Alpha";

        // Puts this object's RPCs in network group 1, apart from group 0, which
        // BeginCommunicateWithPlayer enables per client.
        GetComponent<NetworkView>().group = 1;
    }

    bool GUIEnabled = true;

    void Update()
    {
        deltaTime = Time.deltaTime;
        
        // Fades the black overlay out after launch: alpha is 1 at 0 s, 0.5 at 1 s and reaches 0 at
        // 2 s.
        BlackScreen.color = new Color(0,0,0,1f - (Time.time * 0.5f));

        if (GameStarted)
        {
            if (!PauseController.Global.GamePaused)
            {
                GameTime += Time.deltaTime;
            }
        }

        // The key is looked up by its action name every frame, so a rebinding in InputEditor takes
        // effect at once.
        KeyCode KeyGUISwitch = InputEditor.Global.GetKeyCodeByName("Turn off GUI");

        if (Input.GetKeyDown(KeyGUISwitch))
        {
            Debug.Log("GUI Switched");
            GUIEnabled = !GUIEnabled;
            // Both canvases get the same state, so turning the GUI back on also shows the menu
            // canvas.
            CanvasGameUI.SetActive(GUIEnabled);
            CanvasMenu.SetActive(GUIEnabled);
        }

		if (GameStarted)
        {
            // A client with no connections has lost its server; this is checked every frame, so
            // the window is re-shown for as long as that holds.
            if (!Network.isServer && Network.connections.Length == 0)
            {
                ServerDisconnectedWindow.SetActive(true);
            }
        }
    }

    public void OpenConnectingWindow()
    {
        ConnectingWindow.SetActive(true);
        ConnectingText.text = "Connecting...";
    }

    /// <summary>
    /// Hosts a newly generated world. The server starts before the world is built, the faction is
    /// set before ActivateGameGUI and GetAllShips run, and the host then joins the player list
    /// under its Steam nickname like any client.
    /// </summary>
    public void CreateNewWorldByButton(string WorldName, int Port, string Password, int PlayerCount)
    {
        GameWorldName = WorldName;

        GamePassword = Password;
        GamePort = Port;
        GamePlayerCount = PlayerCount;

		Debug.Log ("Initialize Server");
        // Only whether a password exists is logged, never its text.
        Debug.Log ("Password: " + (string.IsNullOrEmpty(Password) ? "none" : "set"));
        // Set before InitializeServer so connecting clients are checked against it from the start.
        Network.incomingPassword = Password;
        Network.InitializeServer(PlayerCount, Port, GameSettings.Global.useNat);
        
		Debug.Log ("Clear main menu world and create new");
        GameSettings.Global.UpdateFactors();
        WorldCreator.Global.Clear();
        WorldCreator.Global.WorldName = WorldName;
        WorldCreator.Global.Generate(0, false);

		PlayerRespawner.Global.SetupSpawnPoint();

        Debug.Log("My SteamID: " + SteamGlobal.Global.SteamID);
        // Faction is looked up by nickname plus SteamID, the same pair RequestForWorld uses for
        // joining clients.
        int MyFaction = PlayersDatabase.Global.GetFaction(SteamGlobal.Global.NickName, SteamGlobal.Global.SteamID);

        SetPlayerFaction(MyFaction);

        ActivateGameGUI();

        Debug.Log("Get ships with mode CreateShipIfListEmpty");
        ShipSwitcher.Global.GetAllShips(false);

        NetworkPlayerList.Global.AddPlayer(Network.player, SteamGlobal.Global.NickName, MyFaction);

        InitializeServerOnSteam();
    }

    /// <summary>
    /// Hosts a saved world in the same order as CreateNewWorldByButton, except that security is
    /// initialized before the server starts and SaveLoadCore loads the world by name instead of
    /// generating it.
    /// </summary>
    public void LoadWorldByButton(string WorldName, int Port, string Password, int PlayerCount)
    {
        Debug.Log("Loading world: " + WorldName);

        GameWorldName = WorldName;

        GamePassword = Password;
        GamePort = Port;
        GamePlayerCount = PlayerCount;

        Network.InitializeSecurity();
        Network.incomingPassword = Password;
        Network.InitializeServer(PlayerCount, Port, GameSettings.Global.useNat);
        
        SaveLoadCore.Global.LoadWorldByName(WorldName);

        Debug.Log(SteamGlobal.Global.SteamID);

        int MyFaction = PlayersDatabase.Global.GetFaction(SteamGlobal.Global.NickName, SteamGlobal.Global.SteamID);

        SetPlayerFaction(MyFaction);

        ActivateGameGUI();

        ShipSwitcher.Global.GetAllShips(false);

        NetworkPlayerList.Global.AddPlayer(Network.player, SteamGlobal.Global.NickName, MyFaction);

        InitializeServerOnSteam();
    }

    public void StopConnection()
    {
        Network.Disconnect();
    }

    /// <summary>
    /// The list is cleared after the loop because Destroy does not remove entries from it.
    /// SwitchTo(null) leaves the player with no controlled ship before the in-game menu is toggled.
    /// </summary>
    public void Respawn()
    {
        Debug.Log("Respawn by GUI button");

        foreach(CrewMember iCrewMember in ShipSwitcher.Global.AllCrewMembers)
        {
            // The crew member's root object is set to neutral before the crew member itself is
            // destroyed.
            Cheats.Global.SetFaction(iCrewMember.transform.root.gameObject, ModuleCore.ModuleFaction.Neutral);
            Destroy(iCrewMember.gameObject);
        }

        ShipSwitcher.Global.AllCrewMembers.Clear();

        ShipSwitcher.Global.SwitchTo(null);

        MainMenu.Global.SwitchIngameMenu();
    }

    public void SetCollisionDamageFactor (string NewFacor)
    {
        // float.Parse throws on non-numeric text, leaving the factor unchanged; numbers are
        // clamped, so "1.5" becomes 1 and "-2" becomes 0.
        float Value = float.Parse(NewFacor);
        Value = Mathf.Clamp01(Value);
        CollisionDamageFactor = Value;
        Debug.Log("CollisionDamageFactor set to: " + Value);
    }

    /// <summary>
    /// Lists the server on Steam only when the user is logged on, more than one player slot is
    /// allowed and PublicServer is on; otherwise SteamServer stays disabled.
    /// </summary>
    public void InitializeServerOnSteam ()
    {
        Debug.Log("The server is initialized");

        if (!SteamUser.BLoggedOn())
        {
            Debug.LogWarning("Steam in offline mode - do not start server on Steam master server");
            return;
        }
        else
        {
            //If we have more than 1 player on server, Initialize SteamServer moddule, which will update server status for steam
            if (GamePlayerCount > 1 && PublicServer == true)
            {
                GloabalSteamServer.enabled = true;
                Debug.Log("GloabalSteamServer enabled");
            }
        }
    }

    /// <summary>
    /// Server only: once a client reports its level is loaded, traffic in group 0 is re-enabled in
    /// both directions for that client.
    /// </summary>
    [RPC]
    public void BeginCommunicateWithPlayer(NetworkPlayer networkPlayer)
    {
        //Do not work on client
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }
        
        Debug.Log("Client completed to load a level and informed me that I can start to send and receive messages with this NetworkPlayer");

        //Enable flows from this application to NetworkPlayer
        Network.SetSendingEnabled (networkPlayer, 0, true);
		Network.SetReceivingEnabled (networkPlayer, 0, true);
    }

    void OnServerInitialized()
    {
        Debug.Log("The server is initialized");

        GameSettings.Global.SetCompensateFPS(false);
    }

    void OnConnectedToServer()
    {
        Debug.Log("Connected to server");
        GUIMenu.Global.CloseConnectionWindow();

        string MyFinalUsername = SteamGlobal.Global.NickName;
        string MyFinalSteamID = SteamGlobal.Global.SteamID;

        // Replaces the identity sent to the server, so its faction lookup and player list see the
        // test identity instead of the Steam account.
        if (TestClient)
        {
            MyFinalUsername = "Test Client";
            MyFinalSteamID = "Overrided SteamID";
        }

        Debug.Log("Sending request for world to server. Name: " + MyFinalUsername + ", SteamID: " + MyFinalSteamID + ".");

        RequestForWorldCallRPC(MyFinalUsername, MyFinalSteamID);

        //Terrain hard to catch up on client
        GameSettings.Global.SetCompensateFPS(false);
    }

    /// <summary>
    /// Runs on the server for each new client. It forces sandbox mode, sends the newcomer the
    /// current pause state and renames the Steam listing with a count that includes the host, so
    /// two clients give World#3.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer ConnectedPlayer)
    {
        Debug.Log("Frame: " + Time.frameCount);
        Debug.Log("Player connected: " + ConnectedPlayer.ToString());

        //Do not allow players connect with descrese time
        GameSettings.Global.SetSandboxMode();

        //Streaming current state of pause to new connected client
        Debug.Log("Pause state is sent to new connected player");
        PauseController.Global.SetPauseStateFor(ConnectedPlayer);

        //This happens after a new player has successfully connected
        Debug.Log("New player connected. New players count (withoud server): " + Network.connections.Length);

        //Update server name with new players counts
        SteamGameServer.SetServerName(GameWorldName + "#" + (Network.connections.Length + 1));
    }

    void OnPlayerDisconnected(NetworkPlayer DisconnectedPlayer)
    {
        Debug.Log("On player disconnected");

        //Remove player from list
        NetworkPlayerList.Global.RemovePlayer(DisconnectedPlayer);

        //This happens after a player has disconnected
        Debug.Log("Player disconnected. New players count (withoud server): " + Network.connections.Length);

        //Update server name with new players counts
        SteamGameServer.SetServerName(GameWorldName + "#" + (Network.connections.Length - 1));
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Could not connect to server: " + error);
        // The connecting window shows the error name in place of its status text.
        ConnectingText.text = error.ToString();
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        // Only an unexpected loss on a client raises a notification; an ordinary disconnect
        // reports a different info value and stays silent.
        if(Network.isClient && info == NetworkDisconnection.LostConnection)
        {
            Debug.Log("Lost connection to the server");
            NotificationManager.Global.MakeNotification(string.Empty, "Lost connection to the server");
        }
    }

    public void SetPublicServer (bool NewValue)
    {
        PublicServer = NewValue;
    }

    /// <summary>
    /// StartCoroutine runs JoinSequence only up to its first yield here. The Temp fields are read
    /// after the 0.2 s wait, so storing them after the start still reaches ConnectToIP.
    /// </summary>
    public void ConnectToIPCoroutine (string IP, int Port, string Password = "")
    {
        StartCoroutine("JoinSequence");
        TempConnectToIP = IP;
        TempConnectToPort = Port;
        TempConnectPassword = Password;
    }

    IEnumerator JoinSequence()
    {
        GameManager.Global.OpenConnectingWindow();
        GameManager.Global.ConnectingText.text = LocalizationCore.GetTextByID(61);
        // The wait lets the connecting window and its text appear for at least one frame before
        // Network.Connect is called.
        yield return new WaitForSeconds(0.2f);
        ConnectToIP(TempConnectToIP, TempConnectToPort, TempConnectPassword);
    }

    public void ConnectToIP(string IP, int Port, string Password)
    {
        Debug.Log("Connecting to " + IP + " : " + Port + " with password: " + (string.IsNullOrEmpty(Password) ? "none" : "set"));
        Network.Connect(IP, Port, Password);
    }

    #region Join client to server

    //Client messages
    void RequestForWorldCallRPC(string UserName, string SteamID)
    {
        // Sent to the server only. Network.player travels with the request so the server can
        // compare it with the real sender.
        GetComponent<NetworkView>().RPC("RequestForWorld", RPCMode.Server, Network.player, UserName, SteamID);
    }

    //Server RPC
    [RPC]
    void RequestForWorld(NetworkPlayer ConnectedPlayer, string UserName, string SteamID, NetworkMessageInfo Info)
    {
        // Server only. The whole current world is saved, serialized to bytes and sent to the
        // requesting client alone, with the faction stored for its name and SteamID.
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }

        //A client requests the world only for itself
        if (ConnectedPlayer != Info.sender)
        {
            // A request that names a different player than its sender is dropped without reply.
            return;
        }

        Debug.Log("Received world request from: Player " + ConnectedPlayer.ToString() + ", SteamID " + SteamID);

        object Data = SaveLoadCore.Global.SaveWorldToData();

        Debug.Log("World saved to: object WorldData");

        byte[] WorldDataInByte = ByteConvertor.ObjectToBytes(Data);

        Debug.Log("World converted to: byte[] WorldDataInByte");

        int MyFaction = PlayersDatabase.Global.GetFaction(UserName, SteamID);

        GetComponent<NetworkView>().RPC("LoadWorldFromServer", ConnectedPlayer, WorldDataInByte, MyFaction);

        NetworkPlayerList.Global.AddPlayer(ConnectedPlayer, UserName, MyFaction);

        Chat.Global.WriteMessage(UserName + " has been connected", true);

        //Adds a new client to list of connecting clients
        var NewClient = new ConnectingClient();
        // Records when this client began loading.
        NewClient.StartedAtTime = Time.time;
        NewClient.Name = UserName;
        ConnectingClients.Add(NewClient);

        // Everyone stays paused until each entry in ConnectingClients reports through
        // ClientCompletedToLoadWorld.
        PauseController.Global.SetPauseTo(true);
        UpdatePanelWithConnectingPlayersCallRPC();
    }

    /// <summary>
    /// Client side of the join. The faction is set first, and the bytes are turned back into the
    /// object[] layout LoadWorldFromData expects. After the GUI is up, the client asks the server
    /// to reassign view IDs for every ObjectID, then reports that loading is done, which lets the
    /// server unpause.
    /// </summary>
    [RPC]
    public void LoadWorldFromServer(byte[] WorldData, int FactionID)
    {
        Debug.Log ("Received World data from server");

        SetPlayerFaction(FactionID);

        object ConvertedWorldData = ByteConvertor.BytesToObject(WorldData);

        SaveLoadCore.Global.LoadWorldFromData((object[])ConvertedWorldData);

        Debug.Log("World loaded");

        ActivateGameGUI();

        GetComponent<NetworkView>().RPC("ReallocateViewID", RPCMode.Server);

        ClientCompletedToLoadWorldCallRPC(SteamGlobal.Global.NickName);
    }

    /// <summary>
    /// Shared last step for hosts and clients: it hides the menu, hands control to the camera and
    /// sets GameStarted.
    /// </summary>
    public void ActivateGameGUI()
    {
        CanvasMenu.SetActive(false);
        CanvasGameUI.SetActive(true);

        MainCamera.enabled = true;
        MainCamera.ControlEnabled = true;
        MainCamera.transform.parent = CameraHolder;
        // The camera sits 4000 units along the holder's Z axis, turned 180 degrees about Y, so it
        // looks back toward the holder.
        MainCamera.transform.localPosition = new Vector3(0,0,4000);
		MainCamera.transform.localEulerAngles = new Vector3(0,180,0);

        MainMenuScene.SetActive(false);

        if (Global.OrbitalMechanics)
        {
            // Needs the planets and StartingPlanet to exist already; every caller builds or loads
            // the world before this.
            MainCamera.Target = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet].transform;
        }

        GameStarted = true;

        WarpDriveController.Global.OnGameStarted();

        Global.LoadScreen.SetActive(false);

		Debug.Log ("Game GUI enabled");

        Debug.Log("Game starting sequence completed ==============================================");

        if (!WorldCreator.Global.TutorialWorld)
        {
            //If this is NOT tutorial and game just started
            if (GameSettings.Global.ShowGuideButton && GameTime <= 10)
            {
                // A GameTime of 10 s or less marks a fresh world, so a save with more play time
                // skips the help window.
                Debug.Log("Game starter: Help window activated");
                GameGUI.Global.HelpWindow.SetActive(true);
            }
        }
        else
        {
            // Two seconds later, DelayedStartTutorial activates whatever stage TutorialManager
            // currently holds.
            StartCoroutine("DelayedStartTutorial");
        }

        OrbitalGridButton.gameObject.SetActive(OrbitalMechanics);
        StabilizeOrbitButton.gameObject.SetActive(OrbitalMechanics);
        // Without orbital mechanics, the orbit buttons hide, the velocity panel shows, and any
        // existing trajectory renderers are destroyed.
        ShipVelocityPanel.gameObject.SetActive(!OrbitalMechanics);

        //Remove orbital trajectories
        if (!OrbitalMechanics)
        {
            OrbitTrajectoryRenderer[] FoundObjects = FindObjectsOfType<OrbitTrajectoryRenderer>();

            foreach (OrbitTrajectoryRenderer iObject in FoundObjects)
            {
                Destroy(iObject.gameObject);
            }
        }
    }

    IEnumerator DelayedStartTutorial ()
    {
        yield return new WaitForSeconds(2.0f);
        TutorialManager.Global.ActivateStage(TutorialManager.Global.CurrentStage);
    }

    public void SetPlayerFaction(int ID)
    {
        MyFactionID = ID;
        Debug.Log("My faction ID changed to " + ID);
        // Both database calls pass a change of zero and run after MyFactionID already holds the
        // new ID.
        PlayersDatabase.Global.RequestToModifyCredits(0);
        PlayersDatabase.Global.ModifyReputationForFaction(ID, 0);
    }

    /// <summary>
    /// Runs on every peer, server included, because SyncArrayOfObjectID sends it with RPCMode.All.
    /// Every NetworkView on the matching object is removed and one new view is added, with the
    /// server-allocated ID and the component ObjectID marks as observed, so all peers share that
    /// ID. An unknown ObjectID logs an error and changes nothing.
    /// </summary>
    [RPC]
    public void SendViewID(NetworkViewID RigidbodyViewID, int ObjectID)
    {
        ObjectID SearchedGameObject = NetworkUtility.FindObjectWithID(ObjectID);
        if(SearchedGameObject == null)
        {
            Debug.LogError("Warning! Can't find ObjectID with ID: " + ObjectID);
            return;
        }

        //Reallocate all view for GO
        NetworkView[] OldViews = SearchedGameObject.gameObject.GetComponents<NetworkView>();
        
        foreach(NetworkView iOldView in OldViews)
        {
            Destroy(iOldView);
        }

        NetworkView NewView = SearchedGameObject.gameObject.AddComponent<NetworkView>();
        NewView.observed = SearchedGameObject.Observed;
        NewView.viewID = RigidbodyViewID;
    }

    #endregion

    [RPC]
    public void SendEmptyViewID(int ShipIndex, int ModuleID, int ObjectID, NetworkViewID ViewID)
    {
    }

    #region ConnectedClientsList

    //Client say to server that he finished to load a world
    public void ClientCompletedToLoadWorldCallRPC(string MyUsername)
    {
        // Called from LoadWorldFromServer; on a host it only logs and sends nothing.
        if (!Network.isClient)
        {
            Debug.Log("Only for clients");
            return;
        }

        GetComponent<NetworkView>().RPC("ClientCompletedToLoadWorld", RPCMode.Server, MyUsername);
    }

    //Server recevies message that client finished to load a world
    [RPC]
    public void ClientCompletedToLoadWorld(string ClientUsername)
    {
        // Server only. Only the first entry with this name is removed, so two clients sharing a
        // name need two reports; the panel is refreshed whether or not the game resumes.
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }

        Debug.Log("Client reported that he completed to load a world: " + ClientUsername);

        for (int i = 0; i < ConnectingClients.Count; i ++)
        {
            if (ConnectingClients[i].Name == ClientUsername)
            {
                ConnectingClients.RemoveAt(i);
                break;
            }
        }

        //Unpause if no more clients to locate
        if (ConnectingClients.Count == 0)
        {
            PauseController.Global.SetPauseTo(false);
            Debug.Log("All connecting clients completed to load a world so the game will be resumed");
        }

        UpdatePanelWithConnectingPlayersCallRPC();
    }

    public void UpdatePanelWithConnectingPlayersCallRPC()
    {
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }

        // Each name gets a leading newline: clients A and B give "\nA\nB", and no clients give the
        // empty string, which hides the panel.
        string ListOfNames = string.Empty;

        foreach(var iClient in ConnectingClients)
        {
            ListOfNames = ListOfNames + "\n" + iClient.Name;
        }

        // RPCMode.All also runs it locally, so the host sees the same panel as clients.
        GetComponent<NetworkView>().RPC("UpdatePanelWithConnectingPlayers", RPCMode.All, ListOfNames);
    }

    [RPC]
    public void UpdatePanelWithConnectingPlayers(string ListOfNames)
    {
		Debug.Log ("GUI with list of connecting users is updated");

        if (ListOfNames == string.Empty)
        {
            ConenctingClientsListRoot.SetActive(false);
        }
        else
        {
            ConenctingClientsListRoot.SetActive(true);
            ConenctingClientsListText.text = ListOfNames;
        }
    }

    [Serializable]
    public class ConnectingClient
    {
        /// <summary>
        /// Matched by ClientCompletedToLoadWorld against the username the client reports.
        /// </summary>
        public string Name;
        /// <summary>
        /// Time.time when the server sent this client the world.
        /// </summary>
        public float StartedAtTime;
    }

    #endregion

    [RPC]
    public void ReallocateViewID()
    {
        Debug.Log("SYNCHRONIZATION: ReallocateViewID Sync all ObjectID in the scene");

        // Called on the server by a client that finished loading; every ObjectID in the scene gets
        // a fresh view ID.
        ObjectID[] ObjectsForSync = FindObjectsOfType<ObjectID>();

        SyncArrayOfObjectID(ObjectsForSync);
    }

    //synchronize ObjectID for specific obejct
    public void ReallocateSpecificObject (int ID)
    {
        // An unknown ID only logs a warning; otherwise the object and all its children are
        // re-synced.
        ObjectID NeedObject = NetworkUtility.FindObjectWithID(ID);

        if(NeedObject != null)
        {
            ReallocateSpecificObject(NeedObject.gameObject);
        }
        else
        {
            Debug.LogWarning("Can't find ObjectID with ID: " + ID);
        }
    }

    public void ReallocateSpecificObject(GameObject obj)
    {
        // GetComponentsInChildren includes obj itself, so its own ObjectID is synced too.
        ObjectID[] ObjectsForSync = obj.GetComponentsInChildren<ObjectID>();

        SyncArrayOfObjectID(ObjectsForSync);
    }

    void SyncArrayOfObjectID(ObjectID[] ObjectsForSync)
    {
        for (int i = 0; i < ObjectsForSync.Length; i++)
        {
            int ObjectID = ObjectsForSync[i].ID;

            // An ID of -1 is skipped, so those objects keep their current views.
            if (ObjectID != -1)
            {
                // Each object gets its own newly allocated ID, sent to every peer along with the
                // object's ID so SendViewID can find it.
                NetworkViewID Value = Network.AllocateViewID();

                networkView.RPC("SendViewID", RPCMode.All, Value, ObjectID);
            }
        }
    }
}
