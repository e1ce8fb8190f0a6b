/*
 * Runs only on a host. OnEnable starts a Steam game server on the game port, with the query port
 * one above it, then fills in its listing and advertises it. Update pumps its callbacks each
 * frame. OnDisable withdraws the listing, logs off and shuts the server down, and losing the
 * network connection disables the component.
 */
using UnityEngine;
using Steamworks;

// Lists a public multi-player host on Steam's game-server list as "World#players" while enabled.
public class SteamServer : MonoBehaviour
{
	bool Started;

	void OnEnable()
	{
		if (!Network.isServer)
		{
			enabled = false;
			return;
		}
		GameManager Manager = GameManager.Global;
		Started = GameServer.Init(0, (ushort)Manager.GamePort, (ushort)(Manager.GamePort + 1), EServerMode.eServerModeNoAuthentication, Manager.Version.ToString());
		if (!Started)
		{
			Debug.LogWarning("Steam game server could not be started");
			enabled = false;
			return;
		}
		SteamGameServer.SetProduct(SteamUtils.GetAppID().ToString());
		SteamGameServer.SetGameDescription(Manager.GameWorldName);
		SteamGameServer.SetDedicatedServer(false);
		SteamGameServer.SetMaxPlayerCount(Manager.GamePlayerCount);
		SteamGameServer.SetPasswordProtected(!string.IsNullOrEmpty(Manager.GamePassword));
		SteamGameServer.LogOnAnonymous();
		SteamGameServer.SetServerName(Manager.GameWorldName + "#" + (Network.connections.Length + 1));
		SteamGameServer.SetAdvertiseServerActive(true);
	}

	void Update()
	{
		GameServer.RunCallbacks();
	}

	void OnDisable()
	{
		// Started keeps a failed or never-run Init from reaching LogOff and Shutdown.
		if (!Started)
		{
			return;
		}
		Started = false;
		SteamGameServer.SetAdvertiseServerActive(false);
		SteamGameServer.LogOff();
		GameServer.Shutdown();
	}

	void OnDisconnectedFromServer(NetworkDisconnection Info)
	{
		enabled = false;
	}
}
