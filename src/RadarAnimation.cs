/*
 * Spins a part continuously at a set rate.
 */
using UnityEngine;

public class RadarAnimation : MonoBehaviour
{
    [Header("Animation")]
    public Transform TurnablePart;
    public Vector3 RotationVector;
    
    private void Update ()
    {
        if (TurnablePart != null)
        {
            // RotationVector is in degrees per second on each axis, so (0, 90, 0) gives a quarter
            // turn per second.
            TurnablePart.Rotate(RotationVector * Time.deltaTime);
        }
    }
}
