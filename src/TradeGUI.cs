/*
 * Trade window that builds one TradeFieldGUI row per buy order of ConnectedTradeManager and shows
 * the countdown to the next price update. TradeGlobal sets the manager and calls Regenerate. If
 * the manager becomes null, the window closes itself on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TradeGUI : MonoBehaviour
{
    public TradeManager ConnectedTradeManager;
    public TradeFieldGUI TradeFieldPrefab;
    public Transform RootBuy;
    public RectTransform TimeIndicator;
    public Text TimeToPriceUpdateLabel;

    private List<TradeFieldGUI> Instantiated;
	// Use this for initialization
    void Awake()
    {
        Instantiated = new List<TradeFieldGUI>();
    }

	// Update is called once per frame
	void Update () 
    {
        if (ConnectedTradeManager == null)
        {
            Close();
            return;
        }

        TimeToPriceUpdateLabel.text = LocalizationCore.GetTextByID(650).ToUpper() + " " + Mathf.Round(ConnectedTradeManager.TimeToPriceUpdate) + " " + LocalizationCore.GetTextByID(592);
    }

    public void Regenerate()
    {
        // Old rows are destroyed before rebuilding, so calling Regenerate again never duplicates
        // rows; each new row gets its list index as ID.
        foreach (TradeFieldGUI f in Instantiated)
        {
            Destroy(f.gameObject);
        }
        Instantiated = new List<TradeFieldGUI>();


        for (int i = 0; i < ConnectedTradeManager.BuyOrders.Count; i++)
        {
            TradeFieldGUI newObj = Instantiate(TradeFieldPrefab);
            // Passing false keeps the prefab's local layout under RootBuy instead of preserving
            // its world position.
            newObj.transform.SetParent(RootBuy, false);

            newObj.ConnectedTradeManager = ConnectedTradeManager;
            newObj.ID = i;
            Instantiated.Add(newObj);
        }
    }

    public void Close()
    {
        ConnectedTradeManager = null;
        gameObject.SetActive(false);
    }
}
