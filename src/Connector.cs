using UnityEngine;

public class Connector : MonoBehaviour {

    public Storage ConnectedTo;
    ModuleCore moduleCore;
    /// <summary>
    /// The -1 value also stops GetLabelName from adding a resource name.
    /// </summary>
    public int DesiredElement = -1;   // -1 mean it is command connector for remote control
    public int Index;
    public Vector3 LocalPos;
    public bool OfStorage;
    public float LineDirectionFactor = 1;

    //  Save load shows room where is connected to
    [Header("Save Load")]
    public GameObject AutoAttachTo;
    public int ID;
    public int ConnectedToID; 
    public bool ShowUI;

    [Header("Color Marker")]
    public int ColorMarkerID;

    //  UI object
    public ConnectorRenderer ConnectorRendererInstance;


    void Awake()
    {
        moduleCore = GetComponentInParent<ModuleCore>();
        // A Storage component converts to true here, so OfStorage means this object is itself a
        // storage.
        OfStorage = GetComponent<Storage>();

        if (OfStorage)
            LineDirectionFactor = 1;

        //  Attach in begin
        if (AutoAttachTo != null)
            SetConnection(AutoAttachTo, false);
    }        

    public void SetShowUI(bool NewValue)
    {
        ShowUI = NewValue;
        
        // ShowUI keeps the requested value, but the renderer is only shown once the module is
        // built.
        if (!moduleCore.Built)
            NewValue = false;

        //  Activate function
        if (NewValue)
        {
            if (ConnectorRendererInstance == null)
            {
                ConnectorRendererInstance = Instantiate(ConnectorCore.Global.ConnectorRendererPrefab);
                ConnectorRendererInstance.transform.parent = transform;
                ConnectorRendererInstance.transform.localPosition = LocalPos;
                ConnectorRendererInstance.transform.localEulerAngles = new Vector3(90,0,0);
                ConnectorRendererInstance.AssignedConnector = this;
            }
        }
        //  Deactivate process
        else
        {
            if(ConnectorRendererInstance!=null)
            {
                Destroy(ConnectorRendererInstance.gameObject);
                ConnectorRendererInstance = null;
            }
        }
    }

    public void ConnectToRPC(GameObject ToObject)
    {
        if (!moduleCore.Built)
            return;

        int ToID = ToObject.GetComponent<ObjectID>().ID;

        // Only the connector Index and the target's ObjectID go over the network; each peer
        // resolves them itself.
        if (moduleCore.GetComponent<NetworkView>() != null)
        moduleCore.GetComponent<NetworkView>().RPC("AttachConnector", RPCMode.All, Index, ToID);
    }

    public void ConnectSync(int ToID)
    {     
        // Skips every check that SetConnection makes for ownership and faction.
        GameObject To = NetworkUtility.FindObjectWithID(ToID).gameObject;

        //  Connect without check
        SetConnection(To, false);
    }

    public void DisconnectRPC()
    {
        moduleCore.GetComponent<NetworkView>().RPC("DetachConnector", RPCMode.All, Index);
    }
    [RPC]
    public void DisconnectSync()
    {
        ClearConnection();
    }

    /// <summary>
    /// Connect storage to this connector, correct function also make a ConnectedTo reference to this on a storage side
    /// </summary>
    /// <param name="To"></param>
    /// <param name="CheckMode">Just check connection - if true connection will not be applied</param>
    /// <returns></returns>
    public bool SetConnection(GameObject To, bool CheckMode)
    {   
        //  Belongs to the same ship
        if (To == this.gameObject)
         return false;

        Storage Storage = To.GetComponentInChildren<Storage>();
        if (Storage != null)
        {
            //  Check for belonging
            bool isBelongToTheSameShip = Storage.isBelongToOneSystem(transform, Storage.transform);
            if (!isBelongToTheSameShip)
                return false;

            //  Check for faction
            if (moduleCore.Faction != Storage.moduleCore.Faction)
                return false;

            //  Check if there is backward link exist already
            Storage ThisStorage = GetComponent<Storage>();
            if (ThisStorage != null && Storage.HaveStorageInChain(ThisStorage))
                return false;

            //  All conditions are true
            if (CheckMode == false)
            {
                ClearConnection();
                ConnectedTo = Storage;
                ConnectedTo.ConnectedToMe = this;
            }

        }            
        
        // Returns true when a storage was found and passed the checks, and false when the target
        // has no Storage.
        return Storage;
    }

