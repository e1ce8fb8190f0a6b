/*
 * Slides this object along local z between -0.2 (joint free) and -0.12 (joint connected), easing
 * with SmoothDamp over about 0.25 seconds whenever the joint's connection state changes.
 */
using UnityEngine;

public class ModuleJointSubstrate : MonoBehaviour 
{
	public ModuleJoint ConnectedJoint;

	float TargetFactor;
	float CurrentFactor;
	float Velocity;
		
	void Update () 
	{
		if (ConnectedJoint.ConnectedTo == null)
		{
			TargetFactor = 0;
		}
		else
		{
			TargetFactor = 1;
		}

		if (TargetFactor != CurrentFactor)
		{
			CurrentFactor = Mathf.SmoothDamp (CurrentFactor, TargetFactor, ref Velocity, 0.25f);

			// Snaps the last 0.01 so the factor reaches the target exactly and the movement stops.
			if (Mathf.Abs(TargetFactor - CurrentFactor) < 0.01f)
			{
				CurrentFactor = TargetFactor;
			}

			Vector3 SubstratePos = transform.localPosition;
			SubstratePos.z = Mathf.Lerp(-0.2f, -0.12f, CurrentFactor);
			transform.localPosition = SubstratePos;
		}
	}
}
