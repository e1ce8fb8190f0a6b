/*
 * Holds the static trade settings and the Global instance, and opens the trade panel for the
 * selected object. While the cursor is over a trade row, it lists NPC stations that pay more for
 * that row's resource than the row's station charges.
 */
using UnityEngine;

public class TradeGlobal : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake becomes Global.
    /// </summary>
    public static TradeGlobal Global;
    private void Awake()
    {
        Global = this;
    }
    /// <summary>
    /// Seconds between price recalculations; TradeManager resets its countdown to this value.
    /// </summary>
    public static float PriceUpdateInterval=60;//seconds
    public TradeGUI tradeGUI;
	
	// Update is called once per frame
	void Update () 
    {
        if (GuiRaycaster.CursorOn != null)
        {
            TradeFieldGUI FieldGui = GuiRaycaster.CursorOn.GetComponentInChildren<TradeFieldGUI>();
            if (FieldGui != null)
            {
                int ResourceID=FieldGui.GetResourceID();
                // False gives the station's selling price to the player, which is PriceConstant *
                // 1.2.
                float BuyPrice=FieldGui.ConnectedTradeManager.GetPriceOf(ResourceID,false);

                string LocalizedMessage = "Possible routes:";

                for (int j = 0; j < WorldCreator.Global.CreatedNPC.Count; j++)
                {
                    if (WorldCreator.Global.CreatedNPC[j] == null)
                    {
                        continue;
                    }
                    string Name = WorldCreator.Global.CreatedNPC[j].transform.root.GetComponent<ShipCore>().GetMainCommandModule().Name;

                    TradeManager tr=WorldCreator.Global.CreatedNPC[j].GetComponentInChildren<TradeManager>();
                    float SellPrice=tr.GetPriceOf(ResourceID, true);
                    // A route is listed only when the NPC's PriceConstant beats that price.
                    // Example: buy 12, sell 15 gives 15 / 12 - 1 = 0.25, shown as +25%.
                    if (SellPrice != -1 && SellPrice>BuyPrice)
                    {
                        float Percent=(SellPrice/BuyPrice - 1);
                        LocalizedMessage += "\nCan be sold on " + Name + " for " + SellPrice + " " + LocalizationCore.GetTextByID(581)
                        + " (+" + Mathf.Round(Percent * 100) + "%)";
                    }

                }
                // An unchanged message means no NPC qualified.
                if (LocalizedMessage == "Possible routes:")
                {
                    LocalizedMessage += "\nCannot found any profitable route";
                }

                OnHoverInfoDisplayer.Global.SetText(LocalizedMessage);
            }
        }
	}

    /// <summary>
    /// The event is submitted even when no panel opens; with no selection or no TradeManager, only
    /// a warning is logged.
    /// </summary>
    public void OpenForSelectedShip()
    {
        EventManager.Global.SubmitEvent("TradePanelOpen");
        Debug.Log("Try to open trade panel");
        if (SelectionManager.Selected != null)
        {
            TradeManager tr=SelectionManager.Selected.transform.root.GetComponentInChildren<TradeManager>();
            if (tr != null)
            {
                tradeGUI.gameObject.SetActive(true);
                tradeGUI.ConnectedTradeManager = tr;
                tradeGUI.Regenerate();

            }
            else
            {
                Debug.LogWarning("There is no Trade Manager on selection",SelectionManager.Selected.gameObject);
            }
        }
        else
        {
            Debug.LogWarning("No selection");
        }
    }

}
