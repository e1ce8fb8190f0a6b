/*
 * Gives networked objects shared integer IDs so that all peers can refer to the same object. IDs
 * are taken from IdAllocator for every ObjectID in a prefab or object, and assigned in the order
 * of the hierarchy. The server spawns ships through an RPC that carries the prefab index, the
 * position and the IDs as bytes. Lookups go through IdAllocator's AllObjectID list, which is
 * indexed by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkUtility : MonoBehaviour 
{
  // ==============================
  // =              Data          =
  // ==============================
  public List<GameObject> RegisteredPrefabs;
  public static NetworkUtility Global;
  // ==============================
  // =               Start        =
  // ==============================
  void Awake()
  {
    Global = this;
  }
  // ==============================
  // =              Methods       =
  // ==============================

  //Preparing
  public static void AssignIdArray(int[] IdArray, GameObject ToObject)
  {
    ObjectID[] AllIds = ToObject.GetComponentsInChildren<ObjectID>();
    
    for(int i = 0; i < AllIds.Length; i++)
    {
      AllIds[i].ID = IdArray[i];
    }
  }
  
  /// <summary>
  /// Counts the ObjectIDs by making a temporary clone far from the play area and destroying it
  /// again.
  /// </summary>
  public static int GetIdCount(GameObject ForPrefab)
  {
    GameObject Clone = Instantiate(ForPrefab, new Vector3(10000, 10000, 10000), Quaternion.identity);
    
    ObjectID[] AllIds = Clone.GetComponentsInChildren<ObjectID>();
    
    Destroy(Clone);
    
    return AllIds.Length;
  }
  
  public static int[] AllocateIdForPrefab(GameObject ForPrefab)
  {
    int Quantity = GetIdCount(ForPrefab); 
    
    int[] IdArray = IdAllocator.Global.AllocateMultipleId(Quantity);
    
    return IdArray;
  }
  
  public static int[] AllocateIdForObject(GameObject ForObject)
  {
    int Quantity = ForObject.GetComponentsInChildren<ObjectID>().Length; 
    
    int[] IdArray = IdAllocator.Global.AllocateMultipleId(Quantity);
    
    return IdArray;
  }  
  //Data
  public static ObjectID FindObjectWithID(int ID)
  {
    if(IdAllocator.Global.AllObjectID.Count > ID)
      if(IdAllocator.Global.AllObjectID[ID] != null)
      {
        if(IdAllocator.Global.AllObjectID[ID].ID == ID)
        {
          return IdAllocator.Global.AllObjectID[ID];
        }
      }
    
    IdAllocator.Global.RemapAllObjectID();
    
    if(IdAllocator.Global.AllObjectID.Count > ID)
      if(IdAllocator.Global.AllObjectID[ID] != null)
      {
        return IdAllocator.Global.AllObjectID[ID];
      }
    
    Debug.LogError("Can't find ObjectID even after remap: " + ID);
    
    return null;
  }
  
  /// <summary>
  /// A linear search through the children of the given objects, which returns the first match or
  /// logs a warning and returns null.
  /// </summary>
  public static ObjectID FindObjectWithIDAmongObjects(int ID, GameObject[] AmongObjects)
  {
    foreach(GameObject CurrentObject in AmongObjects)
    {
      ObjectID[] AllIDs = CurrentObject.GetComponentsInChildren<ObjectID>();
      
      foreach(ObjectID Current in AllIDs)
      {
        if(Current.ID == ID)
        {
          return Current;
        }
      }
    }
    
    Debug.LogWarning("There is no Object with ID: " + ID);
    
    return null;
  }
  //Work
  public GameObject InstantiateShip(int PrefabID, Vector3 Position)
  {
    if(!Network.isServer)
    {
      Debug.LogWarning("Server only");
      return null;
    }
    
    int[] IdArray = AllocateIdForPrefab(RegisteredPrefabs[PrefabID]);
    
    // The ID array travels as bytes in the RPC and is turned back into ints on arrival.
    byte[] ByteIdArray = ByteConvertor.IntArrayToBytes(IdArray);
    GetComponent<NetworkView>().RPC("InstantiateShipForClients", RPCMode.All, PrefabID, Position, ByteIdArray);
    
    GameManager.Global.ReallocateSpecificObject(IdArray[0]);
      
    return FindObjectWithID(IdArray[0]).gameObject;
  }
  
  [RPC]
  void InstantiateShipForClients(int PrefabID, Vector3 Position, byte[] ByteIdArray)
  {
    GameObject Clone = Instantiate(RegisteredPrefabs[PrefabID], Position, Quaternion.identity);
    
    int[] IdArray = ByteConvertor.BytesToIntArray(ByteIdArray);
    
    AssignIdArray(IdArray, Clone);
  }
}
