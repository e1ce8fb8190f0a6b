/*
 * Holds a module's list of named output values, which the interface fields read to show on screen.
 * The module reference is found in a parent object when it is not set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleInterface : MonoBehaviour 
{
  [System.Serializable]
  public class Value
  {
    public string Name;
    public string OutputValue;
    public bool Editable;
  }
  
  public ModuleCore moduleCore;
  
  public List<Value> Values;
  
  void Awake()
  {
    if(moduleCore == null)
    {
      moduleCore = GetComponentInParent<ModuleCore>();
    }
  }
  
  /// <summary>
  /// Replaces the list with Size empty entries, which callers can then fill in by index.
  /// </summary>
  public void InitializeArray(int Size)
  {
    Values = new List<Value>();
    
    for(int i = 0; i < Size; i++)
    {
      Values.Add(new Value());
    }
  }
  
  /// <summary>
  /// Appends to the current list. Awake does not create the list, so it must exist first.
  /// </summary>
  public void AddValue(string Name, string OutputValue, bool Editable = false)
  {
    Value NewValue = new Value();
    NewValue.Name = Name;
    NewValue.OutputValue = OutputValue;
    NewValue.Editable = Editable;
    
    Values.Add(NewValue);
  }
}
