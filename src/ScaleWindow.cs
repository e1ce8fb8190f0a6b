/*
 * Lets a UI element be dragged with the mouse, storing the element-to-pointer offset on pointer
 * down so the element keeps that offset instead of jumping to the cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleWindow : MonoBehaviour
{
    public Vector3 DeltaPos;

    public void OnPointerDown()
    {
        DeltaPos = transform.position - Input.mousePosition;
    }

    public void OnDrag()
    {
        transform.position = Input.mousePosition + DeltaPos;
    }
}
