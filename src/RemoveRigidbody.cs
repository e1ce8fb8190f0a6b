/*
 * On awake, destroys every Rigidbody below this object except one on this object itself.
 */
using UnityEngine;

public class RemoveRigidbody : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		Rigidbody[] RB = GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody r in RB) {
			if (r.transform != transform) {
				Destroy (r);
			}
		}
	}
}
