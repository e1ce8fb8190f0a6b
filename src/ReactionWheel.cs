using UnityEngine;

/// <summary>
/// Handles the movement, physics and power consumption of a reaction wheel
/// </summary>
public class ReactionWheel : MonoBehaviour {
	/// <summary>
	/// The requested and current level of the wheel, and in which direction any torque is directed
	/// </summary>
	[Header("Inputs")]
	public float TargetFactor;
	public float CurrentFactor;

	[Header("Consumption")]
	public PowerConsumer powerConsumer;

	Vector3 PointA;
	Vector3 PointB;
	Vector3 ForceVector;
	public bool Active = true;

	/// <summary>
	/// How much force are you able to create, 
	/// does it take 1s, 0.5s or 0.1s to go from 0 to MaxFactor
	/// </summary>
	[Header("Parameters")]
	public float MaxForce = 100f;
	/// <summary>
	/// Ramp rate is 1/SecondsToMaxFactor per second, e.g. 0.3 gives about 3.33 per second; zero
	/// would divide by zero.
	/// </summary>
	public float SecondsToMaxFactor = 0.3f;

	/// <summary>
	/// Do all the calculations and movement
	/// </summary>
	void FixedUpdate() {
		// An inactive wheel winds down at the normal ramp rate instead of stopping at once.
		if (!Active) TargetFactor = 0f;
		
		// Move the current level towards the target one
		CurrentFactor = Mathf.MoveTowards(
			CurrentFactor,
			TargetFactor,
			((1f / SecondsToMaxFactor)) * Time.deltaTime
		);
		// Keep it within 100% and -100%
		CurrentFactor = Mathf.Clamp(
			CurrentFactor,
			-1f,
			1f
		);


		// Reset every step so no power is drawn while the wheel is idle.
		powerConsumer.PowerLevel = 0f;

		// If thrust happens
		if(CurrentFactor != 0f) {
			powerConsumer.PowerLevel = Mathf.Abs(CurrentFactor);

			Rigidbody ParentRigidbody = transform.root.GetComponent<Rigidbody>();

			// Add the rotating force
			PointA = transform.position + transform.right;
			// Equal and opposite forces on either side of the wheel give a turn without a net
			// push.
			PointB = transform.position - transform.right;
			// Torque scales with Satisfaction, e.g. 100 × 1 × 0.5 × 0.8 = 40 per point; no power
			// gives no turn.
			ForceVector = transform.forward * MaxForce * GameSettings.Global.ReactionWheelTorque * CurrentFactor * powerConsumer.Satisfaction;
			ParentRigidbody.AddForceAtPosition(ForceVector, PointA);
			ParentRigidbody.AddForceAtPosition(-ForceVector, PointB);
		}
	}

	public void Switch() {
		Active = !Active;
		// RPCMode.All also runs the RPC on this peer, so every copy ends in the same state.
		SetEngineActive(Active);
	}
	
	public void SetEngineActive(bool NewState) {
		GetComponent<NetworkView>().RPC("SetEngineActiveRPC", RPCMode.All, NewState);
	}

	[RPC]
	public void SetEngineActiveRPC(bool NewState) {
		Active = NewState;
	}

	/// <summary>
	/// For debugging
	/// </summary>
	void OnDrawGizmos() {
		if (CurrentFactor != 0f) {
			Gizmos.color = Color.yellow;
			Vector3 NormalizedForce = ForceVector.normalized;
			Gizmos.DrawLine(PointA, PointA + NormalizedForce);
			Gizmos.DrawLine(PointB, PointB - NormalizedForce);
		}
	}
}