    /// <summary>
    /// Both sides of the link are cleared together, so the storage never keeps pointing at a
    /// connector that has let go of it; a storage that another connector linked to since keeps
    /// pointing at that one.
    /// </summary>
    public void ClearConnection()
    {
        if (ConnectedTo != null)
        {
            if (ConnectedTo.ConnectedToMe == this)
                ConnectedTo.ConnectedToMe = null;
            ConnectedTo = null;        
        }
    }

    public void UpdateColorMarker()
    {
    }

    public void ShowWarningNotConnected()
    {
        // DesiredElement is used as an index, so calling this on a remote-control connector (-1)
        // throws.
        string ResourceName = ResourcesList.Global.AllResources[DesiredElement].Name;
        moduleCore.SetWarningText(LocalizationCore.GetTextByID(702) + ": " + ResourceName);
    }

    public void ShowWarningNotEnoughResource()
    {
        string ResourceName = ResourcesList.Global.AllResources[DesiredElement].Name;
        moduleCore.SetWarningText(LocalizationCore.GetTextByID(701) + ": " + ResourceName);
    }

    public void ShowWarningWrongStorage()
    {
        string ResourceName = ResourcesList.Global.AllResources[DesiredElement].Name;
        moduleCore.SetWarningText(LocalizationCore.GetTextByID(734) + ": " + ResourceName);
    }

    /// <summary>
    /// Drops a link whose storage has left this connector's system, then syncs the UI; connectors
    /// on modules we do not own always hide their UI.
    /// </summary>
    public void UpdateParts()
    {
        //  Check already attatched reference
        if(ConnectedTo!=null)
        {
            //  Check connections
            bool Check = CheckReachable();
            if (!Check)
                ClearConnection();
        }

        //  Inform UI for connectors
        if (moduleCore.PartOf != null)
        {
            SetShowUI(moduleCore.PartOf.ShowConnectors);
            if (!moduleCore.isMine)
                SetShowUI(false);
        }
    }

    /// <summary>
    /// Check storages for connections
    /// </summary>
    public bool CheckReachable()
    {
        //  Simple case ship is emmpty or connector is not attatch to storage
        if (ConnectedTo == null)
            return false;

        //  Check connection path
        return Storage.isBelongToOneSystem(transform, ConnectedTo.transform);
    }

    /// <summary>
    /// Get or set label for editor
    /// </summary>
    /// <returns></returns>
    public string GetLabelName()
    {
        string Head = "Input";
        if (LineDirectionFactor == -1) Head = "Output";
        string Footer = string.Empty;
        if (DesiredElement != -1)
        {
            Footer = ": " + ResourcesList.Global.GetName(DesiredElement);
        }
        return Head + Footer;
    }

    /// <summary>
    /// Function for calculating world position for draw
    /// </summary>
    /// <returns></returns>
    public Vector3 GetWorldPos()
    {
        return transform.TransformPoint(LocalPos);
    }

    /// <summary>
    /// Format save/load
    /// </summary>
    /// <returns></returns>
    public int GetConnectedToID()
    {
        if (ConnectedTo != null)
            ConnectedToID = ConnectedTo.GetComponent<ObjectID>().ID;
        else
            ConnectedToID = -1;
        return ConnectedToID;
    }

    /// <summary>
    /// Format load
    /// for all connectors after they were init - connect!
    /// </summary>
    public void ConnectToConnectedID()
    {
        // Runs after load, once every connector is initialised, because the target is looked up by
        // ID under the same root.
        ModuleCore M = GameUtility.GetObjParamWithID(transform.root, ConnectedToID);
        if(M != null)
        SetConnection(M.gameObject, false);
    }

    private void OnDrawGizmos()
    {

        Gizmos.DrawWireSphere(transform.TransformPoint(LocalPos), 0.1f);

    }
}
