/*
 * Keeps parallel lists in which PartIDs[i] and PartCounts[i] describe one stored part, and entries
 * are dropped when their count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

// Item storage: a count per PartsList ID, one entry per stored part
public class PartsStorage : MonoBehaviour
{
	public List<int> PartIDs = new List<int>();
	public List<int> PartCounts = new List<int>();
	public PartsStorageCP ConnectedCP;

	public void Add (int PartID, int Count, bool Apply)
	{
		// Apply false does nothing, because there is no capacity limit to check.
		if (!Apply || Count <= 0) return;
		int i = PartIDs.IndexOf(PartID);
		if (i == -1)
		{
			PartIDs.Add(PartID);
			PartCounts.Add(Count);
		}
		else PartCounts[i] += Count;
	}

	// Returns how many can be (Apply false) or were taken
	public int Remove (int PartID, int Count, bool Apply)
	{
		int i = PartIDs.IndexOf(PartID);
		if (i == -1 || Count <= 0) return 0;
		// Takes at most what is stored: with 5 stored, asking for 8 takes 5 and removes the entry.
		int Taken = Mathf.Min(Count, PartCounts[i]);
		if (Apply)
		{
			PartCounts[i] -= Taken;
			if (PartCounts[i] == 0)
			{
				PartIDs.RemoveAt(i);
				PartCounts.RemoveAt(i);
			}
		}
		return Taken;
	}

	public void TransferTo (PartsStorage To, int PartID, int Count)
	{
		// Only the amount actually removed is added; if nothing was removed, Add returns early.
		To.Add(PartID, Remove(PartID, Count, true), true);
	}

	public object Save ()
	{
		// Load expects this same pair order, IDs first and then counts.
		return new object[] { PartIDs.ToArray(), PartCounts.ToArray() };
	}

	public void Load (object[] Data)
	{
		PartIDs = new List<int>((int[])Data[0]);
		PartCounts = new List<int>((int[])Data[1]);
	}
}
