/*
 * A singleton that changes a whole object's faction on every peer. SetFaction sends the ID of the
 * first ObjectID under the root to all peers, the caller included. Each peer looks that ID up,
 * applies the faction from its transform down, and ignores IDs it does not know.
 */
using UnityEngine;

public class Cheats : MonoBehaviour
{
	public static Cheats Global;

	void Awake()
	{
		Global = this;
	}

	// Sets the faction of the whole object on every peer.
	public void SetFaction(GameObject Root, int NewFaction)
	{
		GetComponent<NetworkView>().RPC("SetFactionRPC", RPCMode.All, Root.GetComponentInChildren<ObjectID>().ID, NewFaction);
	}

	[RPC]
	void SetFactionRPC(int ObjectIDInRoot, int NewFaction)
	{
		ObjectID Found = NetworkUtility.FindObjectWithID(ObjectIDInRoot);
		if (Found != null)
		{
			GameUtility.SetFaction(Found.transform, NewFaction);
		}
	}
}
