/*
 * While Active, computes each frame a steering vector that would bring this body's velocity
 * relative to a target to a desired approach velocity. The target's data comes from the Target
 * rigidbody when one is set, and otherwise from TargetPosition and TargetVelocity as given. The
 * result is CorrectionVector expressed in this transform's local axes, and it is left in
 * MoveVector for other code to read; no force is applied here.
 */
using UnityEngine;


public class MovementAI : MonoBehaviour {

	[Header("Inputs")]
	public bool Active = false;
	public Rigidbody Target;
	public Vector3 TargetPosition;
	public Vector3 TargetVelocity;

	public float DistanceOffset = 2f;
	public float MaxApproachVelocity = 5f;
	public bool DecelerateOnApproach = true;

	public bool DirectionIsPriority = false;

	[Header("Debug")]
	public Vector3 RelativeVelocity;
	public Vector3 DesiredRelativeVelocity;
	public Vector3 VectorToTarget;
	public Vector3 CorrectionVector;

	[Header("Outputs")]
	public Vector3 MoveVector;
	/// <summary>
	/// The root body, looked up on every active Update; OnDrawGizmos draws nothing until an active
	/// Update has set it.
	/// </summary>
	Rigidbody rigidbody;
	
	private void Update() {
		if (Target != null) {
			// Target data refreshes even while the component is inactive.
			TargetPosition = Target.worldCenterOfMass;
			TargetVelocity = Target.velocity;
		}
		
		if (Active == false) {
			return;
		}
		rigidbody = transform.root.GetComponent<Rigidbody>();
		
		RelativeVelocity = rigidbody.velocity - TargetVelocity;
		
		VectorToTarget = TargetPosition - rigidbody.worldCenterOfMass;
		// Aims DistanceOffset short of the target. Inside that offset the vector flips and points
		// away: 1 unit away with an offset of 2 gives 1 unit backwards.
		VectorToTarget = VectorToTarget - VectorToTarget.normalized * DistanceOffset;
		
		if (DecelerateOnApproach) {
			// Full speed is requested from 50 units out and falls off linearly inside that range,
			// so 25 units left gives 0.5, or 2.5 with MaxApproachVelocity 5. Without this step the
			// raw distance is multiplied, so speed grows with distance.
			VectorToTarget = VectorToTarget / 50f;
			if (VectorToTarget.magnitude >= 1f) {
				VectorToTarget = VectorToTarget.normalized;
			}
		}
		
		DesiredRelativeVelocity = VectorToTarget * MaxApproachVelocity;
		
		if (DirectionIsPriority) {
			// Keeps the direction but asks for 5 more than the current relative speed.
			DesiredRelativeVelocity = DesiredRelativeVelocity.normalized * (RelativeVelocity.magnitude + 5f) ;
		}

		CorrectionVector = DesiredRelativeVelocity - RelativeVelocity;
		
		// After InverseTransformDirection, the axes of MoveVector are this transform's right, up
		// and forward.
		MoveVector = transform.InverseTransformDirection(CorrectionVector);
	}
	
	private void OnDrawGizmos() {
		if (rigidbody != null) {
			Gizmos.DrawLine(rigidbody.worldCenterOfMass, rigidbody.worldCenterOfMass + DesiredRelativeVelocity);
			Gizmos.DrawWireSphere(rigidbody.worldCenterOfMass + DesiredRelativeVelocity, 0.05f);
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(rigidbody.worldCenterOfMass, rigidbody.worldCenterOfMass + RelativeVelocity);
			Gizmos.DrawWireSphere(rigidbody.worldCenterOfMass + RelativeVelocity, 0.05f);
			
			Gizmos.color = new Color(0.2f, 0.5f, 1f);
			Gizmos.DrawLine(rigidbody.worldCenterOfMass, rigidbody.worldCenterOfMass + CorrectionVector);
			Gizmos.DrawWireSphere(rigidbody.worldCenterOfMass + CorrectionVector, 0.05f);
		}
	}
}
