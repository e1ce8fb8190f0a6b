/*
 * Slides its rigidbody at a constant MoveVector units per second, advancing it each physics step
 * with MovePosition.
 */
using UnityEngine;

public class RigidbodyOnRails : MonoBehaviour
{
	private Rigidbody rigidbody;
	public Vector3 MoveVector;

	private void Start()
	{
		rigidbody = GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		rigidbody.MovePosition(rigidbody.position + MoveVector * Time.deltaTime);
	}
}
