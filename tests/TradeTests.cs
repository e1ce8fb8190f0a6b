using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class TradeTests : PlayerTest
{
    // A new world, the trader ship from the respawn panel, docked at a station that the player selects.
    static ShipCore DockedTrader()
    {
        ShipCore ship = NewWorldWith("Trader");
        Run("call \"Ship of faction 1000/Docking Port\" DockingPort.ConnectToDockingPort \"Docking Port\"", "frames 1");
        return ship;
    }

    static float Carried(ShipCore ship, int resource) => ship.Storages.Where(s => s.ContentID == resource).Sum(s => s.ContentVolume);

    [Fact]
    public void APurchaseMovesTheResourceAndTheCredits()
    {
        ShipCore ship = DockedTrader();
        ShipCore station = ship.GetComponentInChildren<DockingPort>().ConnectedTo.moduleCore.PartOf;
        station.shipIcon.Press();
        Run("call TradeGlobal TradeGlobal.OpenForSelectedShip", "frames 1");
        TradeFieldGUI row = TradeGlobal.Global.tradeGUI.RootBuy.GetChild(0).GetComponent<TradeFieldGUI>();
        TradeManager.BuyOrder order = row.ConnectedTradeManager.BuyOrders[0];
        float stock = order.CurrentCapacity, price = row.ConnectedTradeManager.GetPriceOf(order.ItemID, false);
        row.Buy();
        Run("frames 1", "call AmountSlider Slider.set_value 10", "frames 1", "call ResourceTransferPanel ResourceTransferPanel.Transfer", "frames 1");

        Assert.Equal(10, Carried(ship, order.ItemID));
        Assert.Equal(stock - 10, order.CurrentCapacity);
        Assert.Equal(500 - price * 10, GameManager.Global.Credits, 3);
        Assert.Equal(Mathf.Round(GameManager.Global.Credits) + " $", GameGUI.Global.PlayerMoneyText.text);
    }

    // SimpleTrader sent the new balance to SetCredits, which adds it, and re-sent the ejected content; its panel was
    // handed no selection.
    [Fact]
    public void TheSimpleTradePanelBuysIntoTheSelectedPartsStorageAndSellsTheSelectedStorage()
    {
        ShipCore ship = DockedTrader();
        Scene.Get<SelectionManager>().SelectObject(ship.transform.Find("Parts Storage"));
        Run("frames 1", "call simpleTradePanel SimpleTradePanel.BuyFood");
        Assert.Equal(480, GameManager.Global.Credits);
        Assert.Equal(480, PlayersDatabase.Global.FindPlayerByFaction(1000).Money);
        Assert.Equal(new[] { 12 }, ship.transform.Find("Parts Storage/Storage").GetComponent<PartsStorage>().PartIDs);

        Storage food = ship.Storages.First(s => s.ContentID == 19);
        Scene.Get<SelectionManager>().SelectObject(food.transform);
        Run("frames 1");
        float value = food.ContentVolume * 6;
        int errors = 0;
        Application.LogCallback count = (m, stack, type) => errors += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += count;
        Run("call simpleTradePanel SimpleTradePanel.Sell");
        Application.logMessageReceived -= count;
        Assert.Equal(0, errors);
        Assert.Equal(-1, food.ContentID);
        Assert.Equal(0, food.ContentVolume);
        Assert.Equal(480 + value, GameManager.Global.Credits, 3);
    }

    // The server paid for what a request asked, not for what moved: a sale of more than the ship carries, a purchase of
    // more than the ship holds; a purchase of what the station has no order for threw in the transfer.
    [Fact]
    public void ASaleOrPurchaseIsPaidForWhatMovesAndOnlyOrderedResourcesAreSold()
    {
        ShipCore ship = DockedTrader();
        CommandModule mine = ship.CommandModules[0];
        TradeManager station = ship.GetComponentInChildren<DockingPort>().ConnectedTo.moduleCore.PartOf.GetComponentInChildren<TradeManager>();
        float sold = Carried(ship, 19);
        station.BuyContentFrom(mine, 19, 1000);
        Run("frames 1");
        Assert.Equal(0, Carried(ship, 19));
        Assert.Equal(500 + station.GetPriceOf(19, true) * sold, GameManager.Global.Credits, 3);

        station.SellContentTo(mine, 3, 5);
        Assert.Equal(500 + station.GetPriceOf(19, true) * sold, GameManager.Global.Credits, 3);

        PlayersDatabase.Global.ModifyCreditsForFaction(GameManager.Global.MyFactionID, 1000000);
        float credits = GameManager.Global.Credits;
        int item = station.BuyOrders[0].ItemID;
        station.SellContentTo(mine, item, 10000);
        Run("frames 1");
        Assert.InRange(Carried(ship, item), 1, 2000);
        Assert.Equal(credits - station.GetPriceOf(item, false) * Carried(ship, item), GameManager.Global.Credits, 1);
    }
}
