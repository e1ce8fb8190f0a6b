/*
 * Animates the material's emission and colour over time and spins the object a fixed step every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour 
{
	
	public Color A;
	public Color B;
	
	void Update () 
	{
		GetComponent<Renderer>().material.SetFloat("EmissionLevel", Mathf.PingPong(Time.time,2f));
		// Colour goes from A to B and back every 2/0.72 seconds, about 2.8 seconds.
		GetComponent<Renderer>().material.SetColor("Ncolor", Color.Lerp(A, B, Mathf.PingPong(Time.time * 0.72f, 1.0f)));
		transform.Rotate((new Vector3(1,2,3))/8);
	}
}
