/*
 * Holds a Steam friend's nickname and CSteamID on a GameObject, with no behaviour of its own.
 */
using UnityEngine;
using Steamworks;

public class FriendInfo : MonoBehaviour
{
	public string NickName;
	public CSteamID FriendId;
}
