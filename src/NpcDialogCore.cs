/*
 * Drives the station interaction buttons and two click modes, repair and sell, for the module
 * under the cursor. Each time the selection changes, every button is hidden and then turned back
 * on only for what the selected root holds: an NpcCore for docking, a QuestsHolder for missions, a
 * TradeManager for trade, and a faction 2 EngineeringBay for shipyard, repair and sell. The Begin
 * methods store the selected bay and give it to EditorSystem. Update then shows hover prices and
 * acts on a left click, while a right click leaves the mode and clears that bay.
 */
using UnityEngine;

public class NpcDialogCore : MonoBehaviour {

	public static NpcDialogCore Global;

	public NpcCore SelectedNpcCore;
	public QuestsPanel questsPanel;

	public EngineeringBay SelectedEngineeringBay;

	public EngineeringBay RepairBy;
	public bool RepairMode;

	public EngineeringBay SellBy;
	public bool SellModuleMode;

	[Header("Buttons")]
	public GameObject ButtonDock;
	public GameObject ButtonTrade;
	public GameObject ButtonMissions;
	public GameObject ButtonShipyard;
	public GameObject ButtonRepair;
	public GameObject ButtonSell;

	void Awake()
	{
		Global = this;
	}

	void Start()
	{
		HideAllButtons();	
	}

