/*
 * Keeps a storage topped up and removes itself when it is no longer tied to a command module.
 */
using UnityEngine;

public class NPSInfFuel : MonoBehaviour 
{
  public Storage storage;
  public CommandModule ConectedCommandModule;
  
  void Awake()
  {
    storage = GetComponent<Storage>();
  }
  
  /// <summary>
  /// The component destroys itself when no command module is linked, or when
  /// Storage.isBelongToOneSystem says the two transforms are no longer in one system.
  /// </summary>
  public void UpdateParts()
  {
    if(ConectedCommandModule == null)
    {
      Destroy(this);
      return;
    }
    
    if(!Storage.isBelongToOneSystem(transform, ConectedCommandModule.transform))
    {
      Destroy(this);
      return;
    }
  }
  
  void Update()
  {
    // Once content drops below a quarter of capacity, half the capacity is added. For example,
    // with a capacity of 100, content of 24 becomes 74.
    if(storage.ContentVolume < storage.MaxVolume / 4f)
    {
      storage.Modify(storage.MaxVolume / 2f, true);
    }
  }
  
}
