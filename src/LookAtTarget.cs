using UnityEngine;

/// <summary>
/// Turns the object each frame so it faces the main camera, with its up direction matching the
/// camera's.
/// </summary>
public class LookAtTarget : MonoBehaviour 
{
  public Transform Target;
  Transform MainCamera;
  void Start () 
  {
   // Replaces whatever Target was set in the inspector with the main camera.
   Target = Camera.main.transform; 
    
    MainCamera = Camera.main.transform;
  }
  
  void Update () 
  {
    // Looking at a point behind the camera's forward makes the object's forward point opposite to
    // the camera's view.
    transform.LookAt(transform.position - Target.forward, MainCamera.up);
  }
}
