/*
 * Queries Steam for this app's internet servers and passes the details of each responding server
 * to ServerListGUI. Only one request handle is kept: a new query releases the previous one, and so
 * does destroying the object. Servers that do not answer are not added.
 */
using UnityEngine;
using Steamworks;

// Asks Steam for this game's internet servers and adds each one that answers to the server list.
public class SteamMatchmakingServersCore : MonoBehaviour
{
	public static SteamMatchmakingServersCore Global;

	ISteamMatchmakingServerListResponse Response;
	HServerListRequest Request = HServerListRequest.Invalid;

	void Awake()
	{
		Global = this;
		// The response object is created once and reused by every request.
		Response = new ISteamMatchmakingServerListResponse(OnServerResponded, OnServerFailedToRespond, OnRefreshComplete);
	}

	public void RequestInternetServerList()
	{
		ReleaseRequest();
		// The query is sent with no filters.
		Request = SteamMatchmakingServers.RequestInternetServerList(SteamUtils.GetAppID(), new MatchMakingKeyValuePair_t[0], 0, Response);
	}

	void OnServerResponded(HServerListRequest Req, int Server)
	{
		ServerListGUI.Global.AddServerInList(SteamMatchmakingServers.GetServerDetails(Req, Server));
	}

	void OnServerFailedToRespond(HServerListRequest Req, int Server)
	{
	}

	void OnRefreshComplete(HServerListRequest Req, EMatchMakingServerResponse Result)
	{
		Debug.Log("Server list refresh completed: " + Result);
	}

	void ReleaseRequest()
	{
		// Invalid marks that no request is held, so releasing again does nothing.
		if (Request != HServerListRequest.Invalid)
		{
			SteamMatchmakingServers.ReleaseRequest(Request);
			Request = HServerListRequest.Invalid;
		}
	}

	void OnDestroy()
	{
		ReleaseRequest();
	}
}
