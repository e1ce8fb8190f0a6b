/*
 * Estimates the ship's maximum yaw acceleration in degrees per second squared from how the root
 * rigidbody responds to full yaw input. A measurement starts when the yaw input is exactly 1 or -1
 * and is cancelled if the input leaves those values. After 0.5 seconds it records one frame's
 * change in y angular velocity.
 */
using UnityEngine;

public class MovementAnalyzer : MonoBehaviour{
	public EngineController engineController;


	float PrevRotationFactor = 0f;
	float PrevAngularVelocity = 0f;
	public float MaxAngularAcceleration = 0f;
	public bool TimerLaunched = false;
	public float Timer = 0f;
	
	void Awake() {
		engineController = GetComponent<EngineController>();
	}
	
	void LateUpdate() {
		float RotationFactor = engineController.MovementVector.y;
		
		if (TimerLaunched) {
			Timer += Time.deltaTime;
			
			if (RotationFactor != 1f && RotationFactor != -1f) {
				//Mouse up. Stop measurement
				TimerLaunched = false;
				Timer = 0f;
			}
			if (Timer >= 0.5f) {
				MaxAngularAcceleration = Mathf.Abs(transform.root.GetComponent<Rigidbody>().angularVelocity.y - PrevAngularVelocity) / Time.deltaTime * Mathf.Rad2Deg;
				TimerLaunched = false;
				Timer = 0f;
			}
		}else if (RotationFactor == 1f || RotationFactor == -1f) {
			TimerLaunched = true;
		}
		
		PrevAngularVelocity = transform.root.GetComponent<Rigidbody>().angularVelocity.y;
		
		if (MaxAngularAcceleration == 0f) {
			//We didn't measure acceleration. Use 70 deg/s^2
			MaxAngularAcceleration = 70f;
		}
	}
}
