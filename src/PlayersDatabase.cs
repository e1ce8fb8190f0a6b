/*
 * Keeps player records that outlast a session, keyed by SteamID. Each new SteamID gets a faction
 * ID and starting credits and reputation. Credit and reputation changes are sent as RPCs but are
 * applied only on the server, which then pushes the new totals to the GUI. Save and Load pack the
 * record list into a one-element object array.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayersDatabase : MonoBehaviour
{
  public static PlayersDatabase Global;
  public List<PlayerData> Players;
  
  void Awake()
  {
    Global = this;
  }
  
  /// <summary>
  /// Returns the stored faction for a known SteamID. A new SteamID gets a new record with the
  /// lowest free faction ID, 500 credits and 20 reputation.
  /// </summary>
  public int GetFaction(string UserName, string SteamID)
  {
    foreach(PlayerData Client in Players)
    {
      if(Client.SteamID == SteamID)
      {
        Debug.Log("SteamID: " + SteamID + " is already exist in the Database. Retrieved faction ID: " + Client.FactionID);
        
        return Client.FactionID;
      }
    }
    
    int AllocatedFaction = AllocateFactionID();
    
    PlayerData NewData = new PlayerData();
    NewData.Name = UserName;
    NewData.SteamID = SteamID;
    NewData.FactionID = AllocatedFaction;
    
    Players.Add(NewData);
    
    // Called directly instead of through an RPC, so it runs only on this peer with default message
    // info.
    SetCredits(AllocatedFaction, 500);
    ModifyReputationForFaction(AllocatedFaction, 20);
    
    Debug.Log("SteamID " + SteamID + " connected first time, added in the Databse. Allocated faction ID: " + AllocatedFaction);
    
    return AllocatedFaction;
  }
  
  public PlayerData FindPlayerByFaction(int ID)
  {
    foreach(PlayerData Client in Players)
    {
      if(Client.FactionID == ID)
      {
        return Client;
      }
    }
    
    Debug.LogWarning("There is no PlayerData with faction: " + ID);
    
    return null;
  }
  
  /// <summary>
  /// Returns the lowest faction ID from 1000 to 3999 that no record uses, or 0 when all are taken.
  /// </summary>
  int AllocateFactionID()
  {
    for(int i = 1000; i < 4000; i++)
    {
      bool isAlreadyExist = false;
      
      foreach(PlayerData Client in Players)
      {
        if(Client.FactionID == i)
        {
          isAlreadyExist = true;
        }
      }
      
      if(!isAlreadyExist)
      {
        return i;
      }      
    }
    
    Debug.LogWarning("No faction ID allocated");
    
    return 0;
  }
  
  public void ModifyCreditsForFaction(int FactionID, float ModifyValue)
  {
    if(!Network.isServer)
    {
      DebugCore.DebugLogErrorOnlyForServer();
      return;
    }
    
    GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All, FactionID, ModifyValue);
  }
  
  /// <summary>
  /// Always targets this peer's own faction. The server decides in SetCredits whether to accept the
  /// change.
  /// </summary>
  public void RequestToModifyCredits(float ModifyValue)
  {
    GetComponent<NetworkView>().RPC("SetCredits", RPCMode.All, GameManager.Global.MyFactionID, ModifyValue);
  }
  
  [RPC]
  public void SetCredits(int FactionID, float ModifyValue, NetworkMessageInfo Info = default(NetworkMessageInfo))
  {
    if(!Network.isServer)
    {
      DebugCore.DebugLogErrorOnlyForServer();
      return;
    }
    
    // A connected client may change only the credits of its own faction
    int SenderIndex = NetworkPlayerList.Global.Players.IndexOf(Info.sender);
    if(System.Array.IndexOf(Network.connections, Info.sender) != -1 && (SenderIndex == -1 || NetworkPlayerList.Global.PlayerFactionID[SenderIndex] != FactionID))
    {
      return;
    }
    
    PlayerData Client = FindPlayerByFaction(FactionID);
    
    Client.Money += ModifyValue;
    
    Debug.Log("Modify credits of Faction: " + FactionID + " Value: " + ModifyValue + " New value: " + Client.Money);
    
    GameGUI.Global.SetCreditsLocallyRPC(FactionID, Client.Money);
  }
  
  public void ModifyReputationForFaction(int FactionID, float ModifyValue)
  {
    GetComponent<NetworkView>().RPC("ModifyReputationForFactionRPC", RPCMode.All, FactionID, ModifyValue);
  }
  
  [RPC]
  public void ModifyReputationForFactionRPC(int FactionID, float ModifyValue)
  {
    if(Network.isServer)
    {
      PlayerData Client = FindPlayerByFaction(FactionID);
      
      float PrevRepute = Client.ReputationWithAllyFaction;
      
      Client.ReputationWithAllyFaction += ModifyValue;
      
      float NewRepute = Client.ReputationWithAllyFaction;
      
      GameGUI.Global.SetReputationLocallyRPC(FactionID, Client.ReputationWithAllyFaction);
      
      foreach(ModuleCore Module in SpawnWindow.Global.Objects)
      {
        if(PrevRepute < Module.LevelThreshold && NewRepute > Module.LevelThreshold)
        {
          NotificationManager.Global.MakeNotificationCallRPC("New module available on a shipyard", Module.name, 60, FactionID);
        }
      }
    }
  }
  
  /// <summary>
  /// Data[0] holds the record list. Load reads the list back from the same slot.
  /// </summary>
  public object[] Save()
  {
    object[] Data = new object[1];
    Data[0] = Players;
    
    Debug.Log("Players database saved");
    
    return Data;
  }
  
  public void Load(object[] Data)
  {
    Debug.Log("Players database loaded");
    
    Players = (List<PlayerData>)Data[0];
    
    Debug.Log("Players count: " + Players.Count);
  }
}

/// <summary>
/// A stored player record. Its NetworkPlayer is left out of serialization, so it does not survive a
/// save.
/// </summary>
[System.Serializable]
public class PlayerData
{
  public string Name;
  public string SteamID;
  public int FactionID;
  public float Money;
  public float ReputationWithAllyFaction;
  public double LastLogin;
  public bool isOnline;
  public int ping;
  
  [System.NonSerialized]
  public NetworkPlayer networkPlayer;
}
