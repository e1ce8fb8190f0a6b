/*
 * Moves and counts resources across all storages of the ship that this command module belongs to.
 * TransferResourceTo picks its source storages, either every ship storage or only those of a trade
 * order. It hands each matching storage to Storage.TransferToShip, which fills the other ship's
 * storages through server requests. The free-space and total queries read the same storage list,
 * and ModifyResource adds or removes an amount through the first storage that accepts it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CargoManager: MonoBehaviour
{
    [HideInInspector]
    public CommandModule commandModule;

    void Awake()
    {
        commandModule = GetComponent<CommandModule>();
    }

    /// <summary>
    /// Amount is first cut down to what is available, and the transfer is then refused as a whole
    /// if the other ship lacks room. Example: asked for 80 with 60 held while the other ship has 50
    /// free, so 60 exceeds 50 and nothing moves.
    /// </summary>
    public void TransferResourceTo(CargoManager OtherCargoManager, int ResourceID, float Amount, bool SearchOnlyInTradeStorages, bool LoadOnlyInTradeStorages)
    {
        float AvailableAmount = 0;
		if(SearchOnlyInTradeStorages == true)
		{
			AvailableAmount=commandModule.GetComponent<TradeManager>().GetOrderWithResourceID(ResourceID).CurrentCapacity;
		}
		else
		{
			AvailableAmount = TotalAmountOfResourceID(ResourceID);
		}

        if (Amount > AvailableAmount)
        {
            Amount = AvailableAmount;
        }

        float OtherShipFreeSpace = OtherCargoManager.HowMuchFreeSpaceForResourceID(ResourceID);

        if (Amount > OtherShipFreeSpace)
        {
            Debug.LogWarning("Not enough free space on other ship");
            return;
        }

        float LeftToTransfer = Amount;

		Storage[] AllStorages=new Storage[0];

		if(SearchOnlyInTradeStorages==true)
		{
			AllStorages =  commandModule.GetComponent<TradeManager>().GetOrderWithResourceID(ResourceID).Storages.ToArray();
		}
		else
		{
			AllStorages = commandModule.moduleCore.PartOf.Storages;
		}

        foreach (Storage storage in AllStorages)
        {
            if (storage.ContentID == ResourceID)
            {
                float ThisStorageAmount = storage.ContentVolume;
                if (ThisStorageAmount > LeftToTransfer)
                    ThisStorageAmount = LeftToTransfer;

                storage.TransferToShip(OtherCargoManager, LoadOnlyInTradeStorages, ThisStorageAmount);
                LeftToTransfer -= ThisStorageAmount;

            }
            if (LeftToTransfer <= 0)
                return;
        }

        Debug.LogWarning("TransferResourceTo () is done, but for some reason, LeftToTransfer = " + LeftToTransfer + " (it should be 0)");
    }
	/// <summary>
	/// Counts the free room in storages that already hold this resource, plus the full volume of
	/// empty storages built for its type. Storages holding another resource add nothing.
	/// </summary>
	public float HowMuchFreeSpaceForResourceID(int ResourceID)
	{
		Storage[] MyAllStorages = commandModule.moduleCore.PartOf.Storages;

		float FreeSpace = 0;
		
		foreach (Storage storage in MyAllStorages)
		{
			if(storage.ContentID == ResourceID)
			{
				FreeSpace+=storage.MaxVolume-storage.ContentVolume;
				continue;
			}

			if(storage.ContentID == -1 && storage.ForContentType == ResourcesList.Global.AllResources[ResourceID].Type)
			{
				FreeSpace+=storage.MaxVolume;
				continue;
			}


		}

		return FreeSpace;
	}
	public float TotalAmountOfResourceID(int ResourceID)
	{
		Storage[] MyAllStorages = commandModule.moduleCore.PartOf.Storages;
		
		float ContentAmount = 0;
		
		foreach (Storage storage in MyAllStorages)
		{
			if(storage.ContentID == ResourceID)
			{
				ContentAmount+=storage.ContentVolume;
				continue;
			}
		}
		
		return ContentAmount;
	}

    /// <summary>
    /// Storage.Modify receives ModifyMode as the inverse of CheckMode, so CheckMode true only
    /// tests. The loop ends at the first storage that accepts the whole amount, or at a storage it
    /// forwards the request to.
    /// </summary>
    public bool ModifyResource(int ID, float Amount, bool CheckMode = false)
    {
        Storage[] AllMyStorages = commandModule.moduleCore.PartOf.Storages;

        foreach (Storage storage in AllMyStorages)
        {
            if(storage.Modify(ID, Amount, !CheckMode)==true)
            return true;
        }

        return false;
    }
   
	[RPC]
	public void ModifyResourceRPC(int ID, float Amount)
	{
        ModifyResource(ID, Amount);
	}
}
