/*
 * Samples the rigidbody's angular velocity once per second. It stores the change since the
 * previous sample in radians and in degrees, and it stores the current velocity in degrees.
 */
using UnityEngine;

public class AngularAccelerometer : MonoBehaviour {

	Vector3 PreviousAngularVelocity;
	public Vector3 AngularAccelerationRad;
	public Vector3 AngularAccelerationDeg;

	public Vector3 CurrentAngularVelocity;

	void Start()
	{
		InvokeRepeating ("Check", 0, 1);
	}


	void Check()
	{
		Debug.Log ("Wa?");
		AngularAccelerationRad = GetComponent<Rigidbody> ().angularVelocity - PreviousAngularVelocity;
		AngularAccelerationDeg = AngularAccelerationRad * Mathf.Rad2Deg;
		PreviousAngularVelocity = GetComponent<Rigidbody> ().angularVelocity;

		CurrentAngularVelocity = GetComponent<Rigidbody> ().angularVelocity * Mathf.Rad2Deg;
	}
}
