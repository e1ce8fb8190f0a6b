/*
 * Bobs the object up and down by adding a sine-based offset to its height each frame.
 */
using UnityEngine;

public class SphereHover : MonoBehaviour 
{
	public float Speed = 0.005f;
	public float Offset = 1;

	void Update () 
	{                              
		transform.position = transform.position + new Vector3(0,Mathf.Sin(Time.time + Offset) * Speed,0);
	}
}
