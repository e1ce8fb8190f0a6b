/*
 * Keeps a fixed table of four factions, each with a name, a colour and a row of relation values,
 * and answers lookups by faction ID. Awake fills the table and sets Global. It reads colours from
 * GameGUI.Global, so that instance must already exist when this Awake runs.
 */
using UnityEngine;

public class FactionManager : MonoBehaviour {

	public static FactionManager Global;

	[System.Serializable]
	public class FactionData{
		public string Name;
		public float[] Relations;
		public Color color;
	}
	public FactionData[] Factions;

	void Awake(){
		Global = this;

		Factions = new FactionData[4];
		for(int i=0;i<Factions.Length;i++){
			Factions[i] = new FactionData();
		}

		Factions[0].Name = "Unknown";
		Factions[0].color = Color.grey;
		
		Factions[1].Name 	= "Players";
		Factions[1].color = GameGUI.Global.ColorBlue;

		Factions[2].Name = "Ally";
		Factions[2].color = GameGUI.Global.ColorGreen;

		Factions[3].Name = "Enemy";
		Factions[3].color = GameGUI.Global.ColorRed;

		Factions[0].Relations = new float[4] {0 ,  0, 	  0	   ,  0	};
		Factions[1].Relations = new float[4] {0 ,  100,  100  , -100  };
		Factions[2].Relations = new float[4] {0 ,  100,  100  , -100  };
		Factions[3].Relations = new float[4] {0 , -100, -100  , 5		};
	}
	
	/// <summary>
	/// Looks up Factions[A].Relations[B], with IDs of 1000 or more counted as faction 1. For
	/// example, GetRelationBetween(1003, 3) returns -100. IDs past the table log a warning and
	/// return 0.
	/// </summary>
	public float GetRelationBetween(int FactionA, int FactionB){
		if(FactionA >= 1000)
			FactionA = 1;
		if(FactionB >= 1000)
			FactionB = 1;

		if(FactionA >= Factions.Length){
			Debug.LogWarning("There is no faction A with ID: " + FactionA );
			return 0;
		}
		if(FactionB >= Factions.Length){
			Debug.LogWarning("There is no faction B with ID: " + FactionB );
			return 0;
		}
		return Factions[FactionA].Relations[FactionB];
	}
	public string GetName(int ID){
		if(ID >= 1000){
			// Unlike relations, IDs of 1000 or more get their name from the player list, not from
			// faction 1.
			return NetworkPlayerList.Global.GetNameByFaction(ID);
		}
		if(ID >= Factions.Length)
			return "Unknown";
		return Factions[ID].Name;
	}

	public Color GetColor(int ID){
		if(ID >= Factions.Length || ID < 0)
			return Factions[0].color;
		return Factions[ID].color;
	}
}
