/*
 * Models one resource container on a ship module: which resource it holds, how much, and how that
 * changes the module's mass. Modify passes any request this container cannot handle to the storage
 * its connector points to, forming a chain. Transfers go through the server: TransferTo validates
 * and clamps the amount, and TransferToSync makes every peer run TransferToLocaly with that same
 * amount. Content changes call RecalculateMass, and server-side changes schedule a sync.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Storage: MonoBehaviour
{
	[Header("Parameters")]
	public float MaxVolume = 100;
	/// <summary>
	/// Caps what HowMuchPowerMayAccept and HowMuchPowerMayProvide report, in the same units as
	/// volume.
	/// </summary>
	public float MaxPowerFlow = 200;

	public ModuleCore moduleCore;

	public Connector connector; //На входе\выходе с ресурсом

	public Connector ConnectedToMe; 

	public bool VisibleByCamera;

	/// <summary>
	/// Compared with a resource's Type; a storage only takes resources of its own type.
	/// </summary>
	public int ForContentType;
	public float ContentMass;
	
	[Header("Content")]
	public int ContentID;
	public float ContentVolume = 0;

	[Header("Render")]
	public bool ShowUI;
	public StorageIcon ConnectedStorageIcon;

	ShipCore shipCore;

	[Header("Trading")]
	public int TradeOrder=0;
	public int TradeContentID;

	public bool ModifyDebugMode=false;
	/// <summary>
	/// Running totals added in Modify before the request is known to succeed, and added again by
	/// each storage the request is forwarded to. Check-only calls add nothing.
	/// </summary>
	public float Income=0;
	public float Outcome=0;


	public MeshRenderer FillFactorRenderer;

	void Awake()
	{
		moduleCore=GetComponent<ModuleCore>();
		connector=GetComponent<Connector>();
	}


	void Start()
	{
		// This local shipCore shadows the field, so the field stays unset until UpdateParts runs.
		// Until then, RecalculateMass skips notifying the ship.
		ShipCore shipCore = transform.root.GetComponent<ShipCore>();
		if(shipCore != null)
		{
			shipCore.UpdatePartsNextFrame=true;
		}

		if(moduleCore.isBlueprint == false){
		RecalculateMass ();
		} 
	}

	public void SetShowResourceNode (bool NewValue)
	{
		if(moduleCore.Built == false)
		{
			NewValue=false;
		}

		if (NewValue == true) {
				if (ConnectedStorageIcon == null) {
						ConnectedStorageIcon = GameObject.Instantiate (StorageIconCore.Global.StorageIconPrefab);
						ConnectedStorageIcon.transform.SetParent (StorageIconCore.Global.CanvasUI, false);
						ConnectedStorageIcon.ConnectedStorage = this;
				}
		} else {
						if (ConnectedStorageIcon != null) {
								Destroy (ConnectedStorageIcon.gameObject);
								ConnectedStorageIcon = null;
						}
		}

	}

	public void ManualUpdate()
	{
		// The storage that connector.ConnectedTo points to pushes its whole content into this one.
		// TransferToLocaly clamps the amount to the free space here.
		if(connector != null && connector.ConnectedTo != null){
			connector.ConnectedTo.TransferToLocaly(this, connector.ConnectedTo.ContentVolume);
		}

		UpdateFillBar ();
	}

	void UpdateFillBar()
	{
		if(FillFactorRenderer != null && VisibleByCamera)
		{
			// Shifts the texture by one minus the fill fraction; 25 of 100 gives an offset of
			// 0.75.
			float Factor=ContentVolume/MaxVolume;

			float Offset=(-Factor)+1;

			FillFactorRenderer.material.SetTextureOffset ("_MainTex", new Vector2(Offset, 0));
		}
	}

	void OnBecameVisible() {
		VisibleByCamera = true;
	}
	void OnBecameInvisible() {
		VisibleByCamera = false;
	}

	/// <summary>
	/// ModifyMode false only checks whether the change would fit, without touching the content. The
	/// type check comes first, so a resource of the wrong type is refused without being forwarded.
	/// </summary>
	public bool Modify(int ID, float ModifyValue, bool ModifyMode=true)
	{
				if(ForContentType != ResourcesList.Global.AllResources[ID].Type)
				{
						return false;
				}

				if (ModifyMode) {
						if (ModifyValue > 0)
								Income+= ModifyValue;
						if (ModifyValue < 0)
								Outcome-= ModifyValue;
				}

				// A storage that holds another resource passes the whole request further down the
				// connector chain.
				if(ContentID != ID && ContentID != -1) //if the IDs not match
				{
						if(connector.ConnectedTo != null) 
								return connector.ConnectedTo.Modify(ID, ModifyValue, ModifyMode); //Transfer request to connected container
						else 
								return false;
				}

				float NewValue=ContentVolume + ModifyValue;

				// The change here is all or nothing. With 90 of 100 held, adding 20 gives 110, so
				// the whole 20 goes to the connected storage instead of 10 staying here.
				if(NewValue>=0 && NewValue<=MaxVolume) //For ModifyValue<0 - Taking, =<0 Saving
				{
			if(ModifyMode)
			{ 
						this.ContentID=ID;
						ContentVolume=NewValue;
						
						RecalculateMass();
						
						if(Network.isServer)
						{
							PushSync();
						}
						
						if (NewValue==0){
							ContentVolume= 0;
							ContentID=-1;
						}
			}

						return true;
				} 
				else {
						if(connector.ConnectedTo != null) 
								return connector.ConnectedTo.Modify(ID, ModifyValue, ModifyMode);
						else return false;
				}
	}
	/// <summary>
	/// Changes the volume without a resource ID and keeps the current ContentID. A request is
	/// forwarded only to a connected storage that already holds the same resource.
	/// </summary>
	public bool Modify(float ModifyValue, bool ModifyMode=true)
	{
		
		float NewValue=ContentVolume + ModifyValue;

		if (ModifyMode) {
			if (ModifyValue > 0)
					Income += ModifyValue;
			if (ModifyValue < 0)
					Outcome -= ModifyValue;
				}
		
		// This emptying runs even in check mode. With 0.5 held, asking for -0.5 or more clears the
		// storage and returns false.
		if (ContentVolume < 1 && NewValue <= 0) {
						ContentVolume = 0;
						ContentID = -1;
						return false;		//Empty or negative requested modify
				}

		
		if(NewValue>=0 && NewValue<=MaxVolume) //For ModifyValue<0 - Taking, =<0 Saving
		{
			if(ModifyMode)
			{ 
				ContentVolume=NewValue;
				
				RecalculateMass();
				
				if(Network.isServer)
				{
					PushSync();
				}

				if (NewValue==0){
					ContentVolume= 0;
					ContentID=-1;
				}
			}
			
			return true;
		} 
		else 
		{
			if(connector.ConnectedTo != null && connector.ConnectedTo.ContentID == ContentID) 
				return connector.ConnectedTo.Modify(ModifyValue, ModifyMode);	//No more space or enough in storage, transfer request to connected container
			else return false;
		}
	}

	public void UpdateParts()
	{
		shipCore=transform.root.GetComponent<ShipCore>();
				SetShowResourceNode (moduleCore.PartOf.ShowStorages);

				if (moduleCore.isMine == false)
						SetShowResourceNode (false); //Hide others storages
	}

	public bool HaveStorageInChain(Storage TargetStorage)
	{
		
		if (connector.ConnectedTo == null) {
						return false; 
				} else if (connector.ConnectedTo == TargetStorage) {
						return true; 
				} else {
						return (connector.ConnectedTo.HaveStorageInChain (TargetStorage));
				}

	}
	public void SetContentRPC(int ID, float Amount)
	{
		GetComponent<NetworkView> ().RPC ("SetContent", RPCMode.All, ID, Amount);
	}
	[RPC]
	public void SetContent(int ID, float Amount)
	{
		if(ForContentType != ResourcesList.Global.AllResources[ID].Type)
		{
			Debug.LogWarning("Type (liquid of solid) of content and container does not match.");
			return;
		}

		this.ContentID=ID;
		ContentVolume=Amount;

		RecalculateMass ();
	}
	public void Eject()
	{
		GetComponent<NetworkView> ().RPC ("EjectRPC", RPCMode.All);
	}
	[RPC]
	public void EjectRPC()
	{
		ContentVolume=0;
		ContentID=-1;
		
		RecalculateMass ();
	}

	public float HowMuchPowerMayAccept()
	{
		// Example: MaxVolume 100, 30 held and MaxPowerFlow 200 give 70.
		return Mathf.Clamp(MaxVolume-ContentVolume, 0, MaxPowerFlow);
	}
	public float HowMuchPowerMayProvide()
	{
		return Mathf.Clamp(ContentVolume, 0, MaxPowerFlow);
	}

	void RecalculateMass()
	{
		if(ContentID != -1)
		{
			// Density times volume divided by 1000; a density of 1000 and a volume of 50 give a
			// content mass of 50.
			ContentMass=ResourcesList.Global.AllResources[ContentID].Density * ContentVolume / 1000;
		} else
		{
			ContentMass=0;
		}

		moduleCore.Mass=moduleCore.DryMass+ContentMass;
		
		if(shipCore!=null)
		{
			shipCore.InvokeRecalculateMass();
		}
	}

	/// <summary>
	/// True for parts under the same root, or when From's ship core lists To's ship core among its
	/// connected parts. Also true when a docking port on From's root is mutually linked with a port
	/// on To's root.
	/// </summary>
	public static bool isBelongToOneSystem(Transform From, Transform To)
	{

		if(From.root==To.root)
			return true;

		ShipCore FromCore = From.root.GetComponent<ShipCore>();
		ShipCore ToCore = To.root.GetComponent<ShipCore> ();

		if(FromCore != null && ToCore != null)
		{
			foreach(ShipCore SC in FromCore.ConnectedParts)
			{
				if(SC == ToCore)
					return true;
			}
		}

		DockingPort[] FromDPS = From.root.GetComponentsInChildren<DockingPort> ();

		foreach(DockingPort DP in FromDPS)
		{
			if(DP.ConnectedTo != null && DP.ConnectedTo.ConnectedTo == DP && DP.ConnectedTo.transform.root == To.root)
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Only ship-core connections count here; roots without a ShipCore give false, and docking
	/// ports are not checked.
	/// </summary>
	public static bool isPhysPartsOfSameShip(Transform From, Transform To)
	{
		ShipCore FromCore = From.root.GetComponent<ShipCore>();
		ShipCore ToCore = To.root.GetComponent<ShipCore> ();
		
		if(FromCore == null || ToCore == null)
			return false;

			foreach(ShipCore SC in FromCore.ConnectedParts)
			{
				if(SC == ToCore)
					return true;
			}

		return false;
	}




	/// <summary>
	/// Amount -1 means the whole content. The other ship's total free room is checked first. Its
	/// storages are then filled in order: those holding this resource with room left, or empty ones
	/// of the right type. When LoadOnlyInTradeStorages is set, only storages whose TradeOrder is
	/// not 0 qualify. Example: 50 to move into storages with 30 and 40 free sends 30, then 20.
	/// </summary>
	public void TransferToShip(CargoManager OtherCargoManager, bool LoadOnlyInTradeStorages, float Amount=-1)
	{
		float AmountToTransfer = Amount;
		if(Amount==-1)
			AmountToTransfer = ContentVolume;

		if(OtherCargoManager == null)
		{
			DebugCore.DebugLogErrorCantBeNull();
			return;
		}

		float OtherShipFreeSpace=OtherCargoManager.HowMuchFreeSpaceForResourceID(ContentID);

		if(AmountToTransfer > OtherShipFreeSpace)
		{
			Debug.LogWarning("Not enough free space in other ship");
			return;
		}

		float LeftToTransfer = AmountToTransfer;

		Storage[] OtherStorages = OtherCargoManager.commandModule.moduleCore.PartOf.Storages;

		foreach(Storage OtherStorage in OtherStorages)
		{
			bool IsAcceptable=false;
			
			if(OtherStorage.ContentID == ContentID)
			{
				if(OtherStorage.ContentVolume != OtherStorage.MaxVolume)
				IsAcceptable = true;
				else
				continue;
			}
			if(OtherStorage.ContentID == -1)
			{
				if(OtherStorage.ForContentType == ResourcesList.Global.AllResources[ContentID].Type)
					IsAcceptable = true;
			}

			if(LoadOnlyInTradeStorages == true)
			{
				if(OtherStorage.TradeOrder == 0)
				IsAcceptable = false;
			}
			
			if(IsAcceptable == false)
				continue;
			
			float OtherStorageFreeSpace = OtherStorage.MaxVolume - OtherStorage.ContentVolume;
			
			float ThisStorageAmountMayTransfer=OtherStorageFreeSpace; 
			if(ThisStorageAmountMayTransfer > LeftToTransfer)
				ThisStorageAmountMayTransfer=LeftToTransfer;

			RequestServerToTransferTo(OtherStorage, ThisStorageAmountMayTransfer);

			LeftToTransfer-=ThisStorageAmountMayTransfer;
			
			if(LeftToTransfer <= 0) //Whole cargo is loaded
				return;
			
		}
		
		return;
	}

	/// <summary>
	/// Storages are referred to by their ObjectID so that the server finds the same target. The
	/// server runs TransferTo directly, and a client sends it as an RPC.
	/// </summary>
	public void RequestServerToTransferTo(Storage OtherStorage, float Amount=-1)
	{
		int OtherStorageID=OtherStorage.GetComponent<ObjectID> ().ID;
		if(Network.isServer)
			TransferTo(OtherStorageID, Amount);
		else
		GetComponent<NetworkView>().RPC ("TransferTo", RPCMode.Server, OtherStorageID, Amount);
	}

	[RPC]
	public void TransferTo(int OtherStorageID, float Amount=-1)
	{
		// Runs on the server. It refuses a target holding another resource and clamps the amount
		// to the target's free room. It then broadcasts the clamped amount so that every peer
		// moves the same quantity.
		Storage OtherStorage = NetworkUtility.FindObjectWithID (OtherStorageID).GetComponent<Storage> ();

		float AmountToTransfer=Amount;
		if(Amount==-1)
			AmountToTransfer=ContentVolume;

		if(OtherStorage == null)
		{
			DebugCore.DebugLogErrorCantBeNull();
			return;
		}
		
		if(OtherStorage.ContentID != -1 && OtherStorage.ContentID != ContentID)
		{
			Debug.LogWarning("OtherStorage already filled with something else");
			return;
		}
		
		float OtherStorageFreeSpace = OtherStorage.MaxVolume - OtherStorage.ContentVolume;

		if(AmountToTransfer > OtherStorageFreeSpace)
			AmountToTransfer = OtherStorageFreeSpace;

		if(AmountToTransfer == 0)
		{
			Debug.LogWarning("Can't transfer from one contrainer to another, AmountToTransfer = 0");
			return;
		}

		GetComponent<NetworkView> ().RPC ("TransferToSync", RPCMode.All, OtherStorageID, AmountToTransfer);
	}

	[RPC]
	public void TransferToSync(int OtherStorageID, float Amount=-1)
	{
		Debug.Log ("Received RPC request to TransferToLocaly and ContentID: " + ContentID);

		Storage OtherStorage = NetworkUtility.FindObjectWithID (OtherStorageID).GetComponent<Storage> ();
		TransferToLocaly (OtherStorage, Amount);
	}

	void TransferToLocaly(Storage AnotherStorage, float Amount=-1)
	{
		if(AnotherStorage == this)
		{
			Debug.LogWarning("Cannot transfer to itself");
			return; 
		}
		
		if(ContentID != -1)
		{
			if(ForContentType != AnotherStorage.ForContentType)
			{
				Debug.LogWarning("Type not match");
				return;
			}
			
			if(isBelongToOneSystem(transform, AnotherStorage.transform)==false)
			{
				Debug.LogWarning("No connection between storages");
				return;
			}
			
			
			if(AnotherStorage.ContentID == -1 || AnotherStorage.ContentID == ContentID)
			{
				float AmountToTransfer=Amount;
				if(Amount==-1)
					AmountToTransfer=ContentVolume;
				
				float OtherStorageFreeSpace = AnotherStorage.MaxVolume - AnotherStorage.ContentVolume;
				
				if(AmountToTransfer > OtherStorageFreeSpace)
					AmountToTransfer = OtherStorageFreeSpace;
				
				if(AmountToTransfer > ContentVolume)
					AmountToTransfer = ContentVolume;
				
				if(AmountToTransfer > 0)
				{
					// The target's ContentID is set before its Modify call, because Modify without
					// an ID keeps whatever ContentID the storage already has.
					AnotherStorage.ContentID=ContentID;
					
					// The source is drained first; if that fails, the target's volume stays as it
					// was.
					if(Modify(-AmountToTransfer)==false)
					{
						return;
					}
					
					AnotherStorage.Modify(AmountToTransfer);
					
					if(ContentVolume==0)
					Eject();
					
					RecalculateMass();
				}
			}
		}
		return;
	}

	/// <summary>
	/// Ensures this object has a StorageSyncInvoker, points it at this storage and restarts its
	/// timer. Modify calls this only on the server.
	/// </summary>
	public void PushSync()
	{


		StorageSyncInvoker SSI = GetComponent<StorageSyncInvoker> ();
				if (SSI == null) {
						SSI = gameObject.AddComponent<StorageSyncInvoker> ();
				}
		SSI.storage = this;
		SSI.ResetTimer ();


	}
	
	/// <summary>
	/// Clients ask the server for the content. The server sends its ContentID and volume to every
	/// other peer, which overwrites its own values.
	/// </summary>
	public void SyncContent()
	{
		if(Network.isServer)
		{
			SyncContentRequest();	
		} else
		{
			GetComponent<NetworkView>().RPC("SyncContentRequest", RPCMode.Server);
		}
	}
	
	[RPC]
	void SyncContentRequest()
	{
		if(!Network.isServer)
		{
			DebugCore.DebugLogErrorOnlyForServer();
			return;
		}
		
		GetComponent<NetworkView>().RPC("SyncContentAnswer", RPCMode.Others, ContentID, ContentVolume);
	}

	[RPC]
	void SyncContentAnswer(int NewContentID, float NewContentVolume)
	{
		this.ContentID=NewContentID;
		this.ContentVolume=NewContentVolume;
		
		RecalculateMass();
	}
	
	/// <summary>
	/// The four entries are the ID, the volume, the trade order and the trade content ID. Load
	/// reads and casts them by the same positions, so the layout must match.
	/// </summary>
	public object[] Save()
	{
		object[] Data = new object[4];
		Data [0] = ContentID;
		Data [1] = ContentVolume;
		Data [2] = TradeOrder;
		Data[3] = TradeContentID;
		return Data;
	}
	
	public void Load(object[] LoadData)
	{
		ContentID = (int)LoadData [0];
		ContentVolume = (float)LoadData [1];
		TradeOrder = (int)LoadData [2];
		TradeContentID = (int)LoadData [3];

		RecalculateMass ();
	}
}
