// Trading: station cargo that holds the 200-2000 units TradeManager stocks, the trade window's rows
// (hovered for trade routes), the simple trader on its panel, and a trader ship on the respawn panel: an
// empty container, one of food to sell, a parts storage, a crew module with free slots and a docking port.
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupTrade()
        {
            Named("Cargo Container").GetComponent<Storage>().MaxVolume = Named("Fuel Tank").GetComponent<Storage>().MaxVolume = 2000;

            // The window's rows in a grid of 64 px cells from (600, 600), each a raycast target.
            TradeGUI trade = Get<TradeGlobal>().tradeGUI;
            trade.RootBuy.position = new Vector3(600, 600, 0);
            trade.RootBuy.gameObject.AddComponent<UiGrid>();
            TradeFieldGUI row = trade.TradeFieldPrefab;
            row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(64, 64);
            row.gameObject.AddComponent<Image>();

            SimpleTradePanel simple = Get<GameGUI>().simpleTradePanel;
            simple.simpleTrader = simple.gameObject.AddComponent<SimpleTrader>();

            ShipCore ship = ShipRoot("Trader");
            ship.AttachAllOnStart = true;
            Place(ship, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            Place(ship, Named("Docking Port"), 0, 2);
            Place(ship, Named("Cargo Container"), 0, 0);
            Filled(Place(ship, Named("Cargo Container"), 0, -1), 19, 200);
            Place(ship, Named("Parts Storage"), 1, 0);
            Place(ship, Named("Crew Module"), -1, 0);
            OfferOnRespawn(ship);
        }
    }
}
