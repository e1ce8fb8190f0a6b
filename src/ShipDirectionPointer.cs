using UnityEngine;


public class ShipDirectionPointer : MonoBehaviour
{
    public GameObject Pointer;
    public Transform Target;
    public float CamSizeThreshold;



    /// <summary>
    /// Parked off-screen every frame. It is placed on the active ship only when zoomed out to
    /// CamSizeThreshold or more and the camera is not rotating with its target.
    /// </summary>
    void Update()
    {
        // Initially move this arrow outside of the screen
        this.transform.position = new Vector3(9999, 9999, 9999);

        // Place this pointer arrow to the desired ship if this arrow is too close
        if (Camera.main.orthographicSize >= CamSizeThreshold)
        {
            if (ShipSwitcher.Global.ActiveComModule != null &&
                !CameraController.Global.RotateAsTarget)
            {
                this.transform.position =
                    ShipSwitcher.Global.ActiveComModule.transform.position;

                this.transform.rotation =
                    ShipSwitcher.Global.ActiveComModule.transform.rotation;
            }
        }
    }
}
