/*
 * Moves a drone along a looping list of waypoint transforms, easing its position toward the
 * current point and copying that point's rotation.
 */
using UnityEngine;

public class DroneMover : MonoBehaviour
{
    public Transform Drone;
    public Transform[] Waypoints;
    public float MoveFactor;
    private int CurrentPoint;

    void Update()
    {
        if (Waypoints.Length > 1 && Drone != null)
        {
            // Lerp closes deltaTime times MoveFactor of the remaining gap; a factor of 2 at 60 fps
            // closes about 3% per frame.
            Drone.position = Vector3.Lerp(Drone.position, Waypoints[CurrentPoint].position, Time.deltaTime * MoveFactor);
            Drone.rotation = Waypoints[CurrentPoint].rotation;
            if (Vector3.Distance(Drone.position, Waypoints[CurrentPoint].position) < 0.5f)
            {
                // Within 0.5 units it moves to the next point, wrapping to 0 after the last.
                CurrentPoint += 1;
                if (CurrentPoint == Waypoints.Length)
                {
                    CurrentPoint = 0;
                }
            }
        }
        else
        {
            Debug.LogError("Points or Drone not setting", this);
        }
    }
}
