/*
 * Once its module is built, each frame sums the food held in the parent's storages and estimates
 * how long it lasts for the crew on board.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager : MonoBehaviour 
{
	public float TotalFood;
	public float FoodConsumption;
	public float FoodTime;
	
	private ModuleCore moduleCore; 
	
	void Awake ()
	{
		moduleCore = GetComponent<ModuleCore>();
	}//Awake
	// Update is called once per frame
	void Update () 
	{
		if(moduleCore.Built == false)
			return;
		TotalFood = 0;
		foreach (Storage obj in moduleCore.PartOf.Storages)
		{
			if(obj.ContentID == 19)
			{
				TotalFood += obj.ContentVolume; 
			}
		}//foreach
		int CrewAmount = moduleCore.PartOf.CrewOnBoard.Length;
		// Each crew member uses 0.1 units, so three crew give 0.3, and 6 units of food yield a
		// FoodTime of 20.
		FoodConsumption = CrewAmount * 0.1f;
		FoodTime = TotalFood / FoodConsumption;
		
	
			
	}//Update
}