	void Update()
	{
		if(RepairMode)
		{
			if(SelectionManager.HoverModuleCore != null)
			{
				// Only a damaged module can be repaired; a module at full health just gets a hint
				// text.
				if(SelectionManager.HoverModuleCore.hitPoints.CurHP != SelectionManager.HoverModuleCore.hitPoints.MaxHP)
				{
					float price = RepairBy.GetPriceForRepair(SelectionManager.HoverModuleCore);

					OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(562) + " - " + LocalizationCore.GetTextByID(563) + " (" + price + " " +LocalizationCore.GetTextByID(581) + ")");

					if(Input.GetMouseButtonDown(0))
					{
						Debug.Log("Repair by click");

						bool IsInRange = EditorSystem.Global.InRangeOfShipyard(SelectionManager.HoverModuleCore.transform,RepairBy, true);
						if(IsInRange)
						{
							// Credits are checked against the hovered price only after the range
							// check against the repair bay passes, so a click out of range does
							// nothing.
							bool CanCharge = GameManager.Global.Credits >= price;
							if(CanCharge)
							{
								RepairBy.AskToRepair(SelectionManager.HoverModuleCore);
							}
							else
							{
								NotificationManager.Global.MakeNotification("",LocalizationCore.GetTextByID(496),10);
							}
						}
						
					}
				}
				else
				{
					OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(516));
				}
			}
			else
			{
				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(517));
			}

			// A right click ends repair mode and clears both the local bay and the EditorSystem
			// shipyard link that BeginRepairPhase set.
			if(Input.GetMouseButtonDown(1))
			{
				RepairMode = false;
				RepairBy = null;
				EditorSystem.Global.ConstructionByNPCShipyard = null;
			}

			OnHoverInfoDisplayer.Global.color = GameGUI.Global.ColorGrey;
			OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(560) + " - " + LocalizationCore.GetTextByID(561));
		}


		if(SellModuleMode)
		{
			if(SelectionManager.HoverModuleCore != null)
			{
				// Health is the ratio of current to maximum HP, so 1 means undamaged.
				float health = SelectionManager.HoverModuleCore.hitPoints.CurHP / SelectionManager.HoverModuleCore.hitPoints.MaxHP;
				float price = SelectionManager.HoverModuleCore.GetPrice();

				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(562) + " - " + LocalizationCore.GetTextByID(580)  + " (" + Mathf.Round(price) + " " +LocalizationCore.GetTextByID(581) + ")");

				if(health != 1)
				{
					OnHoverInfoDisplayer.Global.color = GameGUI.Global.ColorYellow;
					OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(582));

					// Example: with a full price of 1000, a current price of 750 and health 0.75,
					// PriceLoss is 250 and PercentsLost is 25, shown as 1000 - 250 (-25%).
					float PriceFull = SelectionManager.HoverModuleCore.Price;
					float PriceLoss = Mathf.Round(PriceFull - price);
					float PercentsLost = Mathf.Round((1-health) * 100);
					OnHoverInfoDisplayer.Global.color = GameGUI.Global.ColorYellow;
					OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(583) + " " + PriceFull + " - " + PriceLoss + " (-" + PercentsLost + "%)");
				}

				if(Input.GetMouseButtonDown(0))
				{
					// Selling starts the editor's deconstruction of the hovered module, but only
					// when it is within range of the bay chosen in BeginSellModuleMode.
					bool IsInRange = EditorSystem.Global.InRangeOfShipyard(SelectionManager.HoverModuleCore.transform,SellBy,true);
					if(IsInRange)
					{
						Debug.Log("Sell hovered module by click");
						EditorSystem.Global.BeginDeconstructionForModule(SelectionManager.HoverModuleCore);
					}
					else
					{
						Debug.Log("This module is out of range, you can't sell it");
					}
				}
			}
			else
			{
				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(584));
			}

			if(Input.GetMouseButtonDown(1))
			{
				SellModuleMode = false;
				SellBy = null;
				EditorSystem.Global.ConstructionByNPCShipyard = null;
			}

			OnHoverInfoDisplayer.Global.color = GameGUI.Global.ColorGrey;
			OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(560) + " - " + LocalizationCore.GetTextByID(561));
		}

		if(SelectionManager.SelectionChanged)
		{
			// Hiding every button first means that an empty selection, or one that matches
			// nothing, leaves all buttons off.
			HideAllButtons();

			if(SelectionManager.Selected != null)
			{
				if(SelectionManager.SelectedModuleCore != null)
				{
					// A selected module of any faction other than 2 leaves every button hidden,
					// and the return ends this Update.
					if(SelectionManager.SelectedModuleCore.Faction != 2)
					{
						Debug.Log("Do not display buttons for this station");
						return;
					}
				}

				SelectedNpcCore = SelectionManager.Selected.root.GetComponentInChildren<NpcCore>();
				bool ActiveShipUndocked = ShipSwitcher.Global.ActiveComModule != null && ShipSwitcher.Global.ActiveComModule.DockingState == ComDockingState.Undocked;
				// The dock button needs an NpcCore and an active command module that is
				// Undocked.
				if(SelectedNpcCore != null && ActiveShipUndocked)
				{
					ButtonDock.SetActive(true);
				}

				QuestsHolder q = SelectionManager.Selected.root.GetComponentInChildren<QuestsHolder>();
				if(q != null)
				{
					ButtonMissions.SetActive(true);
					questsPanel.ConnectedTo = q;
					questsPanel.Generate();
				}

				TradeManager t = SelectionManager.Selected.root.GetComponentInChildren<TradeManager>();
				if(t != null)
				{
					ButtonTrade.SetActive(true);
				}
					
				// The bay is stored even when its faction is not 2, so OpenShipyard and the Begin
				// methods use whatever bay the latest selection held.
				SelectedEngineeringBay = SelectionManager.Selected.root.GetComponentInChildren<EngineeringBay>();
				if(SelectedEngineeringBay != null)
				{
					if(SelectedEngineeringBay.moduleCore.Faction == 2)
					{
						ButtonShipyard.SetActive(true);
						ButtonRepair.SetActive(true);
						ButtonSell.SetActive(true);
					}
				}
			}
		}
	}

	void HideAllButtons()
	{
		ButtonDock.SetActive(false);
		ButtonTrade.SetActive(false);
		ButtonMissions.SetActive(false);

		ButtonShipyard.SetActive(false);
		ButtonRepair.SetActive(false);
		ButtonSell.SetActive(false);
	}

	public void BeginRepairPhase()
	{
		RepairMode = true;
		// RepairBy keeps the bay chosen now, so a later change of selection does not retarget a
		// repair that is already running.
		RepairBy = SelectedEngineeringBay;
		EditorSystem.Global.ConstructionByNPCShipyard = SelectedEngineeringBay;
	}

	public void BeginSellModuleMode()
	{
		SellModuleMode = true;
		SellBy = SelectedEngineeringBay;
		EditorSystem.Global.ConstructionByNPCShipyard = SelectedEngineeringBay;
	}


	public void OpenPanel()
	{
		Debug.Log("Button pressed: Request for Docking");
		// Relies on SelectedNpcCore, which is set whenever the dock button was shown, and on the
		// active command module from ShipSwitcher.
		SelectedNpcCore.dockingHubAI.RequestForDockingSendRPC(ShipSwitcher.Global.ActiveComModule);
		EventManager.Global.SubmitEvent("DockingRequested");
	}

	public void OpenShipyard()
	{
		EditorSystem.Global.ConstructionByNPCShipyard = SelectedEngineeringBay;
		SpawnWindow.Global.Switch();
	}

	public void BeginCapture()
	{
		Debug.Log("Attempt to capture selected station");
		if(ShipSwitcher.Global.ActiveComModule != null)
		{
			// Capture starts from the active command module and gets the GUI's selected command
			// module as its argument.
			ShipSwitcher.Global.ActiveComModule.BeginCapture(GameGUI.Global.SelectedCommandModule);
		}
	}
}
