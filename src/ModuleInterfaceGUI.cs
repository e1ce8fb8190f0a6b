/*
 * Builds one field in the UI for each value of the connected ModuleInterface.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleInterfaceGUI : MonoBehaviour 
{
  public ModuleInterface ConnectedTo;
  
  public ModuleInterfaceField FieldPrefab;
  public Transform FieldHolder;
  
  public List<ModuleInterfaceField> Instantiated;
  
  /// <summary>
  /// Always destroys the old fields first. When no interface is connected, or its module is not
  /// built, it stops there and leaves the panel empty. The number of fields is fixed here, so the
  /// panel must be rebuilt if the list of values changes length.
  /// </summary>
  public void Regenerate()
  {
    foreach(ModuleInterfaceField ExistField in Instantiated)
    {
      Destroy(ExistField.gameObject);
    }
    
    Instantiated.Clear();
    
    if(ConnectedTo == null)
    {
      return;
    }
    
    if(!ConnectedTo.moduleCore.Built)
    {
      return;
    }
    
    for(int i = 0; i < ConnectedTo.Values.Count; i++)
    {
      ModuleInterfaceField NewField = Instantiate(FieldPrefab);
      
      // Passing false keeps the prefab's local layout under the holder.
      NewField.transform.SetParent(FieldHolder, false);
      
      NewField.ConnectedModuleInterface = ConnectedTo;
      NewField.ConnectedID = i;
      
      Instantiated.Add(NewField);
    }
  } 
}
