/*
 * On Start, fixes the root Rigidbody's centre of mass at its origin and gives it infinite inertia
 * about local X and Z, so only rotation about Y responds to torque. It then enables this object's
 * collider and applies the same three values once more.
 */
using UnityEngine;

public class ColliderActivator : MonoBehaviour
{
    public float NewInertiaTensor=1;
	// Use this for initialization
	void Start ()
    {
        transform.root.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 0, 0);
        transform.root.GetComponent<Rigidbody>().inertiaTensor = new Vector3(Mathf.Infinity, NewInertiaTensor, Mathf.Infinity);
        transform.root.GetComponent<Rigidbody>().inertiaTensorRotation = new Quaternion(0, 0, 0, 1);
        
        GetComponent<Collider>().enabled = true;


		transform.root.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 0, 0);
        transform.root.GetComponent<Rigidbody>().inertiaTensor = new Vector3(Mathf.Infinity, NewInertiaTensor, Mathf.Infinity);
        transform.root.GetComponent<Rigidbody>().inertiaTensorRotation = new Quaternion(0, 0, 0, 1);
	
	}
}
