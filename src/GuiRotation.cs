/*
 * Rotates its transform each frame by RotationVector degrees per second about local axes.
 */
using UnityEngine;

public class GuiRotation : MonoBehaviour
{
	public Vector3 RotationVector;

	void Update ()
	{
		transform.Rotate(RotationVector*Time.deltaTime);
	}
}
