/*
 * On start, gives the Rigidbody a random horizontal push of up to 40 per axis and a random spin.
 */
using UnityEngine;

public class RandomTorque : MonoBehaviour 
{
	void Start () 
	{
		gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-20f,20f), 0, Random.Range(-20f,20f)) * 2);
		gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-20f,20f), Random.Range(-20f,20f), Random.Range(-20f,20f)));
	}
}
