/*
 * Spins the object around its Y axis at one degree per second.
 */
using UnityEngine;

public class PlaneRotation : MonoBehaviour 
{
	void Update () 
	{
		transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime);
	}
}
