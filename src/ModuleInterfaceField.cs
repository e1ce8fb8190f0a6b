/*
 * Shows one entry of a ModuleInterface, chosen by ConnectedID, and copies its name and value into
 * two text labels every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleInterfaceField : MonoBehaviour 
{
  public Text Name;
  public Text Value;
  
  public ModuleInterface ConnectedModuleInterface;
  public int ConnectedID;
  
  void Start () 
  {
    // Fills the labels before the first frame instead of leaving them blank until Update runs.
    Update();
  }
  
  void Update () 
  {
    Name.text = ConnectedModuleInterface.Values[ConnectedID].Name;
    Value.text = ConnectedModuleInterface.Values[ConnectedID].OutputValue;
  }
}
