/*
 * Places weapons on turret joints in the editor. BeginAttach replaces any current placement with a
 * preview of the chosen prefab. Update snaps the preview to a free joint on a built module and, on
 * left click, charges credits when a non-sandbox shipyard build is active, then asks the server to
 * build. The server allocates network IDs and broadcasts AttachWeaponToTurret with them, so every
 * peer instantiates the same weapon under matching IDs. Right click cancels, and holding Shift
 * starts the next placement of the same weapon.
 */
using UnityEngine;

public class WeaponAttacher : MonoBehaviour {

    public static WeaponAttacher Global;

    ModuleCore PreviewObject;

    public int PrevSelectedWeaponID;

	void Awake ()
    {
        Global = this;
	}

    public void BeginAttach(int ModuleID) {
        PrevSelectedWeaponID = ModuleID;
        // Ends any editor or weapon placement first, so only one preview exists at a time.
        EditorSystem.Global.StopPlacement();
        StopPlacement();

        PreviewObject = Instantiate(SpawnWindow.Global.Objects[ModuleID]);

        PreviewObject.MakePreview();
    }

    void Update()
    {
        if (PreviewObject != null)
        {
            PreviewObject.transform.position = 
                SelectionManager.CursorPos + new Vector3(0.0f, 0.0f, 0.0f);

            if (SelectionManager.HoverOn != null)
            {
                WeaponJoint Joint = SelectionManager.HoverOn.GetComponentInChildren<WeaponJoint>();

                if (Joint != null && Joint.AttachedWeapon == null)
                {
                    // Returning here also skips the right-click cancel below for this frame.
                    if (!Joint.GetComponentInParent<ModuleCore>().Built)
                        return;
                    PreviewObject.transform.position = Joint.transform.position
                        + new Vector3(0.0f, 0.0f, 0.0f);
                    PreviewObject.transform.rotation = Joint.transform.rotation;

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (!GameManager.Global.SandboxMode && EditorSystem.Global.ConstructionByNPCShipyard != null)
                        {
                            float Cost = PreviewObject.Price;

                            // With too few credits, a notification shows the price and the preview
                            // stays for another try.
                            if (GameManager.Global.Credits < Cost)
                            {
                                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(496), LocalizationCore.GetTextByID(497) + ": " + Cost, 5.0f, null);
                                return;
                            }

                            // Sends SetCredits with the negated price for this player's faction to
                            // all peers.
                            PlayersDatabase.Global.GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All,
                            GameManager.Global.MyFactionID, -Cost); 

                            NotificationManager.Global.MakeNotification("", 
                                LocalizationCore.GetTextByID(487) + " " + Cost + " " + LocalizationCore.GetTextByID(581), 5.0f, null);
                        }


                        int WeaponID = PreviewObject.PrefabID;
                        int TurretID = Joint.GetComponent<ObjectID>().ID;


                        // The host runs the build request directly, and clients send it to the
                        // server by RPC.
                        if (Network.isServer)
                            RequestForWeaponBuild(WeaponID, TurretID);
                        else
                            GetComponent<NetworkView>().RPC("RequestForWeaponBuild", RPCMode.Server, WeaponID, TurretID);
                        // The preview is destroyed once the request is out, before Shift may start
                        // a new one from the remembered prefab ID.
                        StopPlacement();

                        if (UserInputs.GetShifts())
                            BeginAttach(PrevSelectedWeaponID);
                    }
                }
            }

            if (Input.GetMouseButtonDown(1))
                StopPlacement();
        }
    }

    public void StopPlacement()
    {
        if (PreviewObject != null)
        {
            Destroy(PreviewObject.gameObject);
            PreviewObject = null;
        }
    }

    [RPC]
    public void RequestForWeaponBuild(int WeaponID, int TurretID)
    {
        GameObject MyGameObject = SpawnWindow.Global.Objects[WeaponID].gameObject;

        // IDs are allocated once on the server and sent as bytes, so all peers assign the same
        // set.
        int[] IDs = NetworkUtility.AllocateIdForPrefab(MyGameObject);
        byte[] BytesArray = ByteConvertor.IntArrayToBytes(IDs);

        GetComponent<NetworkView>().RPC("AttachWeaponToTurret", RPCMode.All, WeaponID, TurretID, BytesArray);
        GameManager.Global.ReallocateSpecificObject(IDs[0]);
    }

    [RPC]
    public void AttachWeaponToTurret(int WeaponID, int TurretID, byte[] ByteIdArray)
    {
        WeaponJoint Joint = NetworkUtility.FindObjectWithID(TurretID).GetComponentInChildren<WeaponJoint>();  
        if (Joint.AttachedWeapon != null) return; // an earlier request has armed this joint
        Transform obj = Instantiate(SpawnWindow.Global.Objects[WeaponID].transform);

        // The attached copy loses its Rigidbody and Gravity so it is not simulated as a free body.
        Destroy(obj.GetComponent<Rigidbody>());
        Destroy(obj.GetComponent<Gravity>());
                     
        Joint.Attach(obj);

        // set ids for weapon and its objects id's
        int[] IDs = ByteConvertor.BytesToIntArray(ByteIdArray);
        // IDs arrive in the order AllocateIdForPrefab produced them for the same prefab, and the
        // faction is copied from the module that owns the joint.
        NetworkUtility.AssignIdArray(IDs, obj.gameObject);
        obj.GetComponent<ModuleCore>().SetFaction(Joint.GetComponentInParent<ModuleCore>().Faction);
        obj.GetComponent<ModuleCore>().MakeActive();

        RocketLauncher Launcher = obj.GetComponent<RocketLauncher>();    // if weapon is Rocket Launcher - attach TurretController
        if (Launcher != null)
            Launcher.AttachedOnTurret = Joint.turretController;
    }
}
