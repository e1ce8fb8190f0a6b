/*
 * Pushes the root Rigidbody of each collider entering this trigger away from the trigger's
 * position with a fixed Force.
 */
using UnityEngine;

public class ForceWave : MonoBehaviour 
{
	public float Force;

	void OnTriggerEnter (Collider other) 
	{  
		Rigidbody rb = other.transform.root.GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.AddExplosionForce(Force, transform.position, 0);
		}
	}
}
