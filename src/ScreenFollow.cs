/*
 * Moves this object each frame to Target's world position converted to screen space.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFollow : MonoBehaviour
{
    public Transform Target;
    private void Update()
    {
        if (Target != null)
        {
            transform.position = GameUtility.WorldToScreenPoint(Target.position);
        }
    }
}
