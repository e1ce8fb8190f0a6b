/*
 * Spins this object about its Y axis at Speed degrees per second.
 */
using UnityEngine;

public class WaypointRotation : MonoBehaviour {


    private float Angle = 0f;
    public float Speed;


	void Update () 
    {
        Angle += Speed * Time.deltaTime;


        transform.eulerAngles = new Vector3(0f, Angle, 0f);
	}
}
