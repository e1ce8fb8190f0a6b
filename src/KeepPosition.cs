/*
 * Copies the target's position in LateUpdate, after Update movement has happened.
 */
using UnityEngine;

public class KeepPosition : MonoBehaviour {

	public Transform Target;

	void LateUpdate () {
		transform.position = Target.position;
	}
}
