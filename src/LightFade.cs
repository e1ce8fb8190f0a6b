/*
 * Dims the Light on this object linearly, by one unit of intensity every FadeTime seconds.
 */
using UnityEngine;

public class LightFade : MonoBehaviour 
{
	public Light LightSource;
	public float FadeTime;

	void Update () 
	{
		GetComponent<Light>().intensity = GetComponent<Light>().intensity - (Time.deltaTime / FadeTime);
	}
}
