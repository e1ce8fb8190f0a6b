/*
 * Component with empty Start and Update methods and no fields.
 */
using UnityEngine;

public class Location : MonoBehaviour 
{
  
  void Start () 
  {
  
  }
  
  void Update () 
  {
    
  }

}
