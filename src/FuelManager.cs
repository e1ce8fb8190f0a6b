/*
 * Tracks fuel across the ship's storages whose ContentID is 14. UpdateParts collects them and sums
 * MaxVolume, Update re-sums ContentVolume every frame, and Modify forwards changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FuelManager : MonoBehaviour 
{
	public float CurrentFuel;
	public float MaxFuel;

	public List <Storage> FuelStorages;

	void Start () 
	{
		UpdateParts();
		CurrentFuel = MaxFuel;
	}
	
	void Update () 
	{
		UpdateCurrentVolume();
	}

	public void UpdateParts ()
	{
		FuelStorages = new List<Storage>();

		Storage[] sts = transform.root.GetComponentsInChildren <Storage>();
		foreach (Storage st in sts) 
		{
			if (st.ContentID == 14)
				FuelStorages.Add (st);
		}

		MaxFuel = 0;
		foreach (Storage fuelStorage in FuelStorages) 
		{
			MaxFuel += fuelStorage.MaxVolume;
		}
	}

	void UpdateCurrentVolume () 
	{
		CurrentFuel = 0;
		foreach (Storage fuelStorage in FuelStorages) 
		{
			CurrentFuel += fuelStorage.ContentVolume;
		}
	}

	public bool Modify (float Value) 
	{
		if (FuelStorages.Count > 0) 
		{
			for (int i = 0; i < FuelStorages.Count; i++) 
			{
				// Tries storages in list order and stops at the first whose Modify returns true;
				// returns false if none does or none exist.
				if (FuelStorages[i].Modify (Value, true))
					return true;
			}
			return false;
		}
		else 
			return false;
	}
}
