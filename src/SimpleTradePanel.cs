/*
 * Connects the trade buttons to the SimpleTrader by passing along whichever storage or crew module
 * is currently selected. Each purchase made through this panel is for one unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTradePanel : MonoBehaviour {

    public SimpleTrader simpleTrader;

    public PartsStorage SelectedPartsStorage;
    public Storage SelectedStorage;
    public CrewModule SelectedCrewModule;

    public Button SellButton;
    public Button BuyFoodButton;
    public Button BuyRocketButton;
    public Button BuyXenonButton;
    public Button HireCrewButton;

    public void Sell()
    {
        simpleTrader.Sell(SelectedStorage);
    }
    public void BuyFood()
    {
        simpleTrader.BuyFood(1, SelectedPartsStorage);
    }
    public void BuyRocket()
    {
        simpleTrader.BuyRocket(1, SelectedPartsStorage);
    }
    public void HireCrew()
    {
        simpleTrader.HireCrew(SelectedCrewModule);
    }
}
