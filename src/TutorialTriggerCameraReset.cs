using UnityEngine;

// Done is set by CameraController when the camera pan is reset.
public class TutorialTriggerCameraReset : TutorialTrigger
{
}
