/*
 * Computes a yaw factor from -1 to 1 that turns this object toward a point. It uses the same
 * accelerate-then-brake rule as MovementController, but compares absolute angles and adds a
 * fine-control mode near the target. The point is Target's position when Target is set, and
 * otherwise TargetPosition. The result is left in MoveFactor; the engine controller is fetched but
 * not written here.
 */
using UnityEngine;

public class RotatorAI : MonoBehaviour {
	[Header("Inputs")]
	public Rigidbody Target;
	public Vector3 TargetPosition;
	public float MaxAngularVelocity = 2000f; //Limits spin. (Deg/S)
	public float AngularAcceleration = 6.7f; //Acceleration deg/s^2. Used for calculating deceleration and arrive times
	
	[Header("Debug")]
	public Vector3 DirectionToTarget;
	public float AngleToTarget = 0f; ///Degrees
	
	public float AngularVelocity = 0f;
	public float ArrivalTime = 0f;
	public float DecelerationTime = 0f;
	public float StoppingDistance = 0f; 
	float MaxAngularVelocityRad;
	
	[Header("Outputs")]
	public EngineController engineController;
	[Range(-1, 1)]
	public float MoveFactor = 0f;
	
	void Awake() {
		engineController = GetComponent<EngineController>();
	}
	
	void FixedUpdate() {
		//Update target info
		if (Target != null) {
			TargetPosition = Target.transform.position;
		}
		
		//Reset segments
		MoveFactor = 0f;
		// The default of 2000 deg/s is about 34.9 rad/s.
		MaxAngularVelocityRad = MaxAngularVelocity * Mathf.Deg2Rad;
		
		DirectionToTarget = (TargetPosition - transform.position).normalized;
		AngleToTarget = Utility.AngleBetweenVector3(transform.forward, DirectionToTarget);
		AngularVelocity = transform.root.GetComponent<Rigidbody>().angularVelocity.y;
		
		float side = Vector3.Dot(DirectionToTarget, transform.right);
		//Rotate to target
		if (AngularVelocity * Mathf.Sign(side) <= MaxAngularVelocityRad) {
			MoveFactor = Mathf.Sign(-side);
		}
		
		
		ArrivalTime = AngleToTarget * Mathf.Deg2Rad / AngularVelocity;
		DecelerationTime = AngularVelocity * Mathf.Rad2Deg / AngularAcceleration;
		StoppingDistance = AngularAcceleration * Mathf.Pow(DecelerationTime, 2f) / 2f;
		
		// Because absolute values are compared, braking starts whichever side the target is on.
		if (Mathf.Abs(StoppingDistance) >= Mathf.Abs(AngleToTarget)) {
			//Start deaccelerate
			MoveFactor = Mathf.Sign(AngularVelocity);
		}
		
		// Within 5 degrees this overrides both earlier choices: MoveFactor becomes the spin in
		// deg/s divided by 20 and clamped, so 10 deg/s gives 0.5 and 30 deg/s gives 1. A near-zero
		// spin keeps the earlier value.
		if (Mathf.Abs(AngleToTarget) <= 5f) {
			//Precision mode
			float AngVel = transform.root.GetComponent<Rigidbody>().angularVelocity.y * Mathf.Rad2Deg;
			if (AngVel > 0.001f || AngVel < -0.001f) {
				MoveFactor = Mathf.Clamp(AngVel / 20f, -1f, 1f);
			}
		}
	}
}
