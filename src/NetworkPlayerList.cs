/*
 * Keeps the connected players as four parallel lists, where one index refers to the same player in
 * every list. The server refreshes pings once a second and sends them to the other peers by index.
 * After any add or remove, the server sends the whole list again by clearing the other peers'
 * lists and adding each entry back in server order. This keeps the indexes the same on every peer.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkPlayerList : MonoBehaviour 
{
  public static NetworkPlayerList Global;
  
  public List<int> PlayerPing = new List<int>();
  public List<NetworkPlayer> Players = new List<NetworkPlayer>();
  public List<string> PlayerNames = new List<string>();
  public List<int> PlayerFactionID = new List<int>();
  
  void Awake()
  {
    Global = this;
  }
  
  /// <summary>
  /// Counts down to the next ping refresh on the server.
  /// </summary>
  float PingUpdateTimer = 0;
  
  void Update()
  {
    if(Network.isServer)
    {
      PingUpdateTimer -= Time.deltaTime;

      if(PingUpdateTimer <= 0)
      {
        // The ping refresh is set to run once every second.
        PingUpdateTimer = 1;
        
        for(int i = 0; i < Players.Count; i++)
        {
          PlayerPing[i] = Network.GetAveragePing(Players[i]);
        }
        
        SendPing();
      }
    }
  }

  /// <summary>
  /// Appends to all four lists together. On clients it is also the RPC that rebuilds their copy,
  /// and only the server sends the full list out again.
  /// </summary>
  [RPC]
  public void AddPlayer(NetworkPlayer AddedPlayer, string UserName, int FactionID)
  {
    Players.Add(AddedPlayer);
    PlayerPing.Add(0);
    PlayerNames.Add(UserName);
    PlayerFactionID.Add(FactionID);
    
    if(Network.isServer)
    {
      SendListToAllPlayers();
    }
  }
  
  /// <summary>
  /// Announces the player's departure in chat with no sender name, then removes the same index from
  /// every list.
  /// </summary>
  public void RemovePlayer(NetworkPlayer RemovedPlayer)
  {
    int IdRemovedPlayer = Players.IndexOf(RemovedPlayer); 
    
    string UserName =  PlayerNames[IdRemovedPlayer];
    
    Chat.Global.WriteMessage(UserName + " has been disconnected", true);
    
    Players.RemoveAt(IdRemovedPlayer);
    PlayerPing.RemoveAt(IdRemovedPlayer);
    PlayerNames.RemoveAt(IdRemovedPlayer);
    PlayerFactionID.RemoveAt(IdRemovedPlayer);
    
    if(Network.isServer)
    {
      SendListToAllPlayers();
    }
  }
  
  /// <summary>
  /// Sends one RPC per player, giving that player's index and ping. Indexes match only because
  /// clients keep the server's order.
  /// </summary>
  void SendPing()
  {
    for(int i = 0; i < Players.Count; i++)
    {
      GetComponent<NetworkView>().RPC("SendPingRPC", RPCMode.Others, i, PlayerPing[i]);
    }
  }
  
  [RPC]
  public void SendPingRPC(int ID, int ping)
  {
    PlayerPing[ID] = ping;
  }
  
  /// <summary>
  /// Other peers first clear their lists, then get AddPlayer calls in order, so they end with the
  /// same order as the server.
  /// </summary>
  void SendListToAllPlayers()
  {
    GetComponent<NetworkView>().RPC("ClearPlayersList", RPCMode.Others);
    
    for(int i = 0; i < Players.Count; i++)
    {
      GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.Others, Players[i], PlayerNames[i], PlayerFactionID[i]);
    }
  }
  
  [RPC]
  public void ClearPlayersList()
  {
    PlayerPing = new List<int>();
    Players = new List<NetworkPlayer>();
    PlayerNames = new List<string>();
    PlayerFactionID = new List<int>();
  }
  
  /// <summary>
  /// Returns the name of the first player with this faction, or "Unknown" if none has it.
  /// </summary>
  public string GetNameByFaction(int ID)
  {
    int FoundPlayer = PlayerFactionID.IndexOf(ID);
    
    if(FoundPlayer != -1)
    {
      return PlayerNames[FoundPlayer];
    }
    
    return "Unknown";
  }
  
  public NetworkPlayer GetNetworkPlayerByFaction(int ID)
  {
    int FoundPlayer = PlayerFactionID.IndexOf(ID);
     
    return Players[FoundPlayer];
  }
}
