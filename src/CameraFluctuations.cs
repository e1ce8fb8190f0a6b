/*
 * Declares a component with no fields or behaviour; its constructor is empty.
 */
using UnityEngine;

public class CameraFluctuations : MonoBehaviour {

	public CameraFluctuations()
	{
		
	}
}
