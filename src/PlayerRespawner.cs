/*
 * Runs the player's respawn flow over Unity's legacy networking. Once the game has started and the
 * player has no living crew, Update shows the respawn panel, or in the tutorial world respawns
 * straight away. Respawn or CreateNewShip asks the server for a ship. The server's
 * RequestForNewShip looks for free space, makes every client build the ship through
 * SpawnPlayerShip, adds two crew members, then broadcasts TakeShipRPC. RespawnInProgress and
 * WaitingForNewShip together keep the panel from reopening every frame while a request is still
 * open.
 */
using UnityEngine;

public class PlayerRespawner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one every caller reaches.
    /// </summary>
    public static PlayerRespawner Global;

    public PlayerRespawnPanel RespawnLabel;
    //Program state
    public bool RespawnInProgress = false;
    public bool WaitingForNewShip = false;

    public GameObject[] ShipsPrefabs;

    public Transform SpawnBeaconPrefab;

    private Transform SpawnBeacon;//After settings, there should be only one respawn beacon

    // Use this for initialization
    void Awake()
    {
        Global = this;
    }

    void Update()
    {
        // All four checks are needed; if either flag were missing, this block would run again on
        // every frame until a ship arrived.
        if (GameManager.Global.GameStarted &&
            !RespawnInProgress && //we don't show respawn gui
            !WaitingForNewShip && //we don't already waiting for new ship
            ShipSwitcher.Global.AllCrewMembers.Count == 0) //we have no living crewmeet
        {
            Debug.Log("All crew members lost");
            //Check for tutorial world
            if (WorldCreator.Global.TutorialWorld)
            {
                // The tutorial skips the panel and always asks for ship 0.
                Respawn(0);
            }
            else
            {
                RespawnLabel.gameObject.SetActive(true);
                RespawnLabel.Regenerate();//reread for the scene
                // Marks the panel as open, which also lets Respawn act on the next button press.
                RespawnInProgress = true;
            }
        }
    }

    public void Respawn(int ShipID)
    {
        Debug.Log("Respawn button pressed. Ship ID: "+ShipID);
        // Ignores presses that come while no panel is open, except in the tutorial, where Update
        // calls this directly.
        if (RespawnInProgress || WorldCreator.Global.TutorialWorld)//Check if we really need it
        {
            //Disable gui
            RespawnLabel.gameObject.SetActive(false);
            RespawnInProgress = false;
            //Enable state of waiting answer from server
            WaitingForNewShip = true;
            //Send to other clients the request for new ship id for our faction
            //If we are server than send request to ourself
            if (Network.isServer)
            {
                // The server cannot send an RPC to itself in RPCMode.Server, so it calls the
                // handler directly.
                RequestForNewShip(ShipID,GameManager.Global.MyFactionID);
            }
            else
            {
                GetComponent<NetworkView>().RPC("RequestForNewShip", RPCMode.Server, ShipID, GameManager.Global.MyFactionID);
            }
        }
    }

    public void SetupSpawnPoint()
    {
        Vector3 Place = Vector3.zero;
        if (GameManager.Global.OrbitalMechanics)
        {
            Planet PlanetPlace = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet];
            // The beacon sits on the planet's +X axis, 100 units beyond its atmosphere radius.
            // Without orbital mechanics it sits at a fixed point instead.
            Place = PlanetPlace.transform.position+new Vector3(PlanetPlace.AtmosphereRadius+100,0,0);
        }
        else {
            Place = new Vector3(3000, 0, 0);
        }
        SpawnBeacon = Instantiate(SpawnBeaconPrefab, Place, Quaternion.identity);
    }

    public void CreateNewShip()
    {
        // Always asks for ship 0 and leaves both state flags untouched, unlike Respawn.
        if (Network.isServer)
        {
            RequestForNewShip(0,GameManager.Global.MyFactionID);
        }
        else
        {
            GetComponent<NetworkView>().RPC("RequestForNewShip", RPCMode.Server, 0, GameManager.Global.MyFactionID);
        }
    
    }

    [RPC]
    void RequestForNewShip(int ShipID,int ForFaction)
    {
        Debug.Log("SHIP: Received request for new ship for faction " + ForFaction);
        // Checked on the server before any IDs are allocated, so a bad index from a client creates
        // nothing.
        if (ShipsPrefabs == null || ShipID < 0 || ShipID >= ShipsPrefabs.Length)
        {
            Debug.LogWarning("Requested ship ID is out of range: " + ShipID);
            return;
        }
        if (SpawnBeacon == null)
        {
            SetupSpawnPoint();
        }
        Vector3 SpawnPoint = new Vector3(WorldCreator.Global.AsteroidsBeltHeight, 0, 0);
        if (WorldCreator.Global.BaseStation != null)
        {
            SpawnPoint = WorldCreator.Global.BaseStation.position;
        }
        // Makes up to 1000 random tries. Each try works out its centre again and offsets it by
        // Utility.RandomPointInDisk(25, 40).
        for (int i = 0; i < 1000; i++)
        {
            if (GameManager.Global.OrbitalMechanics)
            {
                float Height = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet].AtmosphereRadius + 100;
                SpawnPoint = StarSystem.Global.Planets[WorldCreator.Global.StartingPlanet].transform.position + new Vector3(Height, 0, 0);
            }
            else
            {
                GameObject NPCShip = null;
                if (WorldCreator.Global.CreatedNPC != null)
                {
                    foreach (GameObject GO in WorldCreator.Global.CreatedNPC)
                    {
                        // If several NPCs belong to faction 2, the last one in the list is used.
                        if (GO.GetComponentInChildren<ModuleCore>().Faction == 2)
                        {
                            NPCShip = GO;
                        }
                    }
                }
                if (NPCShip != null)
                {
                    SpawnPoint = NPCShip.transform.position;
                }
                else
                {
                    SpawnPoint = new Vector3(3000, 0, 0);
                }
            }
            Vector3 Position = SpawnPoint + Utility.RandomPointInDisk(25, 40);
            float Rotate = Random.Range(0, 360);
            //First, check if there empty space for new ship
            LayerMask mask = UnityEngine.LayerMask.GetMask("TargetFinder");
            // The spot counts as free only when no collider outside the TargetFinder layer lies
            // within 1.5 units.
            if (Physics.OverlapSphere(Position, 1.5f, ~mask).Length == 0)
            {
                int[] Ids = NetworkUtility.AllocateIdForPrefab(ShipsPrefabs[ShipID]);
                byte[] ChangedIDs = ByteConvertor.IntArrayToBytes(Ids);
                // RPCMode.All also runs SpawnPlayerShip on the server itself, so the ship can be
                // found by Ids[0] just below.
                GetComponent<NetworkView>().RPC("SpawnPlayerShip", RPCMode.All, ShipID, Position, Rotate, ForFaction, ChangedIDs);
                GameManager.Global.ReallocateSpecificObject(Ids[0]);
                GameObject Ship = NetworkUtility.FindObjectWithID(Ids[0]).gameObject;
                CommandModule CM = Ship.GetComponentInChildren<CommandModule>();
                // Adds two crew members, of kinds 0 and 1, to the command module's crew, so the
                // player has living crew again.
                CrewCore.Global.RequestForNewCrewMember(CM.GetComponent<CrewModule>(), 0, ForFaction);
                CrewCore.Global.RequestForNewCrewMember(CM.GetComponent<CrewModule>(), 1, ForFaction);
                //Tell us that we can take new ship
                TakeShip(ForFaction);
                return;
            }
        }
        // Reached only when all 1000 tries failed.
        Debug.LogWarning("There is no free space for new ship!", SpawnBeacon.gameObject);
        //The requester stops waiting, so it can choose a ship again
        TakeShip(ForFaction);
    }

    [RPC]
    void SpawnPlayerShip(int ShipID, Vector3 Position, float Rotation, int ForFaction,byte[] InnerIDs)
    {
        Debug.Log("SHIP: Received an approvement from server to create new ship for faction " + ForFaction + " Position: " + Position);
        // Every receiver checks again, because each one indexes its own ShipsPrefabs.
        if (ShipsPrefabs == null || ShipID < 0 || ShipID >= ShipsPrefabs.Length)
        {
            Debug.LogWarning("Received ship ID is out of range: " + ShipID);
            return;
        }
        // Only a yaw is applied, so every ship spawns level in the XZ plane.
        GameObject NewShip = (GameObject)Object.Instantiate(ShipsPrefabs[ShipID], Position, Quaternion.Euler(0, Rotation, 0));
        NewShip.name = "Ship of faction " + ForFaction;
        AutoStartOrbiting.ApplyForce(NewShip.GetComponent<Rigidbody>());
        int[] IDs = ByteConvertor.BytesToIntArray(InnerIDs);
        // Gives each object in the ship the network ID the server allocated for it.
        NetworkUtility.AssignIdArray(IDs, NewShip);

        //Set faction and send errors
        CommandModule CM = NewShip.GetComponentInChildren<CommandModule>();
        GameUtility.SetFaction(NewShip.transform, ForFaction);
        // Only the client that owns this faction refreshes its ship list, snaps the camera zoom
        // and shows the orbit panel.
        if (ForFaction == GameManager.Global.MyFactionID)
        {
            ShipSwitcher.Global.GetAllShips();
            //Set camera to the ship
            CameraController.Global.SetZoomImmediately(0.0004f);

            //Set Orbit UI for parameters
            if (GameManager.Global.OrbitalMechanics)
            {
                GameGUI.Global.ShowOrbitParamFor(CM.transform);
            }
        }
    }

    private void TakeShip(int ForFaction)
    {
        GetComponent<NetworkView>().RPC("TakeShipRPC", RPCMode.All, ForFaction);
    }

    [RPC]
    private void TakeShipRPC(int ForFaction)
    {
        if (GameManager.Global.MyFactionID == ForFaction)
        {
            ShipSwitcher.Global.GetAllShips();
            // Clearing this lets Update open the respawn panel again if this crew is lost too.
            WaitingForNewShip = false;
        }
    }
}
