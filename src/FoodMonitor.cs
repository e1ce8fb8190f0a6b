/*
 * Shows a ResourceManager's total food to one decimal and its food time in whole minutes. Nothing
 * updates while ConnectedTo is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FoodMonitor : MonoBehaviour 
{
    public ResourceManager ConnectedTo;
    public Text TotalFood;
    public Text FoodTime;

	// Update is called once per frame
	void Update () 
    {
        if (ConnectedTo != null)
        {
            TotalFood.text = Math.Round(ConnectedTo.TotalFood,1).ToString();
            FoodTime.text =  Mathf.Round(ConnectedTo.FoodTime).ToString() + " min";
        }
   }
}
