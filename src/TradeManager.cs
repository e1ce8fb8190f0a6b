/*
 * Runs a station's market. It groups the ship's trade-flagged storages into BuyOrders by resource
 * and recomputes their stock every frame. On the server it reprices every order each
 * PriceUpdateInterval and pushes the recalculation to all peers by RPC. SetupTrade, triggered once
 * from LateUpdate on the server, assigns resources and random stock to storages before the orders
 * are built. Trades are forwarded to the server, which clamps the amount, moves credits through
 * PlayersDatabase, transfers cargo and broadcasts the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradeManager : MonoBehaviour
{
    /// <summary>
    /// One tradable resource at this station: every storage with that TradeContentID, their summed
    /// contents and limits, the fill ratio, and the base price before the 1.2 markup.
    /// </summary>
    [System.Serializable]
    public class BuyOrder
    {
        public List<Storage> Storages;//refference only, no need to change, because all changes are applying to ships storages (List container has reference to original list));
        public int ItemID;
        public float CurrentCapacity;
        public float TotalCapacity;
        public float DemandRatio;
        public float PriceConstant;
    }

    ShipCore shipCore;
    public List<BuyOrder> BuyOrders;
    /// <summary>
    /// Read on the server in LateUpdate and cleared first, so setup runs a single time.
    /// </summary>
    public bool SetupTradeOnStart = false;
    /// <summary>
    /// Seconds until the next repricing; it counts down on every peer, but only the server acts
    /// when it reaches zero.
    /// </summary>
    public float TimeToPriceUpdate = 0;
    public bool PowerTrader = false;
    /// <summary>
    /// With orbital mechanics on, chooses which fixed set of four resources the first four solid
    /// storages receive.
    /// </summary>
    public int RegionID = 0;
    [HideInInspector]
    public CommandModule commandModule;
    // Use this for initialization
    void Awake()
    {
        BuyOrders = new List<BuyOrder>();
        commandModule = GetComponent<CommandModule>();
    }

    void LateUpdate()
    {
        if (Network.isServer && SetupTradeOnStart)
        {
            SetupTradeOnStart = false;
            SetupTrade();
        }
    }

    /// <summary>
    /// Collects storages anywhere under FromObject's root whose ForContentType matches; with
    /// OnlyEmpty, only those with ContentID -1 are kept. The result keeps GetComponentsInChildren
    /// order, which SetupTrade relies on when it indexes slots.
    /// </summary>
    public Storage[] GetStorages(Transform FromObject, int ForContentType, bool OnlyEmpty)
    {
        Storage[] AllStorages = FromObject.root.GetComponentsInChildren<Storage>();
        List<Storage> Found = new List<Storage>();

        foreach (Storage s in AllStorages)
        {
            if (s.ForContentType == ForContentType)
            {
                if (OnlyEmpty)
                {
                    if (s.ContentID == -1)
                    {
                        Found.Add(s);
                    }
                }
                else
                {
                    Found.Add(s);
                }
            }
        }

        return Found.ToArray();
        
    }

    /// <summary>
    /// Only the server triggers repricing. RPCMode.All runs RecalculatePricesRPC on every peer, the
    /// server included, so each one recomputes PriceConstant from its own storage data.
    /// </summary>
    public void RecalculatePrices()
    {
        if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("RecalculatePricesRPC", RPCMode.All);
        }
        
    }
    [RPC]
    public void RecalculatePricesRPC()
    {
        // Capacities are refreshed first so the prices use current stock.
        CalculateCapacity();

        TimeToPriceUpdate = TradeGlobal.PriceUpdateInterval;
        foreach (BuyOrder b in BuyOrders)
        {
            RecalcualtePrice(b);
        }
    }
    /// <summary>
    /// Maps a fill ratio of 0..1 to -1..1 and moves the price up to 50% either side of the base
    /// price: empty raises it and full lowers it. Example: base 10 with 30 of 100 filled gives 0.3,
    /// then -0.4, then percents -0.2, so the price is 10 + 2 = 12.
    /// </summary>
    private void RecalcualtePrice(BuyOrder ForBuyOrder)
    {

        float Ratio=0;
        // Zero stock short-circuits to ratio 0, which also skips the division when TotalCapacity
        // is zero.
        if(ForBuyOrder.CurrentCapacity==0)
        {
            Ratio=0;
        }else
        {
            Ratio = ForBuyOrder.CurrentCapacity / ForBuyOrder.TotalCapacity;
        }

        Ratio = (Ratio * 2) - 1;

        float DefaultPrice = ResourcesList.Global.AllResources[ForBuyOrder.ItemID].Price;

        float Percents = (0.50f * Ratio);
        
        float NewPrice=DefaultPrice - DefaultPrice*Percents;

        // Rounded to one decimal, so 12.34 becomes 12.3.
        ForBuyOrder.PriceConstant = (float)System.Math.Round(NewPrice, 1);
    }

    /// <summary>
    /// TimeToPriceUpdate is clamped at zero. On clients it stays at zero until the server's RPC
    /// resets it, while the server restarts the countdown itself and reprices.
    /// </summary>
    public void Update()
    {
        TimeToPriceUpdate -= Time.deltaTime;

        if (TimeToPriceUpdate < 0)
        {
            TimeToPriceUpdate = 0;
        }

        if (TimeToPriceUpdate <= 0)
        {
            if (Network.isServer)
            {
                TimeToPriceUpdate = TradeGlobal.PriceUpdateInterval;
                RecalculatePrices();
            }
        }

        // Stock figures are recomputed every frame on every peer, whatever the timer says.
        CalculateCapacity();
    }

    /// <summary>
    /// Sums ContentVolume and MaxVolume over each order's storages. DemandRatio is the filled
    /// fraction, so 30 of 100 gives 0.3, and it drives TradeFieldGUI's bar.
    /// </summary>
    private void CalculateCapacity()
    {
        foreach (BuyOrder b in BuyOrders)
        {
            b.CurrentCapacity = 0;
            b.TotalCapacity = 0;
            foreach (Storage s in b.Storages)
            {
                b.CurrentCapacity += s.ContentVolume;
                b.TotalCapacity += s.MaxVolume;
            }
            b.DemandRatio = b.CurrentCapacity / b.TotalCapacity;
        }
    }
    /// <summary>
    /// Reached only on the server. After the assignments it rebuilds BuyOrders and reprices, which
    /// also sends the new prices to the peers.
    /// </summary>
    private void SetupTrade()
    {
        if (PowerTrader)
        {
            SetupTradeForSolarStation();
        }
        else
        {
            // Only empty storages are taken, and the code indexes up to AmmoStorages[11] and
            // CargoStorages[2], so the ship needs at least twelve empty solid and three empty
            // pressurised-liquid storages.
            Storage[] AmmoStorages = GetStorages(transform, ContentTypes.Solid, true);
            Storage[] CargoStorages = GetStorages(transform, ContentTypes.PressurisedLiquid, true);

            List<int> Fuels = ResourcesList.Global.GetIDOfResourcesWithType(ContentTypes.PressurisedLiquid);
            List<int> Ammo = ResourcesList.Global.GetIDOfResourcesWithType(ContentTypes.Solid);

            // With orbital mechanics on, RegionID 0 and 1 each stock a fixed set of four resources
            // in slots 0 to 3; any other RegionID leaves those slots unassigned.
            if (GameManager.Global.OrbitalMechanics)
            {
                if (RegionID == 0)
                {
                    AmmoStorages[0].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[0].TradeContentID = 0;
                    AmmoStorages[0].ContentID = 0;
                    // Each stocked storage gets a random amount from Random.Range(200, 2000). With
                    // int arguments the upper bound is exclusive, so amounts run from 200 to 1999.
                    AmmoStorages[0].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[1].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[1].TradeContentID = 5;
                    AmmoStorages[1].ContentID = 5;
                    AmmoStorages[1].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[2].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[2].TradeContentID = 6;
                    AmmoStorages[2].ContentID = 6;
                    AmmoStorages[2].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[3].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[3].TradeContentID = 8;
                    AmmoStorages[3].ContentID = 8;
                    AmmoStorages[3].Modify(Mathf.Round(Random.Range(200, 2000)), true);
                }

                if (RegionID == 1)
                {
                    AmmoStorages[0].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[0].TradeContentID = 1;
                    AmmoStorages[0].ContentID = 1;
                    AmmoStorages[0].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[1].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[1].TradeContentID = 2;
                    AmmoStorages[1].ContentID = 2;
                    AmmoStorages[1].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[2].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[2].TradeContentID = 4;
                    AmmoStorages[2].ContentID = 4;
                    AmmoStorages[2].Modify(Mathf.Round(Random.Range(200, 2000)), true);

                    AmmoStorages[3].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[3].TradeContentID = 9;
                    AmmoStorages[3].ContentID = 9;
                    AmmoStorages[3].Modify(Mathf.Round(Random.Range(200, 2000)), true);
                }

            }
            else
            {



                // Without orbital mechanics, slots 0 to 7 get resource IDs equal to their index.
                for (int i = 0; i < 8; i++)
                {
                    AmmoStorages[i].TradeOrder = TradeOrders.Buy;
                    AmmoStorages[i].TradeContentID = i;
                    AmmoStorages[i].ContentID = i;
                    float rand = Mathf.Round(Random.Range(200, 2000));
                    AmmoStorages[i].Modify(rand, true);
                }

            }

            // Slot 8 is skipped; slots 9 to 11 are filled in both modes.
            AmmoStorages[9].TradeOrder = TradeOrders.Buy;
            AmmoStorages[9].TradeContentID = 20;
            AmmoStorages[9].ContentID = 20;
            AmmoStorages[9].Modify(Mathf.Round(Random.Range(200, 2000)), true);

            AmmoStorages[10].TradeOrder = TradeOrders.Buy;
            AmmoStorages[10].TradeContentID = 19;
            AmmoStorages[10].ContentID = 19;
            AmmoStorages[10].Modify(Mathf.Round(Random.Range(200, 2000)), true);

            // Slot 11 gets one of two IDs with even odds.
            int AmmoID = 17;
            if (Random.value > 0.5f)
            {
                AmmoID = 13;
            }
            AmmoStorages[11].TradeOrder = TradeOrders.Buy;//ammoID
            AmmoStorages[11].TradeContentID = AmmoID;
            AmmoStorages[11].ContentID = AmmoID;
            AmmoStorages[11].Modify(Mathf.Round(Random.Range(200, 2000)), true);

            //cargo storages
            CargoStorages[0].TradeOrder = TradeOrders.Buy;
            CargoStorages[0].TradeContentID = 10;
            CargoStorages[0].ContentID = 10;
            CargoStorages[0].Modify(Mathf.Round(Random.Range(200, 2000)), true);

            CargoStorages[1].TradeOrder = TradeOrders.Buy;
            CargoStorages[1].TradeContentID = 11;
            CargoStorages[1].ContentID = 11;
            CargoStorages[1].Modify(Mathf.Round(Random.Range(200, 2000)), true);

            CargoStorages[2].TradeOrder = TradeOrders.Buy;
            CargoStorages[2].TradeContentID = 12;
            CargoStorages[2].ContentID = 12;
            CargoStorages[2].Modify(Mathf.Round(Random.Range(200, 2000)), true);
        }
        // Orders are built from the storages that now carry a TradeOrder, so this must come after
        // the assignments above.
        GetDataFromStorages();
        RecalculatePrices();
    }

    /// <summary>
    /// Marks storages already holding content 11 as buy orders for 11 and every power storage as a
    /// sell order for 18, then builds orders and reprices as SetupTrade does.
    /// </summary>
    private void SetupTradeForSolarStation()
    {
        // Uses the ShipCore's Storages list instead of searching the hierarchy, and does not
        // require the storages to be empty.
        Storage[] Storages = transform.root.GetComponent<ShipCore>().Storages;

        for (int i = 0; i < Storages.Length; i++)
        {
            if (Storages[i].ContentID == 11)
            {
                Storages[i].TradeContentID = 11;
                Storages[i].TradeOrder = TradeOrders.Buy;
            }
            if (Storages[i].ForContentType == ContentTypes.Power)
            {
                Storages[i].TradeContentID = 18;
                Storages[i].TradeOrder = TradeOrders.Sell;
            }

        }
        GetDataFromStorages();
        RecalculatePrices();
    }

    public void GetDataFromStorages()
    {
        shipCore = transform.root.GetComponent<ShipCore>();

        GetBuyOrders();
    }

    /// <summary>
    /// Rebuilds the list from scratch, with one order per distinct TradeContentID among storages
    /// whose TradeOrder is nonzero. Storages sharing an ID join the same order, so two storages of
    /// 500 give one order with capacity 1000.
    /// </summary>
    private void GetBuyOrders()
    {
        BuyOrders = new List<BuyOrder>();
        foreach (Storage s in shipCore.Storages)
        {
            if (s.TradeOrder != 0)
            {
                int ExistedBuyOrderIndex = IndexOfBuyOrderWithItemID(s.TradeContentID);
                if (ExistedBuyOrderIndex == -1)
                {
                    BuyOrder NewOrder = new BuyOrder();
                    NewOrder.Storages = new List<Storage>();
                    NewOrder.Storages.Add(s);
                    NewOrder.ItemID = s.TradeContentID;
                    BuyOrders.Add(NewOrder);
                }
                else
                {
                    BuyOrders[ExistedBuyOrderIndex].Storages.Add(s);
                }
            }
        }


    }
    /// <summary>
    /// Refreshes only the ShipCore reference and leaves BuyOrders as they are; the name matches the
    /// message UpdatePartsActivator broadcasts.
    /// </summary>
    public void UpdateParts()
    {
        shipCore = transform.root.GetComponent<ShipCore>();
    }

    //Results
    public BuyOrder GetOrderWithResourceID(int ID)
    {
        // Returns the first order whose ItemID matches, or null. GetBuyOrders keeps IDs unique, so
        // the first match is the only one.
        for (int i = 0; i < BuyOrders.Count; i++)
        {
            if (BuyOrders[i].ItemID == ID)
            {
                return BuyOrders[i];
            }
        }
        return null;
    }
    public int IndexOfBuyOrderWithItemID(int ID)
    {
        for (int i = 0; i < BuyOrders.Count; i++)
        {
            if (BuyOrders[i].ItemID == ID)
            {
                return i;
            }
        }
        return -1;//not found
    }

    /// <summary>
    /// A missing resource returns 0. Buy false is the station's selling price to a player,
    /// PriceConstant * 1.2; Buy true is what it pays, PriceConstant itself. Example: PriceConstant
    /// 10 gives 12 and 10.
    /// </summary>
    public float GetPriceOf(int ResourceID, bool Buy)
    {
        int BuyOrderIndex = IndexOfBuyOrderWithItemID(ResourceID);
        if (BuyOrderIndex == -1)
        {
            return 0;
        }
        else
        {
            float PriceConst = BuyOrders[BuyOrderIndex].PriceConstant;
            if (Buy == false)
            {
                PriceConst = PriceConst * 1.2f;
            }
            return PriceConst;
        }
    }

    //Actions
    public void BuyContentFrom(CommandModule FromShip, int ResourceID, float Amount)
    {
        if (FromShip == null)
        {
            DebugCore.DebugLogErrorCantBeNull();
            return;
        }
        int FromShipID=FromShip.GetComponent<ObjectID>().ID;
        // This can be called on any peer: the server handles the request directly, and a client
        // sends it by RPC with the ship's network ID instead of the object.
        if (Network.isServer)
        {
            BuyContentFromServerRequest(FromShipID, ResourceID, Amount);
        }
        else
        {
            GetComponent<NetworkView>().RPC("BuyContentFromServerRequest",RPCMode.Server,FromShipID,ResourceID,Amount);
        }
    }
    [RPC]
    public void BuyContentFromServerRequest(int FromShipID, int ResourceID, float Amount)
    {
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;

        }
        Debug.Log("Received request to sell resources from to");

        // Rejects NaN, infinite and negative amounts from a remote peer before they reach credits
        // or cargo.
        if (float.IsNaN(Amount) || float.IsInfinity(Amount) || Amount < 0)
        {
            Debug.LogWarning("Invalid trade amount: " + Amount);
            return;
        }

        CommandModule FromShip=NetworkUtility.FindObjectWithID(FromShipID).GetComponent<CommandModule>();
        // Amount becomes the least of the request, what the seller holds and what this station can
        // store. Example: request 100, holding 60, space 80 gives 60.
        Amount=Mathf.Min(Amount, FromShip.cargoManager.TotalAmountOfResourceID(ResourceID), this.commandModule.cargoManager.HowMuchFreeSpaceForResourceID(ResourceID));

        float DealPrice=GetPriceOf(ResourceID, true) * Amount;
        // Reputation gained is one fiftieth of the deal value, so 600 credits gives 12.
        float ReputationChange=DealPrice/50;

        int FromFaction=FromShip.GetComponent<ModuleCore>().Faction;
        // Only factions numbered 1000 or above receive the deal value and reputation; for the
        // others, cargo still moves without payment.
        if (FromFaction >= 1000)//relations dont change with AI
        {
            PlayersDatabase.Global.SetCredits(FromFaction, DealPrice);
            PlayersDatabase.Global.ModifyReputationForFaction(FromFaction, ReputationChange);
            NotificationManager.Global.MakeNotification(string.Empty,
                LocalizationCore.GetTextByID(518) + " +" + ReputationChange, 20, null);
        }
      
        FromShip.cargoManager.TransferResourceTo(this.commandModule.cargoManager, ResourceID, Amount, false, true);
     }

    public void SellContentTo(CommandModule ToShip, int ResourceID, float Amount)
    {
        if (ToShip == null)
        {
            DebugCore.DebugLogErrorCantBeNull();
            return;
        }

        Debug.Log("Sending request for Sell Content");
        int ToShipID = ToShip.GetComponent<ObjectID>().ID;
        if (Network.isServer)
        {
            SellContentToServerRequest(ToShipID, ResourceID, Amount);
        }
        else
        {
            GetComponent<NetworkView>().RPC("SellContentToServerRequest", RPCMode.Server, ToShipID, ResourceID, Amount);
        }

    }
    [RPC]
    public void SellContentToServerRequest(int ToShipID, int ResourceID, float Amount)
    {
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;

        }
        Debug.Log("Received request to sell resources from to");

        if (float.IsNaN(Amount) || float.IsInfinity(Amount) || Amount < 0)
        {
            Debug.LogWarning("Invalid trade amount: " + Amount);
            return;
        }

        // The station sells only resources it has an order for; unknown IDs are dropped without
        // notice.
        if (IndexOfBuyOrderWithItemID(ResourceID) == -1)
        {
            return;
        }

        CommandModule ToShip=NetworkUtility.FindObjectWithID(ToShipID).GetComponent<CommandModule>();
        // Clamped by the order's current stock and the buyer's free space. Example: request 100,
        // stock 40, space 70 gives 40.
        Amount=Mathf.Min(Amount, GetOrderWithResourceID(ResourceID).CurrentCapacity, ToShip.cargoManager.HowMuchFreeSpaceForResourceID(ResourceID));

        float DealPrice=GetPriceOf(ResourceID, false) * Amount;
        int FromFaction=ToShip.GetComponent<ModuleCore>().Faction;
        PlayerData pd=PlayersDatabase.Global.FindPlayerByFaction(FromFaction);

        // A positive remainder is the shortfall. It is broadcast to all peers and shown only to
        // the matching faction; nothing is charged or moved.
        float Remainder=DealPrice - pd.Money;
        if (Remainder > 0)
        {
            Debug.Log("Player have not enough credits");
            GetComponent<NetworkView>().RPC("NotEnoughMoney", RPCMode.All, FromFaction, Remainder);
            return;
        }

        // Credits are deducted before the cargo moves; the answer RPC then notifies the buying
        // faction with the amount and total price.
        PlayersDatabase.Global.SetCredits(FromFaction, -DealPrice);
        this.commandModule.cargoManager.TransferResourceTo(ToShip.cargoManager, ResourceID, Amount, true, false);

        GetComponent<NetworkView>().RPC("SellContentToServerAnswer", RPCMode.All, FromFaction, Amount, ResourceID, DealPrice);
    }
    [RPC]
    public void SellContentToServerAnswer(int PlayerFactionID, float Amount, int ResourceID, float BoughtPrice)
    {
        // Every peer receives this, but only the player whose faction matches sees the
        // notification.
        if (GameManager.Global.MyFactionID == PlayerFactionID)
        {
            NotificationManager.Global.MakeNotification(string.Empty,
                Amount + " " + LocalizationCore.GetTextByID(231) + " " + ResourcesList.Global.GetName(ResourceID) + " " + LocalizationCore.GetTextByID(232)
                + " " + BoughtPrice + " " + LocalizationCore.GetTextByID(581), 5, null);
        }
    }
    [RPC]
    public void NotEnoughMoney(int PlayerFactionID, float InsufficientAmount)
    {
        if (GameManager.Global.MyFactionID == PlayerFactionID)
        {
            NotificationManager.Global.MakeNotification(string.Empty,
    LocalizationCore.GetTextByID(233) + " " + InsufficientAmount, 5, null);
        }
    }
}
