/*
 * Shows one row of a station's trade list. The row covers the resource of BuyOrders[ID] on
 * ConnectedTradeManager, its stocked and free amounts, and buy and sell prices with their
 * percentage offset from the resource's base price. A bar is scaled by the order's demand ratio.
 * Update refreshes every field each frame. Buy and Sell hand the order to ResourceTransferPanel
 * only when the active ship and the station belong to one storage system; otherwise they show a
 * notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeFieldGUI : MonoBehaviour
{
    [Header("Connected to")]
    public TradeManager ConnectedTradeManager;
    public int ID;
    [Header("GUI")]
    public Text Name;
    public Text BuyAmount;
    public Text BuyPrice;
    public Text BuyPriceOffset;
    public Text SellAmount;
    public Text SellPrice;
    public Text SellPriceOffset;
    public RectTransform AmountBar;

	// Use this for initialization
	void Start () 
    {
        Update();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // ID is an index into BuyOrders assigned by TradeGUI.Regenerate and must stay below the
        // list's current count.
        int ResourceID = ConnectedTradeManager.BuyOrders[ID].ItemID;
        Name.text = ResourcesList.Global.AllResources[ResourceID].Name;
        Name.color=ResourcesList.Global.AllResources[ResourceID].color;

        float FreeCapacity = ConnectedTradeManager.BuyOrders[ID].TotalCapacity - ConnectedTradeManager.BuyOrders[ID].CurrentCapacity;
        float FilledCapacity = ConnectedTradeManager.BuyOrders[ID].CurrentCapacity;
        BuyAmount.text = Mathf.Round(FilledCapacity).ToString(); ;
        SellAmount.text = Mathf.Round(FreeCapacity).ToString();

        // False returns PriceConstant * 1.2 for the Buy column; true returns PriceConstant itself
        // for the Sell column.
        float BuyPriceRounded = ConnectedTradeManager.GetPriceOf(ResourceID, false);
        float SellPriceRounded = ConnectedTradeManager.GetPriceOf(ResourceID, true);

        // Example: price 12 against base 10 gives round((1.2 - 1) * 100) = 20, shown as +20%.
        float BuyOffsetPercent = Mathf.Round(((BuyPriceRounded / ResourcesList.Global.AllResources[ResourceID].Price) - 1) * 100);
        float SellOffsetPercent = Mathf.Round(((SellPriceRounded / ResourcesList.Global.AllResources[ResourceID].Price)-1)*100);

        string SignBuyOffsetPercent = string.Empty;
        string SignSellOffsetPercent = string.Empty;
        // The colours invert between the columns: a positive buy offset is red and a positive sell
        // offset is green. Zero falls into the else branches, so 0% buy is green and 0% sell is
        // red.
        if (BuyOffsetPercent > 0)
        {
            SignBuyOffsetPercent = "+";
            BuyPriceOffset.color = GameGUI.Global.ColorRed;

        }
        else
        {
            BuyPriceOffset.color = GameGUI.Global.ColorGreen;
        }
        if (SellOffsetPercent > 0)
        {
            SignSellOffsetPercent = "+";
            SellPriceOffset.color = GameGUI.Global.ColorGreen;

        }
        else
        {
            SellPriceOffset.color = GameGUI.Global.ColorRed;
        }

        BuyPriceOffset.text = SignBuyOffsetPercent + BuyOffsetPercent + "%";
        SellPriceOffset.text = SignSellOffsetPercent + SellOffsetPercent + "%";
        BuyPrice.text = BuyPriceRounded.ToString();
        SellPrice.text = SellPriceRounded.ToString();

        float Scale = ConnectedTradeManager.BuyOrders[ID].DemandRatio;
        
        AmountBar.localScale = new Vector3(Scale,1,1);
	}

    public int GetResourceID()
    {
        return ConnectedTradeManager.BuyOrders[ID].ItemID;
    }
    public float GetPrice()
    {
        return ConnectedTradeManager.BuyOrders[ID].PriceConstant;
    }

    public void Buy()
    {
        bool CanTransfer = Storage.isBelongToOneSystem(ShipSwitcher.Global.ActiveShipCore.transform, ConnectedTradeManager.transform);
        if (CanTransfer == false)
        {
            NotificationManager.Global.MakeNotification(string.Empty,
                LocalizationCore.GetTextByID(493), 5,null);
            return;
        }
        // Buy and Sell differ only in the Buy flag; the panel reads ConnectedTradeManager, Buy and
        // ResourceID from the values set here.
        ResourceTransferPanel.Global.ConnectedTradeManager = ConnectedTradeManager;
        ResourceTransferPanel.Global.Buy = true;
        ResourceTransferPanel.Global.ResourceID = ConnectedTradeManager.BuyOrders[ID].ItemID;
    }
    public void Sell()
    {
        bool CanTransfer = Storage.isBelongToOneSystem(ShipSwitcher.Global.ActiveShipCore.transform, ConnectedTradeManager.transform);
        if (CanTransfer == false)
        {
            NotificationManager.Global.MakeNotification(string.Empty,
                LocalizationCore.GetTextByID(493), 5, null);
            return;
        }
        ResourceTransferPanel.Global.ConnectedTradeManager = ConnectedTradeManager;
        ResourceTransferPanel.Global.Buy = false;
        ResourceTransferPanel.Global.ResourceID = ConnectedTradeManager.BuyOrders[ID].ItemID;
    
    }
}
