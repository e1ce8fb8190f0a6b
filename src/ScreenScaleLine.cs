/*
 * After each frame's updates, sets the line's width to the main camera's orthographic size times
 * ScaleFactor, so its thickness scales with camera zoom.
 */
using UnityEngine;

public class ScreenScaleLine : MonoBehaviour {


    public float ScaleFactor;


    private LineRenderer LineRendererComponent;


	void Start () 
    {
        LineRendererComponent = GetComponent<LineRenderer>();
	}
	
	void LateUpdate () 
    {
        float NewValue = Camera.main.orthographicSize * ScaleFactor;
        LineRendererComponent.SetWidth(NewValue, NewValue);
	}
}
