/*
 * Hands out increasing integer IDs from a counter and keeps a list indexed by ID, which
 * RemapAllObjectID fills with the scene's ObjectID components. Save and Load carry the counter and
 * the AllocatedId list as a two-slot array.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdAllocator : MonoBehaviour {

	public static IdAllocator Global;
	public List<int> AllocatedId; 
	
	public List<ObjectID> AllObjectID;

	[Header("Debug")]
	public bool DebugSearch;
	public int DebugShowObjectID;
	public ObjectID DebugDetectedObjectID;
	
	public int LastAllocatedID;

	void Awake () {
		Global = this;

		AllObjectID = new List<ObjectID>();
		// Pre-fills 50000 null slots so IDs can be used directly as indices.
		for(int i=0; i<50000; i++){
			AllObjectID.Add(null);
		}
	}
	public void RemapAllObjectID(){
		AllObjectID = new List<ObjectID>();
		for(int i=0; i<250000; i++){
			AllObjectID.Add(null);
		}
		ObjectID[] AllIds = FindObjectsOfType<ObjectID>();
		foreach(ObjectID Current in AllIds){
			if(Current.ID > 0)
			{
				// IDs of 250000 or more are out of range for this list and throw; IDs of 0 or less
				// are skipped.
				AllObjectID[Current.ID] = Current;
			}
		}
	}

	public int Allocate()
	{
		// IDs are never reused: with LastAllocatedID at 41, the next call returns 42.
		LastAllocatedID += 1;
		return LastAllocatedID;
	}

	public int[] AllocateMultipleId(int Amount)
	{
		int[] ret = new int[Amount];
		for(int i=0; i<Amount; i++)
		{
			ret[i] = Allocate();
		}
		return ret;
	}
	void OnDrawGizmos(){
		// Editor search triggered by ticking DebugSearch, which is reset so the search runs once.
		if(DebugSearch){
			DebugSearch = false;
			ObjectID[] AllIds = FindObjectsOfType<ObjectID>();
			foreach(ObjectID Current in AllIds){
				if(Current.ID == DebugShowObjectID){
					DebugDetectedObjectID = Current;
					Debug.Log("ObjectID found");
					return;
				}
			}
			Debug.Log("ObjectID is not found");
		}
	}

	public object[] Save()
	{
		object[] objects = new object[2];
		objects[0] = AllocatedId;
		objects[1] = LastAllocatedID;
		Debug.Log("IdAllocator database saved");
		return objects;
	}

	public void Load(object[] Data)
	{
		AllocatedId = (List<int>)Data[0];
		// A one-slot array leaves the counter as it was.
		if(Data.Length > 1)
			LastAllocatedID = (int)Data[1];
		Debug.Log("IdAllocator database loaded. ID count: " + AllocatedId.Count);
	}
}
