/*
 * Transfer window with two modes chosen by its fields. With From and To set, it moves resources
 * between storages; with ConnectedTradeManager set, it buys or sells ResourceID with the active
 * ship. Each Update recomputes the slider limit, the rounded amount and the texts. Transfer acts
 * on the last computed amount, then Close clears the links so the next Update hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceTransferPanel : MonoBehaviour
{
	public static ResourceTransferPanel Global;
	public Storage From;
	public Storage To;
	/// <summary>
	/// Computed in Update and read by Transfer.
	/// </summary>
	float TransferAmount; // Where the storage go

	[Header("Trade")]
	public TradeManager ConnectedTradeManager;
	public int ResourceID;
	public bool Buy;

	[Header("UI Links")]
	public GameObject Root;
	public Slider AmountSlider;
	public Text AmountA;
	public Text AmountB;
	public Text AmountValue;
	public Text ButtonText;

	/// <summary>
	/// PrevDisplayWindow starts false, so Root keeps its scene state until the window first needs
	/// showing.
	/// </summary>
	bool PrevDisplayWindow;
	bool DisplayWindow;

	void Awake ()
	{
		Global = this;
	}

	void Update ()
	{
		DisplayWindow = false;
		if(From != null && To != null)
		{
			DisplayWindow = true;
			// The slider limit is recomputed every frame as storage contents change.
			AmountSlider.maxValue = GetMaxTransferAmount();
			TransferAmount = AmountSlider.value;
			// Make round transfer for quant resources
			if(ResourcesList.Global.AllResources[From.ContentID].Indivisible)
			{
				// Indivisible resources transfer whole units, e.g. a slider value of 2.4 transfers
				// 2.
				TransferAmount = Mathf.Round(TransferAmount);
			}
			AmountValue.text = TransferAmount.ToString();
			AmountA.text = (From.ContentVolume - TransferAmount).ToString();
			AmountB.text = (To.ContentVolume + TransferAmount).ToString();
			ButtonText.text = "TRANSFER";
		}
		// Both modes can be set at once; this block runs second and overwrites the amount and
		// button text.
		if(ConnectedTradeManager != null)
		{
			DisplayWindow = true;
			TransferAmount = AmountSlider.value;
			// Make round transfer for quant resources
			if(ResourcesList.Global.AllResources[ResourceID].Indivisible)
			{
				TransferAmount = Mathf.Round(TransferAmount);
			}
			if(Buy)// Buy resource
			{
				// When buying, the limit is the lesser of the station's current stock and free
				// ship space, e.g. stock 50 and free 30 give 30.
				float OfferAmount = ConnectedTradeManager.GetOrderWithResourceID(ResourceID).CurrentCapacity;
				float PlayerShipFree = ShipSwitcher.Global.ActiveComModule.cargoManager.HowMuchFreeSpaceForResourceID(ResourceID);
				if(OfferAmount > PlayerShipFree)
				{
					OfferAmount = PlayerShipFree;
				}
				AmountSlider.maxValue = OfferAmount;
				// The shown price is GetPriceOf times the rounded amount.
				float price = ConnectedTradeManager.GetPriceOf(ResourceID,!Buy) * TransferAmount;
				ButtonText.text = "BUY FOR "+price+" "+LocalizationCore.GetTextByID(581);
			}else
			{
				// When selling, the limit is the lesser of the ship's holdings and the station's
				// free order capacity, e.g. 80 held against total 100 and current 60 gives 40.
				float OfferAmount = ShipSwitcher.Global.ActiveComModule.cargoManager.TotalAmountOfResourceID(ResourceID);
				float StationResFree = ConnectedTradeManager.GetOrderWithResourceID(ResourceID).TotalCapacity - ConnectedTradeManager.GetOrderWithResourceID(ResourceID).CurrentCapacity;
				UnityEngine.Debug.Log("Station can hold "+StationResFree+" of resource ID "+ResourceID);
				if(OfferAmount > StationResFree)
				{
					OfferAmount = StationResFree;
				}
				AmountSlider.maxValue = OfferAmount;

				float price = ConnectedTradeManager.GetPriceOf(ResourceID,!Buy) * TransferAmount;
				ButtonText.text = "SELL FOR "+price+" "+LocalizationCore.GetTextByID(581); // $
			}
		}
		// Global displayer
		AmountValue.text = TransferAmount.ToString();
		// In trade mode the texts show 0 and the slider max; storage mode keeps the remaining and
		// resulting amounts set above.
		if(ConnectedTradeManager != null)
		{
			AmountA.text = "0";
			AmountB.text = AmountSlider.maxValue.ToString();
		}
		// Toggle window
		if(PrevDisplayWindow != DisplayWindow)
		{
			// Root is touched only when visibility flips, not every frame.
			PrevDisplayWindow = DisplayWindow;
			Root.SetActive(DisplayWindow);
		}
	}

	// Returns the minimum amount for the transfer
	float GetMaxTransferAmount()
	{
		// A - where we prepare to transfer
		float amountA = From.ContentVolume;
		// B - where we are transferring
		float amountB = To.MaxVolume - To.ContentVolume;
		// The smaller of source content and target free space wins, e.g. 40 in source and target
		// 100 max holding 70 returns 30.
		if(amountA <= amountB)
		{
			return amountA;
		}
		return amountB;
	}

	public void Transfer()
	{
		// Trade
		if(ConnectedTradeManager != null)
		{
			// From the player's side, buying makes the trade manager sell to the active ship, and
			// selling makes it buy from that ship.
			if(Buy)
			{
				ConnectedTradeManager.SellContentTo(ShipSwitcher.Global.ActiveComModule, ResourceID, TransferAmount);
				UnityEngine.Debug.Log("ResourceTransferPanel - Buy");
			}else
			{
				ConnectedTradeManager.BuyContentFrom(ShipSwitcher.Global.ActiveComModule, ResourceID, TransferAmount);
				UnityEngine.Debug.Log("ResourceTransferPanel - Sell");
			}
		}
		else
		{
			// Default
			From.RequestServerToTransferTo(To,TransferAmount); // send message to server about transfer
			UnityEngine.Debug.Log("Confirm transfer in default mode");
		}
		// Close runs after either path; ResourceID, Buy and the slider value are left as they
		// were.
		Close();
	}

	public void Close()
	{
		// With all links null, the next Update sets DisplayWindow false and deactivates Root.
		From = null;
		To = null;
		ConnectedTradeManager = null;
	}
}
