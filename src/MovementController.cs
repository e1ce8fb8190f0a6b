/*
 * Turns the ship about its y axis toward Target by writing yaw input into the engine controller on
 * every physics step and marking the controller as AI-driven. Yaw is pushed toward the target's
 * side until the angular speed limit is reached, and it reverses once the estimated stopping angle
 * reaches the remaining angle.
 */
using UnityEngine;

public class MovementController : MonoBehaviour {

	[Header("Inputs")]
	public Rigidbody Target;
	public Vector3 TargetPosition;
	public Vector3 TargetDirection;
	public float MaxAngularVelocity = 20f;
	public float AngularAcceleration = 3f; //How fast we need to accelerate to achive target within time

	
	[Header("Debug")]
	public float AngleToTarget = 0f;

	public float AngularVelocity = 0f;
	public float ArrivalTime = 0f;
	public float DecelerationTime = 0f;
	public float StoppingDistance = 0f;
	float MaxAngularVelocityRad;
	
	[Header("Outputs")]
	public Vector3 MoveVector = Vector3.zero;

	public EngineController engineController;

	void Awake() {
		engineController = GetComponent<EngineController>();
	}

	void FixedUpdate() {
		if (Target == null) {
			return;
		}

		//Reset segments
		MoveVector = Vector3.zero;
		MaxAngularVelocityRad = MaxAngularVelocity * Mathf.Deg2Rad;

		TargetPosition = Target.transform.position;
		TargetDirection = Vector3.Normalize(TargetPosition - transform.position);

		AngleToTarget = Utility.AngleBetweenVector3(transform.forward, TargetDirection);
		AngularVelocity = transform.root.GetComponent<Rigidbody>().angularVelocity.y;

		float side = Vector3.Dot(TargetDirection, transform.right);
		//Rotate to target
		if (AngularVelocity * Mathf.Sign(side) <= MaxAngularVelocityRad) {
			MoveVector.y = Mathf.Sign(-side);
		}

		
		// This is float division, so zero angular velocity gives infinity or NaN instead of an
		// exception; the value is only displayed.
		ArrivalTime = AngleToTarget * Mathf.Deg2Rad / AngularVelocity;
		// Degrees per second over AngularAcceleration gives seconds, and a·t²/2 then gives
		// degrees. For example, 0.5 rad/s is about 28.6 °/s, and with acceleration 3 that gives
		// about 9.5 s and about 137 degrees.
		DecelerationTime = AngularVelocity * Mathf.Rad2Deg / AngularAcceleration;
		StoppingDistance = AngularAcceleration * Mathf.Pow(DecelerationTime, 2f) / 2f;

		
		if (StoppingDistance >= AngleToTarget * Mathf.Sign(side)) {
			//Start deaccelerate
			MoveVector = engineController.MovementVector;
			MoveVector.y = Mathf.Sign(AngularVelocity);
		}
		
		engineController.ControlledByAI = true;
		engineController.MovementVector = MoveVector;
	}
}
